// Plain stand-in of the Unity engine's GUIContent, GUIStyle, GUIStyleState, RectOffset and the
// text enums. Text is measured with a fixed metric from the font size: a character is 0.5 x size
// wide, a line 1.2 x size high, words wrap at spaces; padding is added.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }
    public enum TextClipping { Overflow = 0, Clip = 1 }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;

        /// <summary>
        /// Each read builds a new, empty GUIContent here, while Unity hands out one shared static
        /// instance.
        /// </summary>
        public static GUIContent none { get { return new GUIContent(); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }

        public Rect Add(Rect rect) { return new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical); }
        public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical); }

        internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;

        internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
    }

    public class GUIStyle
    {
        public const float DefaultFontSize = 13f;

        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public GUIStyleState onFocused = new GUIStyleState();
        public RectOffset padding = new RectOffset();
        public RectOffset margin = new RectOffset();
        public RectOffset border = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public TextClipping clipping;
        public ImagePosition imagePosition;
        public Vector2 contentOffset;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth = true;
        public bool stretchHeight;

        static GUIStyle noneStyle;

        public static GUIStyle none
        {
            get { return noneStyle ?? (noneStyle = new GUIStyle { name = "none" }); }
        }

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            focused = other.focused.Copy();
            onNormal = other.onNormal.Copy();
            onHover = other.onHover.Copy();
            onActive = other.onActive.Copy();
            onFocused = other.onFocused.Copy();
            padding = other.padding.Copy();
            margin = other.margin.Copy();
            border = other.border.Copy();
            overflow = other.overflow.Copy();
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            imagePosition = other.imagePosition;
            contentOffset = other.contentOffset;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }

        float Size
        {
            get
            {
                if (fontSize > 0)
                    return fontSize;
                return font != null ? font.size : DefaultFontSize;
            }
        }

        public float lineHeight { get { return Size * 1.2f; } }

        internal float CharWidth { get { return Size * 0.5f; } }

        string Plain(string text)
        {
            if (text == null)
                return string.Empty;
            // Only the b, i, size and color tags are removed before measuring; Unity's rich text
            // also knows material and quad tags, which here are measured as plain characters.
            return richText ? Regex.Replace(text, "</?(b|i|size|color)(=[^>]*)?>", string.Empty) : text;
        }

        float TextWidth(string line)
        {
            return line.Length * CharWidth;
        }

        /// <summary>Lines of the text, wrapped at spaces to the width when wrap is on.</summary>
        internal List<string> Lines(string text, float width, bool wrap)
        {
            var lines = new List<string>();
            foreach (var paragraph in Plain(text).Split('\n'))
            {
                if (!wrap || width <= 0f)
                {
                    lines.Add(paragraph);
                    continue;
                }
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && TextWidth(candidate) > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            float w = 0f, h = 0f;
            if (imagePosition != ImagePosition.ImageOnly && !string.IsNullOrEmpty(content.text))
            {
                var lines = Lines(content.text, 0f, false);
                foreach (var line in lines)
                    w = Mathf.Max(w, TextWidth(line));
                h = lines.Count * lineHeight;
            }
            else if (imagePosition != ImagePosition.ImageOnly)
            {
                h = lineHeight;
            }
            if (content.image != null && imagePosition != ImagePosition.TextOnly)
            {
                if (imagePosition == ImagePosition.ImageAbove)
                {
                    w = Mathf.Max(w, content.image.width);
                    h += content.image.height;
                }
                else
                {
                    w += content.image.width;
                    h = Mathf.Max(h, content.image.height);
                }
            }
            w += padding.horizontal;
            h += padding.vertical;
            if (fixedWidth > 0f)
                w = fixedWidth;
            if (fixedHeight > 0f)
                h = fixedHeight;
            return new Vector2(w, h);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0f)
                return fixedHeight;
            var lines = Lines(content.text, width - padding.horizontal, wordWrap);
            float h = Mathf.Max(1, lines.Count) * lineHeight;
            if (content.image != null && imagePosition != ImagePosition.TextOnly)
                h = imagePosition == ImagePosition.ImageAbove ? h + content.image.height : Mathf.Max(h, content.image.height);
            return h + padding.vertical;
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            maxWidth = CalcSize(content).x;
            if (!wordWrap || fixedWidth > 0f)
            {
                minWidth = maxWidth;
                return;
            }
            float longest = 0f;
            foreach (var word in Plain(content.text).Split(' ', '\n'))
                longest = Mathf.Max(longest, TextWidth(word));
            minWidth = longest + padding.horizontal;
        }

        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
        {
            // The hover, active, on and keyboard-focus flags are ignored, and only the content's
            // image or else normal.background is recorded, unlike Unity, which draws with the
            // style state that matches those flags.
            GUI.Record("Style", position, content.text, content.image ?? normal.background, this);
        }

        public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
        {
            // The four state flags are ignored here as well; Unity draws the background of the
            // state that matches them.
            GUI.Record("Style", position, null, normal.background, this);
        }

        public override string ToString()
        {
            return "GUIStyle '" + name + "'";
        }
    }
}
