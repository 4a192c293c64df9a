/*
 * Asks receivers to play the sound for a key at a world position and volume.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IPlaySoundHandler : IEventSystemHandler {
	void OnPlayWorldSoundEvent(string key, Vector3 position, float volume);
}
