// Stands in for UnityEngine.ParticleSystem: keeps its settings, play state and emitted count; draws nothing.
namespace UnityEngine {
    public sealed class ParticleSystem : Component {
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;

        public bool isPlaying { get; private set; }

        // Particles emitted since the last Clear (nothing dies: there is no simulation).
        public int particleCount { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { if (count > 0) particleCount += count; }
    }
}
