// Stand-in for Unity's Application, Debug, JsonUtility, Random, LayerMask and attributes, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    #region Application

    /// <summary>Player settings and paths.</summary>
    public static class Application
    {
        /// <summary>The folder named by GAME_DATA_DIR, else a folder under the local application data (created if missing).</summary>
        public static string persistentDataPath
        {
            get
            {
                string lPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(lPath))
                {
                    lPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlatformerGameData");
                }
                Directory.CreateDirectory(lPath);
                return lPath;
            }
        }

        /// <summary>Requested frame rate; frames here always last 0.02 s.</summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    #endregion

    #region Debug

    /// <summary>The engine log: standard error.</summary>
    public static class Debug
    {
        public static void Log(object pMessage) => Console.Error.WriteLine(Text(pMessage));

        public static void LogWarning(object pMessage) => Console.Error.WriteLine("Warning: " + Text(pMessage));

        public static void LogError(object pMessage) => Console.Error.WriteLine("Error: " + Text(pMessage));

        public static void LogException(Exception pException) => Console.Error.WriteLine("Exception: " + pException);

        private static string Text(object pMessage) => pMessage?.ToString() ?? "Null";
    }

    #endregion

    #region JsonUtility

    /// <summary>JSON of public fields (and [SerializeField] ones); properties are not written.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = CreateOptions(false);
        private static readonly JsonSerializerOptions s_Pretty = CreateOptions(true);

        public static string ToJson(object pObject, bool pPrettyPrint) =>
            pObject == null ? "" : JsonSerializer.Serialize(pObject, pObject.GetType(), pPrettyPrint ? s_Pretty : s_Options);

        public static T FromJson<T>(string pJson) => JsonSerializer.Deserialize<T>(pJson, s_Options);

        private static JsonSerializerOptions CreateOptions(bool pIndented)
        {
            DefaultJsonTypeInfoResolver lResolver = new DefaultJsonTypeInfoResolver();
            lResolver.Modifiers.Add(RemoveProperties);
            return new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = pIndented,
                TypeInfoResolver = lResolver,
                NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
            };
        }

        /// <summary>Keeps fields only, as Unity's serializer does; adds private [SerializeField] fields.</summary>
        private static void RemoveProperties(JsonTypeInfo pInfo)
        {
            if (pInfo.Kind != JsonTypeInfoKind.Object) return;
            for (int i = pInfo.Properties.Count - 1; i >= 0; i--)
            {
                if (pInfo.Properties[i].AttributeProvider is PropertyInfo) pInfo.Properties.RemoveAt(i);
            }
            foreach (FieldInfo lField in pInfo.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!lField.IsDefined(typeof(SerializeField), true)) continue;
                JsonPropertyInfo lProperty = pInfo.CreateJsonPropertyInfo(lField.FieldType, lField.Name);
                lProperty.Get = lField.GetValue;
                lProperty.Set = lField.SetValue;
                pInfo.Properties.Add(lProperty);
            }
        }
    }

    #endregion

    #region Random

    /// <summary>Seedable xorshift generator; the same seed gives the same sequence (a fixed seed by default).</summary>
    public static class Random
    {
        private const int DEFAULT_SEED = 1;
        private static uint s_X, s_Y, s_Z, s_W;

        static Random()
        {
            InitState(DEFAULT_SEED);
        }

        public static void InitState(int pSeed)
        {
            unchecked
            {
                s_X = (uint)pSeed;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        /// <summary>Float in [pMin, pMax], both ends included.</summary>
        public static float Range(float pMin, float pMax) => pMin + (pMax - pMin) * (float)(NextUInt() / (double)uint.MaxValue);

        /// <summary>Int in [pMin, pMax), pMin when the range is empty.</summary>
        public static int Range(int pMin, int pMax) => pMax <= pMin ? pMin : pMin + (int)(NextUInt() % (uint)(pMax - pMin));

        private static uint NextUInt()
        {
            uint lT = s_X ^ (s_X << 11);
            s_X = s_Y;
            s_Y = s_Z;
            s_Z = s_W;
            s_W = s_W ^ (s_W >> 19) ^ lT ^ (lT >> 8);
            return s_W;
        }

        internal static void Reset() => InitState(DEFAULT_SEED);
    }

    #endregion

    #region LayerMask

    /// <summary>A set of layers as bits; converts to and from int.</summary>
    [Serializable]
    public struct LayerMask
    {
        internal static readonly string[] s_Names = new string[32];

        private int _Mask;

        static LayerMask()
        {
            ResetNames();
        }

        public static implicit operator int(LayerMask pMask) => pMask._Mask;

        public static implicit operator LayerMask(int pMask) => new LayerMask { _Mask = pMask };

        /// <summary>The layer index of a named layer, or -1.</summary>
        public static int NameToLayer(string pLayerName) => string.IsNullOrEmpty(pLayerName) ? -1 : Array.IndexOf(s_Names, pLayerName);

        /// <summary>Back to Unity's built-in layers only.</summary>
        internal static void ResetNames()
        {
            Array.Clear(s_Names);
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }
    }

    #endregion

    #region Attributes

    /// <summary>Makes a private field serialized.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string pHeader)
        {
            header = pHeader;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float pMin, float pMax)
        {
            min = pMin;
            max = pMax;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
        public readonly int lines;

        public MultilineAttribute(int pLines)
        {
            lines = pLines;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    #endregion
}

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former serialized name; FadeTool's using needs the namespace.</summary>
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace UnityEngine.Scripting
{
    /// <summary>Keeps code from being stripped.</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PreserveAttribute : Attribute
    {
    }
}
