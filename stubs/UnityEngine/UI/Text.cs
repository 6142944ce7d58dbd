// Part of the stand-in for the Unity engine: UGUI Text (holds its string; preferred size is worked out plainly from the characters).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        // Rich-text tags take no room. A wide (CJK) character is fontSize wide, any other half that.
        private static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        private float CharWidth(char c) { return c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f; }

        private string[] Lines() { return s_Tags.Replace(m_Text, string.Empty).Split('\n'); }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float minHeight { get { return 0; } }
        public virtual int layoutPriority { get { return 0; } }

        // Width of the widest line, unwrapped.
        public virtual float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (string line in Lines())
                {
                    float w = 0;
                    foreach (char c in line) w += CharWidth(c);
                    if (w > max) max = w;
                }
                return max;
            }
        }

        // Lines wrapped at the rect's width (when it has one), times fontSize.
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0;
                int count = 0;
                foreach (string line in Lines())
                {
                    count++;
                    float w = 0;
                    foreach (char c in line)
                    {
                        float cw = CharWidth(c);
                        if (width > 0 && w > 0 && w + cw > width) { count++; w = 0; }
                        w += cw;
                    }
                }
                return count * m_FontSize;
            }
        }
    }
}
