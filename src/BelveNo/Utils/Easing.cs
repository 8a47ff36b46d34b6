using UnityEngine;

namespace BelveNo.Utils
{
    /// <summary>
    /// Eases between two values. The ratio is clamped to [0, 1], so a last step that overshoots
    /// lands on pTo.
    /// </summary>
    public static class Easing
    {
        #region Constants

        private const float ELASTIC_PERIOD = 2f * Mathf.PI / 4.5f;
        private const float BOUNCE_STRENGTH = 7.5625f;
        private const float BOUNCE_STEP = 2.75f;

        #endregion

        #region Eases

        public static float Linear(float pFrom, float pTo, float pT)
        {
            return pFrom + (pTo - pFrom) * Mathf.Clamp01(pT);
        }

        /// <summary>
        /// Starts slowly and speeds up: t cubed.
        /// </summary>
        public static float EaseInCubic(float pFrom, float pTo, float pT)
        {
            float lT = Mathf.Clamp01(pT);
            return pFrom + (pTo - pFrom) * lT * lT * lT;
        }

        /// <summary>
        /// Springs around pFrom in the first half and around pTo in the second, so values
        /// overshoot both ends before settling.
        /// </summary>
        public static float EaseInOutElastic(float pFrom, float pTo, float pT)
        {
            float lT = Mathf.Clamp01(pT);
            float lRatio;

            if (lT <= 0f || lT >= 1f)
            {
                lRatio = lT;
            }
            else if (lT < 0.5f)
            {
                lRatio = -(Mathf.Pow(2f, 20f * lT - 10f) * Mathf.Sin((20f * lT - 11.125f) * ELASTIC_PERIOD)) / 2f;
            }
            else
            {
                lRatio = Mathf.Pow(2f, -20f * lT + 10f) * Mathf.Sin((20f * lT - 11.125f) * ELASTIC_PERIOD) / 2f + 1f;
            }

            return pFrom + (pTo - pFrom) * lRatio;
        }

        /// <summary>
        /// Small bounces that grow until it reaches pTo.
        /// </summary>
        public static float EaseInBounce(float pFrom, float pTo, float pT)
        {
            return pFrom + (pTo - pFrom) * (1f - BounceOut(1f - Mathf.Clamp01(pT)));
        }

        /// <summary>
        /// Exponential start and end, fast in the middle.
        /// </summary>
        public static float EaseInOutExpo(float pFrom, float pTo, float pT)
        {
            float lT = Mathf.Clamp01(pT);
            float lRatio;

            if (lT <= 0f || lT >= 1f)
            {
                lRatio = lT;
            }
            else if (lT < 0.5f)
            {
                lRatio = Mathf.Pow(2f, 20f * lT - 10f) / 2f;
            }
            else
            {
                lRatio = (2f - Mathf.Pow(2f, -20f * lT + 10f)) / 2f;
            }

            return pFrom + (pTo - pFrom) * lRatio;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Ratio of a ball dropped on the floor: 0 to 1 with three bounces of shrinking height.
        /// </summary>
        private static float BounceOut(float pT)
        {
            if (pT < 1f / BOUNCE_STEP)
            {
                return BOUNCE_STRENGTH * pT * pT;
            }

            if (pT < 2f / BOUNCE_STEP)
            {
                pT -= 1.5f / BOUNCE_STEP;
                return BOUNCE_STRENGTH * pT * pT + 0.75f;
            }

            if (pT < 2.5f / BOUNCE_STEP)
            {
                pT -= 2.25f / BOUNCE_STEP;
                return BOUNCE_STRENGTH * pT * pT + 0.9375f;
            }

            pT -= 2.625f / BOUNCE_STEP;
            return BOUNCE_STRENGTH * pT * pT + 0.984375f;
        }

        #endregion
    }
}
