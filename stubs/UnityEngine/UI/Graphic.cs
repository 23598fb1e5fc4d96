// Stand-in for UnityEngine.UI.Graphic, Image, RawImage and Text (Unity engine): plain; values are kept, nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>The object's RectTransform (a plain Transform is turned into one on first use).</summary>
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : GetComponent<RectTransform>();
            }
        }

        /// <summary>Sizes the rectangle to the content; a plain graphic has no content size.</summary>
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// <summary>Sets the rectangle size to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (sprite == null) return;
            Rect r = sprite.rect;
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        private static readonly Regex RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        /// <summary>
        /// Estimated height of the text laid out in the rectangle's width: rich-text tags removed,
        /// an ASCII character half the font size wide and any other character the full font size,
        /// lines wrapped at the width (no wrapping when the width is 0), each line 1.15 x font size.
        /// </summary>
        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0) return 0f;
                string plain = RichTextTag.Replace(m_Text, "");
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f;
                int lines = 0;
                foreach (string line in plain.Replace("\r", "").Split('\n'))
                {
                    lines++;
                    if (width <= 0f) continue;
                    float x = 0f;
                    foreach (char c in line)
                    {
                        float w = c < 128 ? m_FontSize * 0.5f : m_FontSize;
                        if (x > 0f && x + w > width)
                        {
                            lines++;
                            x = 0f;
                        }
                        x += w;
                    }
                }
                return lines * m_FontSize * 1.15f;
            }
        }
    }
}
