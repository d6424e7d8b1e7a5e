// Stand-in for Unity's ParticleSystem: holds its settings and the particles set on it; nothing is
// emitted or drawn. The modules are handles onto the system, as in Unity: a module fetched into a
// local still writes through to its system.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public float remainingLifetime { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct MinMaxCurve
        {
            public AnimationCurve curve { get; set; }
            public float curveMultiplier { get; set; }
        }

        public struct MinMaxGradient
        {
            public Gradient gradient { get; set; }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient { gradient = gradient };
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve x { get { return system.velocity[0]; } set { system.velocity[0] = value; } }
            public MinMaxCurve y { get { return system.velocity[1]; } set { system.velocity[1] = value; } }
            public MinMaxCurve z { get { return system.velocity[2]; } set { system.velocity[2] = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient color { get { return system.colorOverLifetimeColor; } set { system.colorOverLifetimeColor = value; } }
        }

        private readonly MinMaxCurve[] velocity = new MinMaxCurve[3];
        private MinMaxGradient colorOverLifetimeColor;
        private readonly List<Particle> particles = new List<Particle>();

        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        /// <summary>
        /// Only sets the flag here: time moves only through Simulate and nothing is emitted,
        /// whereas a playing Unity system runs its clock and emits each frame.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Clear() { particles.Clear(); }

        // Advances the system's clock by t seconds; restart starts it again from 0 with no particles.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            // isPlaying is left as it was, unlike Unity, which pauses the system after simulating;
            // no stored particle moves or dies over t.
            if (restart) { time = 0f; particles.Clear(); }
            time += t;
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length && i < maxParticles; i++)
                this.particles.Add(particles[i]);
        }
    }
}
