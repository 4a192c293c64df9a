using UnityEngine;

/// <summary>
/// The multiplier of the scene's wind (UIRoomHud raises it back towards 1 after a collect). No wind
/// zone reads it; the value is only kept.
/// </summary>
public class WindZoneAdjuster : MonoBehaviour {

	// Set from outside; 1 is the base wind.
	public static float windPowerMultiplier = 1f;
}
