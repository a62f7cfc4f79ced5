// Stand-in for the Unity engine (UnityEngine): ParticleSystem (with its emission module) and the legacy
// ParticleEmitter. Holders of the play state and the values set; no particle is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _emissionEnabled = true;
        private float _rateOverTimeMultiplier = 10f;

        public bool isPlaying { get; private set; }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Empty here; Unity's Clear removes every live particle.
        /// </summary>
        public void Clear()
        {
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system._emissionEnabled = value; }
            }

            public float rateOverTimeMultiplier
            {
                get { return _system._rateOverTimeMultiplier; }
                set { _system._rateOverTimeMultiplier = value; }
            }
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }
}
