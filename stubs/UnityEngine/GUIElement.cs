// Plain stand-in of the Unity engine's GUIElement, GUIText and GUITexture: screen rects from the
// transform (viewport position and scale), pixel inset/offset and the fixed text metric; each
// frame's Repaint records the enabled elements of active objects as draw calls, back to front.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIElement : Behaviour
    {
        /// <summary>The rect on the screen in pixels, y up from the bottom.</summary>
        public Rect GetScreenRect()
        {
            return PixelRect();
        }

        internal virtual Rect PixelRect()
        {
            return new Rect(0f, 0f, 0f, 0f);
        }

        internal virtual void Paint(Rect guiRect)
        {
        }

        /// <summary>
        /// Records every enabled GUIText and GUITexture of an active object as a draw call, in
        /// order of transform.position.z (the highest z on top). To be called during the Repaint
        /// event with Event.current set, before the OnGUI calls (the elements are drawn behind).
        /// </summary>
        internal static void PaintAll()
        {
            var elements = new List<GUIElement>();
            foreach (var go in Runtime.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (var c in go.components)
                {
                    var e = c as GUIElement;
                    if (e != null && !e.destroyed && e.enabled)
                        elements.Add(e);
                }
            }
            var order = new List<KeyValuePair<int, GUIElement>>();
            for (int i = 0; i < elements.Count; i++)
                order.Add(new KeyValuePair<int, GUIElement>(i, elements[i]));
            order.Sort((a, b) =>
            {
                int c = a.Value.transform.position.z.CompareTo(b.Value.transform.position.z);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });

            var savedMatrix = GUI.matrix;
            var savedColor = GUI.color;
            var savedDepth = GUI.depth;
            GUI.matrix = Matrix4x4.identity;
            GUI.depth = 0;
            foreach (var pair in order)
            {
                var r = pair.Value.PixelRect();
                pair.Value.Paint(new Rect(r.x, Screen.height - r.yMax, r.width, r.height));
            }
            GUI.matrix = savedMatrix;
            GUI.color = savedColor;
            GUI.depth = savedDepth;
        }
    }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture;
        /// <summary>The tint; 0.5 grey leaves the texture as it is.</summary>
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        /// <summary>Position and scale are parts of the screen (viewport units), the inset is in pixels.</summary>
        internal override Rect PixelRect()
        {
            var p = transform.position;
            var s = transform.localScale;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y,
                pixelInset.width + s.x * Screen.width, pixelInset.height + s.y * Screen.height);
        }

        /// <summary>Recorded with the tint doubled (so the neutral grey gives white), as the engine's shader does.</summary>
        internal override void Paint(Rect guiRect)
        {
            GUI.color = new Color(Mathf.Clamp01(color.r * 2f), Mathf.Clamp01(color.g * 2f), Mathf.Clamp01(color.b * 2f), Mathf.Clamp01(color.a * 2f));
            GUI.Record("GUITexture", guiRect, null, texture, null);
        }
    }

    public sealed class GUIText : GUIElement
    {
        public string text = string.Empty;
        public Font font;
        /// <summary>0 takes the font's size (the fixed metric's 13 without a font).</summary>
        public int fontSize;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public Vector2 pixelOffset;
        Material m_material;

        /// <summary>The text's material, made on first access; its color colours the text.</summary>
        public Material material
        {
            get
            {
                if (m_material == null)
                    m_material = new Material(Shader.Find("GUI/Text Shader"));
                return m_material;
            }
        }

        float Size
        {
            get
            {
                if (fontSize > 0)
                    return fontSize;
                return font != null ? font.size : GUIStyle.DefaultFontSize;
            }
        }

        /// <summary>
        /// The text's box with the fixed metric (a character 0.5 x size wide, a line 1.2 x size
        /// high), placed by the anchor at the viewport position plus the pixel offset.
        /// </summary>
        internal override Rect PixelRect()
        {
            var lines = (text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (var line in lines)
                longest = Mathf.Max(longest, line.Length);
            float width = longest * 0.5f * Size;
            float height = lines.Length * 1.2f * Size;

            var p = transform.position;
            float x = p.x * Screen.width + pixelOffset.x;
            float y = p.y * Screen.height + pixelOffset.y;
            int column = (int)anchor % 3;
            int row = (int)anchor / 3;
            x -= width * 0.5f * column;
            y -= height * (1f - 0.5f * row);
            return new Rect(x, y, width, height);
        }

        internal override void Paint(Rect guiRect)
        {
            GUI.color = m_material != null ? m_material.color : Color.white;
            GUI.Record("GUIText", guiRect, text, null, null);
        }
    }
}
