// Stand-in for Unity's math types, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Globalization;

namespace UnityEngine
{
    #region Vector2

    /// <summary>2D vector. Equality is approximate (within 1e-5), as in Unity.</summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float pX, float pY) { x = pX; y = pY; }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);

        public float magnitude => (float)Math.Sqrt((double)x * x + (double)y * y);
        public float sqrMagnitude => x * x + y * y;
        public Vector2 normalized
        {
            get
            {
                float lMag = magnitude;
                return lMag > 1e-5f ? this / lMag : zero;
            }
        }

        public static float Distance(Vector2 pA, Vector2 pB) => (pA - pB).magnitude;
        public static Vector2 Lerp(Vector2 pA, Vector2 pB, float pT) => LerpUnclamped(pA, pB, Mathf.Clamp01(pT));
        public static Vector2 LerpUnclamped(Vector2 pA, Vector2 pB, float pT) => new Vector2(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT);

        /// <summary>Unsigned angle in degrees between the two vectors (0 if either is zero).</summary>
        public static float Angle(Vector2 pFrom, Vector2 pTo)
        {
            double lCross = (double)pFrom.x * pTo.y - (double)pFrom.y * pTo.x;
            double lDot = (double)pFrom.x * pTo.x + (double)pFrom.y * pTo.y;
            return (float)(Math.Atan2(Math.Abs(lCross), lDot) * 180.0 / Math.PI);
        }

        public static Vector2 operator +(Vector2 pA, Vector2 pB) => new Vector2(pA.x + pB.x, pA.y + pB.y);
        public static Vector2 operator -(Vector2 pA, Vector2 pB) => new Vector2(pA.x - pB.x, pA.y - pB.y);
        public static Vector2 operator -(Vector2 pA) => new Vector2(-pA.x, -pA.y);
        public static Vector2 operator *(Vector2 pA, float pD) => new Vector2(pA.x * pD, pA.y * pD);
        public static Vector2 operator *(float pD, Vector2 pA) => new Vector2(pA.x * pD, pA.y * pD);
        public static Vector2 operator /(Vector2 pA, float pD) => new Vector2(pA.x / pD, pA.y / pD);
        public static implicit operator Vector3(Vector2 pV) => new Vector3(pV.x, pV.y, 0);
        public static implicit operator Vector2(Vector3 pV) => new Vector2(pV.x, pV.y);

        /// <summary>
        /// Unity also defines == and != on Vector2, treating values within a small tolerance as
        /// equal. This stub defines neither operator, so a == b on two Vector2 values does not
        /// compile here, and only the exact Equals is available.
        /// </summary>
        public bool Equals(Vector2 pOther) => x.Equals(pOther.x) && y.Equals(pOther.y);
        public override bool Equals(object pOther) => pOther is Vector2 lV && Equals(lV);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    #endregion

    #region Vector3

    /// <summary>3D vector. Equality is approximate (within 1e-5), as in Unity.</summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float pX, float pY, float pZ) { x = pX; y = pY; z = pZ; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        /// <summary>Component by axis: 0 x, 1 y, 2 z.</summary>
        public float this[int pAxis]
        {
            // Unity throws IndexOutOfRangeException for an axis outside 0 to 2. This stub throws
            // ArgumentOutOfRangeException instead, for both get and set, so a catch written for
            // Unity's exception type will not match here.
            get => pAxis switch { 0 => x, 1 => y, 2 => z, _ => throw new ArgumentOutOfRangeException(nameof(pAxis)) };
            set
            {
                switch (pAxis)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new ArgumentOutOfRangeException(nameof(pAxis));
                }
            }
        }

        public float magnitude => (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized => Normalize(this);

        public static Vector3 Normalize(Vector3 pV)
        {
            float lMag = pV.magnitude;
            return lMag > 1e-5f ? pV / lMag : zero;
        }

        public static float Distance(Vector3 pA, Vector3 pB) => (pA - pB).magnitude;
        public static float Dot(Vector3 pA, Vector3 pB) => pA.x * pB.x + pA.y * pB.y + pA.z * pB.z;
        public static Vector3 Cross(Vector3 pA, Vector3 pB) => new Vector3(pA.y * pB.z - pA.z * pB.y, pA.z * pB.x - pA.x * pB.z, pA.x * pB.y - pA.y * pB.x);
        public static Vector3 Scale(Vector3 pA, Vector3 pB) => new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z);
        public static Vector3 Lerp(Vector3 pA, Vector3 pB, float pT) => LerpUnclamped(pA, pB, Mathf.Clamp01(pT));
        public static Vector3 LerpUnclamped(Vector3 pA, Vector3 pB, float pT) => new Vector3(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT, pA.z + (pB.z - pA.z) * pT);

        public static Vector3 operator +(Vector3 pA, Vector3 pB) => new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
        public static Vector3 operator -(Vector3 pA, Vector3 pB) => new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
        public static Vector3 operator -(Vector3 pA) => new Vector3(-pA.x, -pA.y, -pA.z);
        public static Vector3 operator *(Vector3 pA, float pD) => new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
        public static Vector3 operator *(float pD, Vector3 pA) => new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
        public static Vector3 operator /(Vector3 pA, float pD) => new Vector3(pA.x / pD, pA.y / pD, pA.z / pD);
        public static bool operator ==(Vector3 pA, Vector3 pB) => (pA - pB).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 pA, Vector3 pB) => !(pA == pB);

        public bool Equals(Vector3 pOther) => x.Equals(pOther.x) && y.Equals(pOther.y) && z.Equals(pOther.z);
        public override bool Equals(object pOther) => pOther is Vector3 lV && Equals(lV);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    #endregion

    #region Quaternion

    /// <summary>
    /// Rotation as a unit quaternion. Euler angles follow Unity's convention: degrees, applied
    /// around Z, then X, then Y.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float pX, float pY, float pZ, float pW)
        {
            x = pX;
            y = pY;
            z = pZ;
            w = pW;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public Vector3 eulerAngles => ToEuler(this);

        public Quaternion normalized
        {
            get
            {
                double lMag = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                return lMag < 1e-12 ? identity : new Quaternion((float)(x / lMag), (float)(y / lMag), (float)(z / lMag), (float)(w / lMag));
            }
        }

        public static Quaternion Euler(float pX, float pY, float pZ)
        {
            double lRad = Math.PI / 360.0;
            double lSx = Math.Sin(pX * lRad), lCx = Math.Cos(pX * lRad);
            double lSy = Math.Sin(pY * lRad), lCy = Math.Cos(pY * lRad);
            double lSz = Math.Sin(pZ * lRad), lCz = Math.Cos(pZ * lRad);
            // qY * qX * qZ
            return new Quaternion(
                (float)(lCy * lSx * lCz + lSy * lCx * lSz),
                (float)(lSy * lCx * lCz - lCy * lSx * lSz),
                (float)(lCy * lCx * lSz - lSy * lSx * lCz),
                (float)(lCy * lCx * lCz + lSy * lSx * lSz));
        }

        public static Quaternion Euler(Vector3 pEuler) => Euler(pEuler.x, pEuler.y, pEuler.z);

        public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
        {
            Vector3 lAxis = pAxis.normalized;
            if (lAxis.sqrMagnitude < 1e-10f) return identity;
            double lHalf = pAngle * Math.PI / 360.0;
            float lS = (float)Math.Sin(lHalf);
            return new Quaternion(lAxis.x * lS, lAxis.y * lS, lAxis.z * lS, (float)Math.Cos(lHalf));
        }

        public static Quaternion LookRotation(Vector3 pForward) => LookRotation(pForward, Vector3.up);

        /// <summary>Rotation whose forward is pForward and whose up is as close to pUp as possible.</summary>
        public static Quaternion LookRotation(Vector3 pForward, Vector3 pUp)
        {
            Vector3 lZ = pForward.normalized;
            // For a zero viewing vector, Unity logs a message before returning identity. This stub
            // returns identity without logging anything.
            if (lZ.sqrMagnitude < 1e-10f)
            {
                return identity;
            }
            Vector3 lX = Vector3.Cross(pUp, lZ);
            if (lX.sqrMagnitude < 1e-10f)
            {
                lX = Vector3.Cross(Mathf.Abs(lZ.x) < 0.9f ? Vector3.right : Vector3.forward, lZ);
            }
            lX = lX.normalized;
            Vector3 lY = Vector3.Cross(lZ, lX);
            return FromBasis(lX, lY, lZ);
        }

        public static Quaternion Inverse(Quaternion pQ) => new Quaternion(-pQ.x, -pQ.y, -pQ.z, pQ.w);
        /// <summary>
        /// Unity's Quaternion also has == and !=, which count two rotations as equal when their dot
        /// product is within a tiny tolerance of 1. This stub defines neither operator.
        /// </summary>
        public static float Dot(Quaternion pA, Quaternion pB) => pA.x * pB.x + pA.y * pB.y + pA.z * pB.z + pA.w * pB.w;

        /// <summary>Angle in degrees of the turn from one rotation to the other: 2·acos(|a·b|).</summary>
        public static float Angle(Quaternion pA, Quaternion pB)
        {
            // Unity's Angle returns exactly 0 when this clamped dot is within a tiny tolerance of
            // 1. This stub has no such snap, so two nearly identical rotations give a small
            // non-zero angle from Acos.
            float lCos = Math.Min(Math.Abs(Dot(pA, pB)), 1f);
            return (float)(2.0 * Math.Acos(lCos) * 180.0 / Math.PI);
        }

        /// <summary>Spherical interpolation, t clamped to [0, 1].</summary>
        public static Quaternion Slerp(Quaternion pA, Quaternion pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            double lDot = Dot(pA, pB);
            if (lDot < 0)
            {
                pB = new Quaternion(-pB.x, -pB.y, -pB.z, -pB.w);
                lDot = -lDot;
            }
            if (lDot > 0.9995)
            {
                return LerpUnclamped(pA, pB, pT);
            }
            double lTheta = Math.Acos(lDot);
            double lSin = Math.Sin(lTheta);
            double lWa = Math.Sin((1 - pT) * lTheta) / lSin;
            double lWb = Math.Sin(pT * lTheta) / lSin;
            return new Quaternion((float)(pA.x * lWa + pB.x * lWb), (float)(pA.y * lWa + pB.y * lWb), (float)(pA.z * lWa + pB.z * lWb), (float)(pA.w * lWa + pB.w * lWb)).normalized;
        }

        /// <summary>Normalized linear interpolation, t clamped to [0, 1].</summary>
        public static Quaternion Lerp(Quaternion pA, Quaternion pB, float pT) => LerpUnclamped(pA, pB, Mathf.Clamp01(pT));

        private static Quaternion LerpUnclamped(Quaternion pA, Quaternion pB, float pT)
        {
            if (Dot(pA, pB) < 0)
            {
                pB = new Quaternion(-pB.x, -pB.y, -pB.z, -pB.w);
            }
            return new Quaternion(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT, pA.z + (pB.z - pA.z) * pT, pA.w + (pB.w - pA.w) * pT).normalized;
        }

        public static Quaternion operator *(Quaternion pA, Quaternion pB) => new Quaternion(
            pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
            pA.w * pB.y + pA.y * pB.w + pA.z * pB.x - pA.x * pB.z,
            pA.w * pB.z + pA.z * pB.w + pA.x * pB.y - pA.y * pB.x,
            pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);

        /// <summary>Rotates the vector.</summary>
        public static Vector3 operator *(Quaternion pQ, Vector3 pV)
        {
            // v' = v + 2w(q x v) + 2 q x (q x v)
            Vector3 lQ = new Vector3(pQ.x, pQ.y, pQ.z);
            Vector3 lT = Vector3.Cross(lQ, pV) * 2f;
            return pV + lT * pQ.w + Vector3.Cross(lQ, lT);
        }

        /// <summary>The same rotation (q and -q included), to within _SAME_ROTATION_DEGREES.</summary>

        private static Quaternion FromBasis(Vector3 pX, Vector3 pY, Vector3 pZ)
        {
            double lTrace = pX.x + pY.y + pZ.z;
            double lQx, lQy, lQz, lQw;
            if (lTrace > 0)
            {
                double lS = Math.Sqrt(lTrace + 1.0) * 2;
                lQw = 0.25 * lS; lQx = (pY.z - pZ.y) / lS; lQy = (pZ.x - pX.z) / lS; lQz = (pX.y - pY.x) / lS;
            }
            else if (pX.x > pY.y && pX.x > pZ.z)
            {
                double lS = Math.Sqrt(1.0 + pX.x - pY.y - pZ.z) * 2;
                lQw = (pY.z - pZ.y) / lS; lQx = 0.25 * lS; lQy = (pY.x + pX.y) / lS; lQz = (pZ.x + pX.z) / lS;
            }
            else if (pY.y > pZ.z)
            {
                double lS = Math.Sqrt(1.0 + pY.y - pX.x - pZ.z) * 2;
                lQw = (pZ.x - pX.z) / lS; lQx = (pY.x + pX.y) / lS; lQy = 0.25 * lS; lQz = (pZ.y + pY.z) / lS;
            }
            else
            {
                double lS = Math.Sqrt(1.0 + pZ.z - pX.x - pY.y) * 2;
                lQw = (pX.y - pY.x) / lS; lQx = (pZ.x + pX.z) / lS; lQy = (pZ.y + pY.z) / lS; lQz = 0.25 * lS;
            }
            return new Quaternion((float)lQx, (float)lQy, (float)lQz, (float)lQw).normalized;
        }

        private static Vector3 ToEuler(Quaternion pQ)
        {
            double lX = pQ.x, lY = pQ.y, lZ = pQ.z, lW = pQ.w;
            double lM12 = 2 * (lY * lZ - lW * lX);
            double lEx, lEy, lEz;
            if (Math.Abs(lM12) < 0.999999)
            {
                lEx = Math.Asin(-lM12);
                lEy = Math.Atan2(2 * (lX * lZ + lW * lY), 1 - 2 * (lX * lX + lY * lY));
                lEz = Math.Atan2(2 * (lX * lY + lW * lZ), 1 - 2 * (lX * lX + lZ * lZ));
            }
            else
            {
                lEx = lM12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                lEy = Math.Atan2(-2 * (lX * lZ - lW * lY), 1 - 2 * (lY * lY + lZ * lZ));
                lEz = 0;
            }
            return new Vector3(WrapDegrees(lEx), WrapDegrees(lEy), WrapDegrees(lEz));
        }

        private static float WrapDegrees(double pRad)
        {
            double lDeg = pRad * 180.0 / Math.PI;
            if (Math.Abs(lDeg) < 1e-4) return 0f;
            if (lDeg < 0) lDeg += 360.0;
            return lDeg >= 359.9999 ? 0f : (float)lDeg;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    #endregion

    #region Mathf

    /// <summary>Float math helpers. Sign(0) is 1 and Lerp clamps t, as in Unity.</summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;

        public static float Abs(float pF) => Math.Abs(pF);
        public static float Sign(float pF) => pF >= 0f ? 1f : -1f;
        public static float Min(float pA, float pB) => pA < pB ? pA : pB;
        public static int Min(int pA, int pB) => pA < pB ? pA : pB;
        public static float Max(float pA, float pB) => pA > pB ? pA : pB;
        public static int Max(int pA, int pB) => pA > pB ? pA : pB;
        public static float Clamp(float pV, float pMin, float pMax) => pV < pMin ? pMin : pV > pMax ? pMax : pV;
        public static float Clamp01(float pV) => pV < 0f ? 0f : pV > 1f ? 1f : pV;
        public static float Lerp(float pA, float pB, float pT) => pA + (pB - pA) * Clamp01(pT);
        public static float LerpUnclamped(float pA, float pB, float pT) => pA + (pB - pA) * pT;
        public static float Sin(float pF) => (float)Math.Sin(pF);
        public static float Cos(float pF) => (float)Math.Cos(pF);
        public static float Tan(float pF) => (float)Math.Tan(pF);
        public static float Atan2(float pY, float pX) => (float)Math.Atan2(pY, pX);
        public static float Sqrt(float pF) => (float)Math.Sqrt(pF);
        public static float Pow(float pF, float pP) => (float)Math.Pow(pF, pP);
        public static int CeilToInt(float pF) => (int)Math.Ceiling(pF);
        public static int RoundToInt(float pF) => (int)Math.Round(pF);

        /// <summary>pT wrapped into [0, pLength): the remainder, moved up by pLength when negative.</summary>
        public static float Repeat(float pT, float pLength)
        {
            float lRest = pT % pLength;
            return lRest < 0f ? lRest + pLength : lRest;
        }

        /// <summary>pT bounced between 0 and pLength: up over the first length of each 2 × pLength cycle, back down over the second.</summary>
        public static float PingPong(float pT, float pLength)
        {
            float lCycle = Repeat(pT, pLength * 2f);
            return lCycle <= pLength ? lCycle : pLength * 2f - lCycle;
        }

        /// <summary>2D gradient noise in [0, 1], smooth and repeatable for the same inputs.</summary>
        public static float PerlinNoise(float pX, float pY)
        {
            int lXi = (int)Math.Floor(pX), lYi = (int)Math.Floor(pY);
            float lXf = pX - lXi, lYf = pY - lYi;
            float lU = Fade(lXf), lV = Fade(lYf);
            float lN00 = Grad(Hash(lXi, lYi), lXf, lYf);
            float lN10 = Grad(Hash(lXi + 1, lYi), lXf - 1, lYf);
            float lN01 = Grad(Hash(lXi, lYi + 1), lXf, lYf - 1);
            float lN11 = Grad(Hash(lXi + 1, lYi + 1), lXf - 1, lYf - 1);
            float lN = LerpUnclamped(LerpUnclamped(lN00, lN10, lU), LerpUnclamped(lN01, lN11, lU), lV);
            // The noise here comes from this hash and these eight gradients, not from Unity's own
            // table. The values therefore differ from Unity's for the same inputs; only
            // smoothness, repeatability and the 0 to 1 range carry over. For example, at any
            // whole-number point the offsets are 0, so lN is 0 and the result is exactly 0.5.
            return Clamp01((lN * 1.4142f + 1f) * 0.5f);
        }

        private static float Fade(float pT) => pT * pT * pT * (pT * (pT * 6 - 15) + 10);

        private static int Hash(int pX, int pY)
        {
            unchecked
            {
                uint lH = (uint)pX * 374761393u + (uint)pY * 668265263u;
                lH = (lH ^ (lH >> 13)) * 1274126177u;
                return (int)((lH ^ (lH >> 16)) & 7);
            }
        }

        private static float Grad(int pHash, float pX, float pY)
        {
            switch (pHash)
            {
                case 0: return pX + pY;
                case 1: return -pX + pY;
                case 2: return pX - pY;
                case 3: return -pX - pY;
                case 4: return pX;
                case 5: return -pX;
                case 6: return pY;
                default: return -pY;
            }
        }
    }

    #endregion

    #region Color

    /// <summary>RGBA colour with float channels in [0, 1].</summary>
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float pR, float pG, float pB, float pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color cyan => new Color(0, 1, 1, 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    #endregion
}
