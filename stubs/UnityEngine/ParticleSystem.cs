// Stand-in for Unity's ParticleSystem, written for this project from Unity's documented behaviour; not the real library. No particles are made.
namespace UnityEngine
{
    /// <summary>
    /// Records whether the system plays. Until Play or Stop is called it plays while its object is
    /// active if main.playOnAwake is set (the default), as Unity starts such systems when shown.
    /// The modules are views on the system's own fields, as in Unity.
    /// </summary>
    public class ParticleSystem : Component
    {
        #region State

        private bool? _Playing;
        private bool _PlayOnAwake = true;
        private MinMaxCurve _GravityModifier;
        private bool _VelocityEnabled;
        private MinMaxCurve _VelocityX;

        public bool isPlaying => gameObject.activeInHierarchy && (_Playing ?? _PlayOnAwake);

        public MainModule main => new MainModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        /// <summary>Plays this system and, by default, those below it.</summary>
        public void Play(bool pWithChildren = true) => SetPlaying(true, pWithChildren);

        public void Stop(bool pWithChildren = true) => SetPlaying(false, pWithChildren);

        private void SetPlaying(bool pPlaying, bool pWithChildren)
        {
            if (!pWithChildren)
            {
                _Playing = pPlaying;
                return;
            }
            foreach (ParticleSystem lSystem in GetComponentsInChildren<ParticleSystem>())
            {
                lSystem._Playing = pPlaying;
            }
        }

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

            public bool playOnAwake
            {
                get => _System._PlayOnAwake;
                set => _System._PlayOnAwake = value;
            }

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
