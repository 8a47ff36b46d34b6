using System;
using System.Collections.Generic;

/// <summary>
/// Holds the current language and every live TextLocalizer, which register themselves.
/// </summary>
public static class LocalizationManager
{
    #region Variables

    public static List<TextLocalizer> texts = new List<TextLocalizer>();
    public static Languages currentLanguage = Languages.English;

    #endregion

    #region Public Methods

    /// <summary>
    /// Moves to the next language, wrapping after the last, then refreshes every text.
    /// </summary>
    public static void OnLanguageButtonPressed()
    {
        int lLanguageCount = Enum.GetValues(typeof(Languages)).Length;
        currentLanguage = (Languages)(((int)currentLanguage + 1) % lLanguageCount);

        for (int i = 0; i < texts.Count; i++)
        {
            texts[i].ChangeTextLanguage();
        }
    }

    #endregion
}
