// Stands in for UnityEngine.AudioSource: keeps the clip, volume and pitch last played; plays no sound.
namespace UnityEngine {
    public sealed class AudioSource : Behaviour {
        float playStart;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // The clip of the last Play or PlayOneShot, with its volume (for tests).
        public AudioClip lastPlayedClip { get; private set; }
        public float lastPlayedVolume { get; private set; }
        public int playCount { get; private set; }

        // Playing from Play() until Stop(), or until the clip's length has passed when not looping.
        public bool isPlaying {
            get {
                if (playing && !loop && clip != null && pitch > 0f && Time.time - playStart >= clip.length / pitch) playing = false;
                return playing;
            }
        }

        public void Play() {
            playing = clip != null;
            playStart = Time.time;
            Played(clip, volume);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { Played(c, volume * volumeScale); }

        void Played(AudioClip c, float v) {
            lastPlayedClip = c;
            lastPlayedVolume = v;
            playCount++;
        }
    }
}
