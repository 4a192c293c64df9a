// Stands in for UnityEngine.AudioClip: a named sound of some length, with no samples.
namespace UnityEngine {
    public sealed class AudioClip : Object {
        int samples;
        int frequency;

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { m_name = name ?? "", samples = lengthSamples, frequency = frequency };
        }
    }
}
