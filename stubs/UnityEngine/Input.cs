// Stand-in for Unity's Input, written for this project from Unity's documented behaviour; not the real library.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input as the host sets it. Press flags are true for one frame (its FixedUpdates included)
    /// and cleared at its end; held keys and touches stay until changed.
    /// </summary>
    public static class Input
    {
        #region Fields

        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        #endregion

        #region Game API

        public static bool GetKey(KeyCode pKey) => s_Held.Contains(pKey);

        public static bool GetKeyDown(KeyCode pKey) => s_Down.Contains(pKey);

        /// <summary>A mouse button is a key too (Mouse0, Mouse1...), as in Unity.</summary>
        public static bool GetMouseButtonDown(int pButton) => s_Down.Contains(KeyCode.Mouse0 + pButton);

        /// <summary>0: a phone has no axes; the game's touch buttons and joystick move the player.</summary>
        public static float GetAxis(string pAxisName) => 0f;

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
            s_Touches = new Touch[0];
        }

        #endregion
    }

    /// <summary>A finger on the screen, in screen coordinates.</summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>Key codes the game, the host and the tests use (Unity's values).</summary>
    public enum KeyCode
    {
        Return = 13,
        Space = 32,
        E = 101,
        Mouse0 = 323,
    }
}
