// Stand-in of TextMesh Pro: the text components (TMP_Text, TextMeshProUGUI, TextMeshPro) keeping the text, colour
// and font size the scripts set; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string textValue = "";
        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public float fontSize { get; set; } = 36f;
        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
