/*
 * Forwards a UI button press to the static LocalizationManager.OnLanguageButtonPressed so it can
 * be wired in the inspector.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public void OnLanguageButtonPressed()
    {
        LocalizationManager.OnLanguageButtonPressed();
    }
}
