// Plain stand-in of the Unity engine's GUISkin and GUISettings: the default styles, mutable.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class GUISettings
    {
        public Color cursorColor = Color.white;
        public Color selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
        public bool doubleClickSelectsWord = true;
        public bool tripleClickSelectsLine = true;
        public float cursorFlashSpeed = -1f;
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box, button, toggle, label, textField, textArea, window;
        public GUIStyle horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb;
        public GUIStyle horizontalScrollbar, horizontalScrollbarThumb, horizontalScrollbarLeftButton, horizontalScrollbarRightButton;
        public GUIStyle verticalScrollbar, verticalScrollbarThumb, verticalScrollbarUpButton, verticalScrollbarDownButton;
        public GUIStyle scrollView;
        public GUIStyle[] customStyles = new GUIStyle[0];
        public GUISettings settings = new GUISettings();

        /// <summary>
        /// Each default style here has only a name, the same padding on every side and white normal
        /// text, with no background texture, font, margin or border. Unity's built-in styles carry
        /// those, so sizes and looks differ from the engine's default skin.
        /// </summary>
        static GUIStyle Style(string name, int pad)
        {
            return new GUIStyle { name = name, padding = new RectOffset(pad, pad, pad, pad), normal = new GUIStyleState { textColor = Color.white } };
        }

        internal static GUISkin CreateDefault()
        {
            var s = new GUISkin { name = "GameSkin" };
            s.box = Style("box", 4);
            s.button = Style("button", 4);
            s.button.alignment = TextAnchor.MiddleCenter;
            s.toggle = Style("toggle", 2);
            s.label = Style("label", 2);
            s.label.wordWrap = true;
            s.textField = Style("textfield", 3);
            s.textArea = Style("textarea", 3);
            s.textArea.wordWrap = true;
            s.window = Style("window", 8);
            s.horizontalSlider = Style("horizontalslider", 0);
            s.horizontalSlider.fixedHeight = 12f;
            s.horizontalSliderThumb = Style("horizontalsliderthumb", 0);
            s.horizontalSliderThumb.fixedWidth = 10f;
            s.horizontalSliderThumb.fixedHeight = 12f;
            s.verticalSlider = Style("verticalslider", 0);
            s.verticalSliderThumb = Style("verticalsliderthumb", 0);
            s.horizontalScrollbar = Style("horizontalscrollbar", 0);
            s.horizontalScrollbar.fixedHeight = 15f;
            s.horizontalScrollbarThumb = Style("horizontalscrollbarthumb", 0);
            s.horizontalScrollbarThumb.fixedHeight = 13f;
            s.horizontalScrollbarLeftButton = Style("horizontalscrollbarleftbutton", 0);
            s.horizontalScrollbarRightButton = Style("horizontalscrollbarrightbutton", 0);
            s.verticalScrollbar = Style("verticalscrollbar", 0);
            s.verticalScrollbar.fixedWidth = 15f;
            s.verticalScrollbarThumb = Style("verticalscrollbarthumb", 0);
            s.verticalScrollbarThumb.fixedWidth = 13f;
            s.verticalScrollbarUpButton = Style("verticalscrollbarupbutton", 0);
            s.verticalScrollbarDownButton = Style("verticalscrollbardownbutton", 0);
            s.scrollView = Style("scrollview", 0);
            return s;
        }

        IEnumerable<GUIStyle> All()
        {
            foreach (var st in new[] { box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb, horizontalScrollbar, horizontalScrollbarThumb, horizontalScrollbarLeftButton, horizontalScrollbarRightButton, verticalScrollbar, verticalScrollbarThumb, verticalScrollbarUpButton, verticalScrollbarDownButton, scrollView })
                yield return st;
            foreach (var st in customStyles)
                yield return st;
        }

        public GUIStyle FindStyle(string styleName)
        {
            foreach (var st in All())
                if (st != null && string.Equals(st.name, styleName, System.StringComparison.OrdinalIgnoreCase))
                    return st;
            return null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            var st = FindStyle(styleName);
            if (st == null)
            {
                Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
                return GUIStyle.none;
            }
            return st;
        }
    }
}
