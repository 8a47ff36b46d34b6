using UnityEngine;

namespace BelveNo.Utils
{
    /// <summary>
    /// Rich-text helpers for log and UI strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Wraps the text in a colour tag, e.g. "<color=#00FFFF>text</color>" for cyan. Alpha is
        /// left out.
        /// </summary>
        public static string WithColour(this string pText, Color pColour)
        {
            int lRed = Mathf.RoundToInt(Mathf.Clamp01(pColour.r) * 255f);
            int lGreen = Mathf.RoundToInt(Mathf.Clamp01(pColour.g) * 255f);
            int lBlue = Mathf.RoundToInt(Mathf.Clamp01(pColour.b) * 255f);
            return "<color=#" + lRed.ToString("X2") + lGreen.ToString("X2") + lBlue.ToString("X2") + ">" + pText + "</color>";
        }
    }
}
