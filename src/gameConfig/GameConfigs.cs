/*
 * Shared game constants: an outcome enum, a list size and a capture ratio.
 */
namespace gameConfig
{
   public static class GameConfigs
   {
       /// <summary>
       /// Values follow declaration order from 0 to 3, so reordering the members changes them.
       /// </summary>
       public enum Outcome
       {
           VICTORY, // 0
           RETREAT, // 1
           OUT_OF_TIME, // 2
           FORCES_DEPLETED, // 3
       }

        public const int listAttacksCount = 20;
        public const float captureRatio = 0.15f;
   }
}
