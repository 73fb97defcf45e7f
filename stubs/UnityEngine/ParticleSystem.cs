// Stand-in for UnityEngine.ParticleSystem: emits no particles; keeps its playing state and module settings.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private int _maxParticles = 1000;
        private MinMaxCurve _gravityModifier;
        private ParticleSystemSimulationSpace _simulationSpace = ParticleSystemSimulationSpace.Local;
        private MinMaxCurve _rateOverTime = 10f;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            // isPlaying stays true until Stop, unlike Unity, where a system that does not loop
            // stops playing once its duration has run out.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
        }

        /// <summary>Copies the live particles into the array and tells how many; there are none.</summary>
        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        /// <summary>
        /// The particles passed in are dropped, unlike Unity, which replaces the live particles
        /// with them.
        /// </summary>
        public void SetParticles(Particle[] particles, int size)
        {
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public int maxParticles
            {
                get { return _system._maxParticles; }
                set { _system._maxParticles = value; }
            }

            public MinMaxCurve gravityModifier
            {
                get { return _system._gravityModifier; }
                set { _system._gravityModifier = value; }
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return _system._simulationSpace; }
                set { _system._simulationSpace = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value; }
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }

            public Vector3 velocity { get; set; }

            public Color32 startColor { get; set; }
        }
    }

    public enum ParticleSystemSimulationSpace
    {
        Local,
        World,
        Custom
    }
}
