/*
 * Keeps one string per language for a UI Text or TextMeshPro label and writes the entry chosen by
 * LocalizationManager.currentLanguage. It adds itself to LocalizationManager.texts in Awake,
 * removes itself on destroy, and refreshes each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class TextLocalizer : MonoBehaviour
{
    /// <summary>
    /// Indexed by the language enum's integer value, so it needs an entry for each language; there
    /// are two by default.
    /// </summary>
    [SerializeField]
    List<string> _AllTexts = new List<string>() { "", "" };

    private Text _Text;
    private TMP_Text _TextMeshPro;

    private void Awake()
    {
        // A legacy Text takes precedence, otherwise a TMP_Text is used, and with neither
        // ChangeTextLanguage does nothing.
        if(GetComponent<Text>() != null)
        {
            _Text = GetComponent<Text>();
        }
        else
        {
            _TextMeshPro = GetComponent<TMP_Text>();
        }

        LocalizationManager.texts.Add(this);

    }

    public void ChangeTextLanguage()
    {
        if(_Text != null)
        {
            _Text.text = _AllTexts[(int)LocalizationManager.currentLanguage];
        }
        else if (_TextMeshPro != null)
        {
            _TextMeshPro.text = _AllTexts[(int)LocalizationManager.currentLanguage];
        }
    }

    private void OnEnable()
    {
        ChangeTextLanguage();
    }

    private void OnDestroy()
    {
        LocalizationManager.texts.Remove(this);
    }
}
