// Stand-in for Unity's Input, written for this project from Unity's documented behaviour; not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input as the host sets it. Press flags are true for one frame (its FixedUpdates included)
    /// and cleared at its end; held keys, touches and axes stay until changed.
    /// </summary>
    public static class Input
    {
        #region Fields

        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static Touch[] s_Touches = new Touch[0];

        #endregion

        #region Game API

        public static bool GetKey(KeyCode pKey) => s_Held.Contains(pKey);

        public static bool GetKeyDown(KeyCode pKey) => s_Down.Contains(pKey);

        /// <summary>A mouse button is a key too (Mouse0, Mouse1...), as in Unity.</summary>
        public static bool GetMouseButtonDown(int pButton) => s_Down.Contains(KeyCode.Mouse0 + pButton);

        public static float GetAxis(string pAxisName) => s_Axes.TryGetValue(pAxisName, out float lValue) ? lValue : 0f;

        public static int touchCount => s_Touches.Length;

        public static Touch GetTouch(int pIndex) => s_Touches[pIndex];

        #endregion

        #region Host setters

        /// <summary>The key goes down this frame and stays held.</summary>
        public static void Press(KeyCode pKey)
        {
            s_Down.Add(pKey);
            s_Held.Add(pKey);
        }

        public static void Hold(KeyCode pKey) => s_Held.Add(pKey);

        public static void Release(KeyCode pKey) => s_Held.Remove(pKey);

        /// <summary>Sets the current touches (none: no touch).</summary>
        public static void SetTouches(params Touch[] pTouches) => s_Touches = pTouches ?? new Touch[0];

        public static void SetAxis(string pAxisName, float pValue) => s_Axes[pAxisName] = pValue;

        #endregion

        #region Engine

        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            s_Axes.Clear();
            s_Touches = new Touch[0];
        }

        #endregion
    }

    /// <summary>A finger on the screen, in screen coordinates.</summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>Key codes (Unity's values for the keys listed).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
