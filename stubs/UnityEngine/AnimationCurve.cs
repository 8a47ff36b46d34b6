// Stand-in for Unity's AnimationCurve, written for this project from Unity's documented behaviour; not the real library.
using System;

namespace UnityEngine
{
    /// <summary>A key of a curve: time, value and the slopes on each side.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float pTime, float pValue) : this(pTime, pValue, 0f, 0f) { }

        public Keyframe(float pTime, float pValue, float pInTangent, float pOutTangent)
        {
            time = pTime;
            value = pValue;
            inTangent = pInTangent;
            outTangent = pOutTangent;
        }
    }

    /// <summary>
    /// Keys sorted by time, evaluated with cubic Hermite segments from the keys' tangents (flat by
    /// default); clamped before the first key and after the last; 0 with no keys.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        /// <summary>An empty curve (no keys, evaluates to 0), as the serializer gives a new component.</summary>
        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] pKeys)
        {
            keys = (Keyframe[])pKeys.Clone();
            Array.Sort(keys, (pA, pB) => pA.time.CompareTo(pB.time));
        }

        public float Evaluate(float pTime)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (pTime <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe lEnd = keys[i];
                if (pTime > lEnd.time)
                {
                    continue;
                }
                Keyframe lStart = keys[i - 1];
                float lSpan = lEnd.time - lStart.time;
                float lT = (pTime - lStart.time) / lSpan;
                float lT2 = lT * lT;
                float lT3 = lT2 * lT;
                return (2f * lT3 - 3f * lT2 + 1f) * lStart.value + (lT3 - 2f * lT2 + lT) * lSpan * lStart.outTangent
                    + (-2f * lT3 + 3f * lT2) * lEnd.value + (lT3 - lT2) * lSpan * lEnd.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
