/*
 * Compile-time network settings: protocol version constants, timing values, and relative service
 * paths grouped by area.
 */
using UnityEngine;

namespace networkConfig
{
    /// <summary>
    /// Being const, these values are copied into the code that uses them at compile time, so
    /// changing one requires rebuilding that code.
    /// </summary>
    public static class NetworkConfig
    {
        //network version indicated to server
	    public const int networkVersion = 7;
        /// <summary>
        /// Currently equal to networkVersion, so the two must be updated together to keep that
        /// match.
        /// </summary>
        public const int minAllowedVersion = 7;
        public const float saveWaitTime = 2f;
        
        public const float loginInvalidationTime = 45f;
        public const float clientPingRate = 15f;
        public const float blockInvalidationTime = 180f;
        public const float allowedDelayOnAttackEndReport = 30f;
	}

    /// <summary>
    /// Relative endpoint paths, each starting with a slash and grouped by their first segment:
    /// player, castle, economy and attack.
    /// </summary>
    public static class ServiceURIs
    {
        public const string testConnectionPath = "/player/test_connection";
        public const string registerPath = "/player/register";
        public const string loginPath = "/player/login";
        public const string selectUsernamePath = "/player/rename";
        public const string pingPath = "/player/ping";

        public const string castleLoadPath = "/castle/load";
		public const string castleSavePath = "/castle/save";
		public const string tutorialProgressSavePath = "/castle/save_tutorial_progress";

		public const string economySavePath = "/economy/save";

		public const string attackStartPath = "/attack/start";
		public const string attackEndPath = "/attack/end";
        public const string listAttacksPath = "/attack/list";
        public const string pveLevelCompleted = "/attack/pve_end";

    }
}
