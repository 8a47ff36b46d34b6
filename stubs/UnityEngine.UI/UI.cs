// Stand-in for Unity's UI components (UnityEngine.UI), written for this project from Unity's documented behaviour; not the real library. Nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    #region Graphic

    /// <summary>Base of drawn UI elements: colour and material. A graphic without a material gets its own on first use.</summary>
    public class Graphic : MonoBehaviour
    {
        private Material _Material;

        public Color color = Color.white;

        public virtual Material material
        {
            get => _Material ??= new Material(Shader.Find("UI/Default"));
            set => _Material = value;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    /// <summary>Legacy UI text.</summary>
    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
    }

    #endregion

    #region Selectable

    public class Selectable : MonoBehaviour
    {
    }

    /// <summary>onClick runs when the button is clicked; the host clicks with onClick.Invoke().</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    #endregion
}
