using UnityEngine;

/// <summary>
/// The game's bundle version, as the build sets it.
/// </summary>
public static class VersionSetup {

	public static string GetBundleVersion() {
		return Application.version;
	}
}
