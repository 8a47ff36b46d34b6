// Stand-in for Unity's ParticleSystem, written for this project from Unity's documented behaviour; not the real library. No particles are made.
namespace UnityEngine
{
    /// <summary>
    /// Play and Stop draw nothing and nothing reads them back. The modules are views on the
    /// system's own fields, as in Unity.
    /// </summary>
    public class ParticleSystem : Component
    {
        #region State

        private MinMaxCurve _GravityModifier;
        private bool _VelocityEnabled;
        private MinMaxCurve _VelocityX;

        public MainModule main => new MainModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public void Play(bool pWithChildren = true) { }

        public void Stop(bool pWithChildren = true) { }

        #endregion

        #region Modules

        /// <summary>A constant, which is all the game sets.</summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float pConstant) { constant = pConstant; }

            public static implicit operator MinMaxCurve(float pConstant) => new MinMaxCurve(pConstant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem _System;

            internal MainModule(ParticleSystem pSystem) { _System = pSystem; }

            public MinMaxCurve gravityModifier
            {
                get => _System._GravityModifier;
                set => _System._GravityModifier = value;
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem _System;

            internal VelocityOverLifetimeModule(ParticleSystem pSystem) { _System = pSystem; }

            public bool enabled
            {
                get => _System._VelocityEnabled;
                set => _System._VelocityEnabled = value;
            }

            public MinMaxCurve x
            {
                get => _System._VelocityX;
                set => _System._VelocityX = value;
            }
        }

        #endregion
    }
}
