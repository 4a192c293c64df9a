// Stands in for UnityEngine.ParticleSystem: keeps its settings, play state and emitted count; draws nothing.
namespace UnityEngine {
    public sealed class ParticleSystem : Component {
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;

        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }

        // Particles emitted since the last Clear (nothing dies: there is no simulation).
        public int particleCount { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { if (count > 0) particleCount += count; }
    }
}
