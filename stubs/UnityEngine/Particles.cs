// Stand-in for the Unity engine's UnityEngine.ParticleSystem (with EmitParams, Particle, MainModule, MinMaxCurve).
// Nothing is drawn or simulated: emitted particles sit in a real list where they were emitted and are dropped when their
// lifetime has passed on the frame clock; Play/Stop keep the playing state.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Particles here only age: emitting and reading never move a particle by its velocity, unlike
    /// Unity, which advances positions each frame while the system simulates.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
        }

        public class MainModule
        {
            public float duration { get; set; } = 5f;
            public MinMaxCurve startLifetime { get; set; } = new MinMaxCurve(5f);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        // Fields left unset take the system's defaults.
        public struct EmitParams
        {
            private Vector3? p; private float? life;
            public Vector3 position { get => p ?? default; set => p = value; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get => life ?? 0f; set => life = value; }
            public float startSize { get; set; }
            internal Vector3? Position => p;
            internal float? Lifetime => life;
        }

        private readonly List<Particle> particles = new List<Particle>();
        private float lastAged;

        public MainModule main { get; } = new MainModule();
        public bool isPlaying { get; private set; }

        public void Play() => Play(true);
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void Emit(int count) => Emit(new EmitParams(), count);
        public void Emit(EmitParams emitParams, int count)
        {
            Age();
            for (int i = 0; i < count; i++)
                particles.Add(new Particle
                {
                    position = emitParams.Position ?? transform.position,
                    velocity = emitParams.velocity,
                    remainingLifetime = emitParams.Lifetime ?? main.startLifetime.constant,
                });
        }

        public int GetParticles(Particle[] particles)
        {
            Age();
            int n = System.Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].remainingLifetime > 0f) this.particles.Add(particles[i]);
        }

        private void Age()
        {
            float now = Time.time, dt = now - lastAged;
            lastAged = now;
            if (dt <= 0f) return;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
            }
        }
    }
}
