// Plain stand-in of the Unity engine's immediate-mode GUI: every draw call of the Repaint event is
// recorded with its screen rect (after GUI.matrix, groups and scroll views), text or texture name,
// colour and depth; buttons, toggles, text fields and sliders answer to the frame's input events.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    /// <summary>One recorded draw call of a frame (the stand-in's own record of what would be painted).</summary>
    public sealed class DrawCall
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Texture;
        public string Style;
        public Color Color;
        public int Depth;

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Kind).Append(' ').Append(F(Rect.x)).Append(',').Append(F(Rect.y)).Append(' ')
              .Append(F(Rect.width)).Append('x').Append(F(Rect.height));
            if (Text != null)
                sb.Append(" \"").Append(Text.Replace("\n", "\\n")).Append('"');
            if (Texture != null)
                sb.Append(" texture=").Append(Texture);
            if (!string.IsNullOrEmpty(Style))
                sb.Append(" style=").Append(Style);
            if (Color != Color.white)
                sb.Append(" color=").Append(F(Color.r)).Append(',').Append(F(Color.g)).Append(',').Append(F(Color.b)).Append(',').Append(F(Color.a));
            sb.Append(" depth=").Append(Depth);
            return sb.ToString();
        }

        static string F(float v)
        {
            return System.Math.Round(v, 2).ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class GUI
    {
        struct Clip
        {
            public Vector2 offset;
            public Rect local;
        }

        static readonly Stack<Clip> clips = new Stack<Clip>();
        static Vector2 offset;
        static GUISkin defaultSkin;
        static GUISkin currentSkin;
        static List<DrawCall> recording = new List<DrawCall>();
        static List<DrawCall> lastFrame = new List<DrawCall>();
        static string nextControlName;
        static readonly Dictionary<string, int> namedControls = new Dictionary<string, int>();
        static string focusRequest;
        static int callOwner;

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;
        public static bool enabled = true;
        public static bool changed;
        public static int depth;
        public static string tooltip = string.Empty;

        public static GUISkin skin
        {
            get
            {
                if (defaultSkin == null)
                    defaultSkin = GUISkin.CreateDefault();
                return currentSkin ?? defaultSkin;
            }
            set { currentSkin = value; }
        }

        /// <summary>The draw calls of the last painted frame, back to front.</summary>
        internal static List<DrawCall> LastFrame { get { return lastFrame; } }

        /// <summary>The frame records into a new list, which is the last frame once the frame has run.</summary>
        internal static void BeginFrame()
        {
            recording = new List<DrawCall>();
            lastFrame = recording;
        }

        internal static void BeginCall(int behaviourDepth, int owner)
        {
            matrix = Matrix4x4.identity;
            color = Color.white;
            backgroundColor = Color.white;
            contentColor = Color.white;
            enabled = true;
            changed = false;
            currentSkin = null;
            depth = behaviourDepth;
            clips.Clear();
            offset = Vector2.zero;
            callOwner = owner;
            GUIUtility.BeginCall(owner);
        }

        internal static void EndCall()
        {
            clips.Clear();
            offset = Vector2.zero;
        }

        internal static void Reset()
        {
            recording = new List<DrawCall>();
            lastFrame = new List<DrawCall>();
            defaultSkin = null;
            currentSkin = null;
            namedControls.Clear();
            focusRequest = null;
            GUIUtility.keyboardControl = 0;
            GUIUtility.hotControl = 0;
        }

        internal static Vector2 ScreenToLocal(Vector2 screen)
        {
            var p = matrix.inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0f));
            return new Vector2(p.x, p.y) - offset;
        }

        internal static Vector2 LocalToScreen(Vector2 local)
        {
            var p = matrix.MultiplyPoint3x4(new Vector3(local.x + offset.x, local.y + offset.y, 0f));
            return new Vector2(p.x, p.y);
        }

        internal static Rect ToScreen(Rect r)
        {
            var a = LocalToScreen(new Vector2(r.xMin, r.yMin));
            var b = LocalToScreen(new Vector2(r.xMax, r.yMin));
            var c = LocalToScreen(new Vector2(r.xMin, r.yMax));
            var d = LocalToScreen(new Vector2(r.xMax, r.yMax));
            float minX = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x));
            float maxX = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
            float minY = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y));
            float maxY = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
            return Rect.MinMaxRect(minX, minY, maxX, maxY);
        }

        static bool IsRepaint
        {
            get { return Event.current != null && Event.current.type == EventType.Repaint; }
        }

        internal static void Record(string kind, Rect position, string text, Texture image, GUIStyle style)
        {
            if (!IsRepaint)
                return;
            recording.Add(new DrawCall
            {
                Kind = kind,
                Rect = ToScreen(position),
                Text = text,
                Texture = image != null ? image.name : null,
                Style = style != null ? style.name : null,
                Color = color,
                Depth = depth
            });
        }

        /// <summary>The mouse is over a local rect, and inside the enclosing groups and scroll views.</summary>
        static bool MouseIn(Rect position)
        {
            var evt = Event.current;
            if (evt == null)
                return false;
            var mouse = evt.mousePosition;
            if (!position.Contains(mouse))
                return false;
            var screen = evt.screenMouse;
            foreach (var clip in clips)
            {
                var m = matrix.inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0f));
                var local = new Vector2(m.x, m.y) - clip.offset;
                if (!clip.local.Contains(local))
                    return false;
            }
            return true;
        }

        static int NextId(FocusType focus)
        {
            int id = GUIUtility.GetControlID(focus);
            if (nextControlName != null)
            {
                namedControls[nextControlName] = id;
                if (focusRequest == nextControlName)
                {
                    GUIUtility.keyboardControl = id;
                    focusRequest = null;
                }
                nextControlName = null;
            }
            return id;
        }

        // ---- labels and boxes ----

        public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
        public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            NextId(FocusType.Passive);
            Record("Label", position, content.text, content.image, style);
        }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            NextId(FocusType.Passive);
            Record("Box", position, content.text, content.image ?? (style != null ? style.normal.background : null), style);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            DrawTexture(position, image, scaleMode, true, 0f);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            DrawTexture(position, image, scaleMode, alphaBlend, 0f);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            if (image == null)
            {
                if (IsRepaint)
                    Debug.LogError("Texture is null");
                return;
            }
            // The scale mode, alpha blend and aspect arguments are ignored, so the full rect is
            // always recorded; in Unity, ScaleToFit and ScaleAndCrop change the area the image
            // fills.
            Record("Texture", position, null, image, null);
        }

        // ---- buttons ----

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
        public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

        /// <summary>True on a mouse-up inside the button; the mouse-down inside it is used too.</summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            int id = NextId(FocusType.Native);
            var evt = Event.current;
            Record("Button", position, content.text, content.image ?? (style != null ? style.normal.background : null), style);
            if (evt == null || !enabled)
                return false;
            return Released(position, id, evt);
        }

        /// <summary>A press inside takes the hot control; true on the release inside, which sets changed.</summary>
        static bool Released(Rect position, int id, Event evt)
        {
            // Here a mouse-up inside the rect counts as a click even when the press did not start
            // on this control, and a release outside leaves the hot control set. In Unity, a
            // button or toggle fires only when it holds the hot control from its own press.
            if (evt.type == EventType.MouseDown && MouseIn(position))
            {
                GUIUtility.hotControl = id;
                evt.Use();
            }
            else if (evt.type == EventType.MouseUp && MouseIn(position))
            {
                GUIUtility.hotControl = 0;
                evt.Use();
                changed = true;
                return true;
            }
            return false;
        }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), skin.toggle); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text), style); }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            int id = NextId(FocusType.Native);
            var evt = Event.current;
            Record(value ? "Toggle(on)" : "Toggle", position, content.text, content.image, style);
            if (evt == null || !enabled)
                return value;
            return Released(position, id, evt) ? !value : value;
        }

        // ---- text entry ----

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
            int id;
            if (name != null && namedControls.TryGetValue(name, out id))
                GUIUtility.keyboardControl = id;
            focusRequest = name;
        }

        public static string GetNameOfFocusedControl()
        {
            foreach (var pair in namedControls)
                if (pair.Value == GUIUtility.keyboardControl && pair.Value != 0)
                    return pair.Key;
            return string.Empty;
        }

        public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
        public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }
        public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            return DoText(position, text, maxLength, style, false);
        }

        public static string TextArea(Rect position, string text) { return TextArea(position, text, -1, skin.textArea); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return TextArea(position, text, -1, style); }

        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
        {
            return DoText(position, text, maxLength, style, true);
        }

        /// <summary>A click gives the field the keyboard; while it has it, typed characters are added
        /// and Backspace erases one.</summary>
        static string DoText(Rect position, string text, int maxLength, GUIStyle style, bool multiline)
        {
            int id = NextId(FocusType.Keyboard);
            text = text ?? string.Empty;
            var evt = Event.current;
            Record(multiline ? "TextArea" : "TextField", position, text, null, style);
            if (evt == null || !enabled)
                return text;
            if (evt.type == EventType.MouseDown && MouseIn(position))
            {
                GUIUtility.keyboardControl = id;
                evt.Use();
            }
            else if (evt.type == EventType.KeyDown && GUIUtility.keyboardControl == id)
            {
                // Only Backspace and printable characters are handled, and always at the end of
                // the text. Unity's field also moves the cursor, selects text and edits at the
                // cursor, which this code does not do.
                if (evt.keyCode == KeyCode.Backspace)
                {
                    if (text.Length > 0)
                        text = text.Substring(0, text.Length - 1);
                    changed = true;
                    evt.Use();
                }
                else if (evt.character != '\0' && (evt.character >= ' ' || (multiline && evt.character == '\n')))
                {
                    if (maxLength < 0 || text.Length < maxLength)
                        text += evt.character;
                    changed = true;
                    evt.Use();
                }
            }
            if (GUIUtility.keyboardControl == id)
            {
                var editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
                var lines = style.Lines(text, position.width - style.padding.horizontal, multiline && style.wordWrap);
                editor.content = text;
                editor.pos = text.Length;
                editor.graphicalCursorPos = new Vector2(position.x + style.padding.left + lines[lines.Count - 1].Length * style.CharWidth,
                    position.y + style.padding.top + (lines.Count - 1) * style.lineHeight);
            }
            return text;
        }

        // ---- sliders ----

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return HorizontalSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);
        }

        /// <summary>A press on the slider sets the value under the mouse; it follows the held mouse until release.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            int id = NextId(FocusType.Native);
            var evt = Event.current;
            Record("Slider", position, value.ToString("0.###", CultureInfo.InvariantCulture), slider != null ? slider.normal.background : null, slider);
            if (evt == null || !enabled)
                return value;
            if (evt.type == EventType.MouseDown && MouseIn(position))
            {
                GUIUtility.hotControl = id;
                evt.Use();
                changed = true;
                // The value is spread over the whole width with no room left for the thumb; Unity
                // subtracts the thumb's width, so the same mouse x gives a slightly different
                // value there.
                return SliderValue(position, leftValue, rightValue);
            }
            if (GUIUtility.hotControl == id)
            {
                if (evt.type == EventType.MouseDrag)
                {
                    evt.Use();
                    changed = true;
                    return SliderValue(position, leftValue, rightValue);
                }
                if (evt.type == EventType.MouseUp)
                {
                    GUIUtility.hotControl = 0;
                    evt.Use();
                }
            }
            return value;
        }

        static float SliderValue(Rect position, float leftValue, float rightValue)
        {
            float t = position.width <= 0f ? 0f : Mathf.Clamp01((Event.current.mousePosition.x - position.x) / position.width);
            return leftValue + (rightValue - leftValue) * t;
        }

        // ---- groups and scroll views ----

        public static void BeginGroup(Rect position)
        {
            // What is drawn inside a group is recorded unclipped, even where it lies outside the
            // group. Only mouse hits are tested against the group's rect, while Unity also clips
            // what is drawn.
            clips.Push(new Clip { offset = offset, local = position });
            offset += new Vector2(position.x, position.y);
        }

        public static void EndGroup()
        {
            if (clips.Count > 0)
                offset = clips.Pop().offset;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return BeginScrollView(position, scrollPosition, viewRect, false, false);
        }

        /// <summary>The wheel over the view scrolls it, within the content's height.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            NextId(FocusType.Passive);
            var evt = Event.current;
            if (evt != null && evt.type == EventType.ScrollWheel && MouseIn(position))
            {
                scrollPosition.y += evt.delta.y * 20f;
                evt.Use();
            }
            // No scrollbars are drawn or recorded, and both always-show flags are ignored. Unity
            // draws a scrollbar whenever the content is larger than the view or the flag asks for
            // one.
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height));
            clips.Push(new Clip { offset = offset, local = position });
            offset += new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            EndGroup();
        }
    }
}
