// Stand-in for TextMesh Pro: the text components' state; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Numbered 0 to 4 here, unlike TextMesh Pro, whose values combine horizontal and vertical
    /// flags.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft,
        Top,
        Center,
        Left,
        Right
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public float fontSize { get; set; } = 36;
        public TextAlignmentOptions alignment { get; set; }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
