using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Plays the scene's sound events (IPlaySoundHandler): the event's clip from the audio
/// configurations, with its volume and pitch variation, on this object's AudioSource.
/// </summary>
public class WorldSoundPlayer : GameViewBehaviour, IPlaySoundHandler {

	public AudioSource audioSource;
	// Clips the scene provides, found by name; other names load from Resources/Sounds.
	public List<AudioClip> clips = new List<AudioClip>();

	private Dictionary<string, Configurations.AudioEventConfiguration> events;

	protected override void Awake() {
		base.Awake();
		if (audioSource == null) {
			audioSource = GetComponent<AudioSource>();
		}
		if (audioSource == null) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	public void OnPlayWorldSoundEvent(string key, Vector3 position, float volume) {
		if (string.IsNullOrEmpty(key)) {
			return;
		}
		Configurations.AudioEventConfiguration config = GetEvent(key);
		if (config == null || config.clipNames == null || config.clipNames.Count == 0) {
			Debug.LogWarning("No sound event: " + key);
			return;
		}

		AudioClip clip = GetClip(config.clipNames[Random.Range(0, config.clipNames.Count)]);
		float eventVolume = config.volume + Random.Range(-config.volumeVariation, config.volumeVariation);
		audioSource.pitch = 1f + config.pitchMod + Random.Range(-config.pitchVariation, config.pitchVariation);
		audioSource.PlayOneShot(clip, Mathf.Clamp01(eventVolume * volume));
	}

	private Configurations.AudioEventConfiguration GetEvent(string key) {
		if (events == null) {
			events = new Dictionary<string, Configurations.AudioEventConfiguration>();
			List<Configurations.AudioEventConfiguration> configs = Configurations.GetSingleton().GetAudioEventConfigurations();
			if (configs != null) {
				foreach (Configurations.AudioEventConfiguration config in configs) {
					events[config.eventKey] = config;
				}
			}
		}
		Configurations.AudioEventConfiguration found;
		return events.TryGetValue(key, out found) ? found : null;
	}

	// Without the sound file the clip is a silent placeholder of one second under its name.
	private AudioClip GetClip(string clipName) {
		AudioClip clip = clips.Find(x => x != null && x.name == clipName);
		if (clip == null) {
			clip = Resources.Load("Sounds/" + clipName) as AudioClip;
		}
		if (clip == null) {
			clip = AudioClip.Create(clipName, 44100, 1, 44100, false);
		}
		if (!clips.Contains(clip)) {
			clips.Add(clip);
		}
		return clip;
	}
}
