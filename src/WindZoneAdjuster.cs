using UnityEngine;

/// <summary>
/// Scales the wind of the scene's wind zone (UIRoomHud gusts it after a collect).
/// </summary>
public class WindZoneAdjuster : MonoBehaviour {

	// Set from outside; 1 is the base wind.
	public static float windPowerMultiplier = 1f;

	public float baseWindStrength = 1f;

	// The strength the wind blows with this frame.
	public float windStrength { get; private set; }

	void Update() {
		windStrength = baseWindStrength * windPowerMultiplier;
	}
}
