// Stand-in for TextMeshPro's text components, written for this project from TextMeshPro's documented behaviour; not the real library. Nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Base of the TextMeshPro texts: holds the text.</summary>
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    /// <summary>TextMeshPro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>Input field; the host types by setting text.</summary>
    public class TMP_InputField : Selectable
    {
        public string text = "";
    }
}
