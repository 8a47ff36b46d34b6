// Stand-in for Unity's Time, written for this project from Unity's documented behaviour; not the real library.
namespace UnityEngine
{
    /// <summary>
    /// Frame time. Every frame is FRAME seconds of real time; deltaTime is scaled by timeScale,
    /// and equals fixedDeltaTime inside FixedUpdate.
    /// </summary>
    public static class Time
    {
        #region Fields

        /// <summary>Real duration of one frame.</summary>
        internal const float FRAME = 0.02f;

        internal static double s_Time;
        internal static double s_Unscaled;
        internal static float s_FrameScale = 1f;
        internal static bool s_InFixed;
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        #endregion

        #region Properties

        /// <summary>Scaled seconds since the start.</summary>
        public static float time => (float)s_Time;

        public static float deltaTime => s_InFixed ? s_FixedDeltaTime : FRAME * s_FrameScale;

        public static float unscaledDeltaTime => FRAME;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f;
        }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        #endregion

        #region Engine

        /// <summary>Advances the clocks by one frame; the frame's scale is fixed here.</summary>
        internal static void BeginFrame()
        {
            s_FrameScale = s_TimeScale;
            s_Unscaled += FRAME;
            s_Time += FRAME * s_FrameScale;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_Unscaled = 0;
            s_FrameScale = 1f;
            s_InFixed = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }

        #endregion
    }
}
