// Plain stand-in of the Unity engine's Input: the state of the mouse and keys for the current
// frame, fed by the host (Host.MoveMouse, Host.Press, ...), and the GUI events made from it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        internal struct Raw
        {
            public EventType type;
            public int button;
            public KeyCode key;
            public char character;
            public Vector2 position;
            public float scroll;
        }

        static readonly List<Raw> queued = new List<Raw>();
        static readonly List<Event> frameEvents = new List<Event>();
        static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>();
        static readonly HashSet<int> buttonsUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static Vector2 guiMouse;
        static Vector2 lastGuiMouse;
        static float scroll;
        static string typed = string.Empty;

        internal static void Queue(Raw raw)
        {
            queued.Add(raw);
        }

        internal static void Reset()
        {
            queued.Clear();
            frameEvents.Clear();
            buttonsHeld.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysHeld.Clear();
            keysDown.Clear();
            keysUp.Clear();
            guiMouse = lastGuiMouse = Vector2.zero;
            scroll = 0f;
            typed = string.Empty;
        }

        static EventModifiers Modifiers
        {
            get
            {
                var m = EventModifiers.None;
                if (keysHeld.Contains(KeyCode.LeftShift) || keysHeld.Contains(KeyCode.RightShift))
                    m |= EventModifiers.Shift;
                if (keysHeld.Contains(KeyCode.LeftControl) || keysHeld.Contains(KeyCode.RightControl))
                    m |= EventModifiers.Control;
                if (keysHeld.Contains(KeyCode.LeftAlt) || keysHeld.Contains(KeyCode.RightAlt))
                    m |= EventModifiers.Alt;
                if (keysHeld.Contains(KeyCode.LeftCommand) || keysHeld.Contains(KeyCode.RightCommand))
                    m |= EventModifiers.Command;
                return m;
            }
        }

        /// <summary>Takes the queued input into this frame's state and GUI events.</summary>
        internal static void BeginFrame()
        {
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
            keysUp.Clear();
            frameEvents.Clear();
            scroll = 0f;
            typed = string.Empty;
            lastGuiMouse = guiMouse;
            foreach (var raw in queued)
            {
                Event evt = null;
                switch (raw.type)
                {
                    case EventType.MouseMove:
                        var d = raw.position - guiMouse;
                        guiMouse = raw.position;
                        evt = new Event { type = buttonsHeld.Count > 0 ? EventType.MouseDrag : EventType.MouseMove, delta = d, button = buttonsHeld.Count > 0 ? Min(buttonsHeld) : 0 };
                        break;
                    case EventType.MouseDown:
                        buttonsHeld.Add(raw.button);
                        buttonsDown.Add(raw.button);
                        // clickCount is always 1 here, while Unity reports 2 for a double click.
                        evt = new Event { type = EventType.MouseDown, button = raw.button, clickCount = 1 };
                        break;
                    case EventType.MouseUp:
                        buttonsHeld.Remove(raw.button);
                        buttonsUp.Add(raw.button);
                        evt = new Event { type = EventType.MouseUp, button = raw.button, clickCount = 1 };
                        break;
                    case EventType.KeyDown:
                        if (raw.key != KeyCode.None)
                        {
                            keysHeld.Add(raw.key);
                            keysDown.Add(raw.key);
                        }
                        if (raw.character != '\0')
                            typed += raw.character;
                        evt = new Event { type = EventType.KeyDown, keyCode = raw.key, character = raw.character };
                        break;
                    case EventType.KeyUp:
                        keysHeld.Remove(raw.key);
                        keysUp.Add(raw.key);
                        evt = new Event { type = EventType.KeyUp, keyCode = raw.key };
                        break;
                    case EventType.ScrollWheel:
                        scroll += raw.scroll;
                        evt = new Event { type = EventType.ScrollWheel, delta = new Vector2(0f, -raw.scroll * 3f) };
                        break;
                }
                if (evt != null)
                {
                    evt.modifiers = Modifiers;
                    evt.screenMouse = guiMouse;
                    evt.rawType = evt.type;
                    frameEvents.Add(evt);
                }
            }
            queued.Clear();
        }

        static int Min(HashSet<int> set)
        {
            int m = int.MaxValue;
            foreach (var i in set)
                m = Math.Min(m, i);
            return m;
        }

        /// <summary>The OnGUI events of this frame: a Layout before each input event, then Layout and Repaint.</summary>
        internal static IEnumerable<Event> FrameEvents()
        {
            foreach (var evt in frameEvents)
            {
                yield return Make(EventType.Layout);
                yield return evt;
            }
            yield return Make(EventType.Layout);
            yield return Make(EventType.Repaint);
        }

        static Event Make(EventType type)
        {
            return new Event { type = type, rawType = type, screenMouse = guiMouse, modifiers = Modifiers };
        }

        /// <summary>The mouse with y up from the bottom of the screen.</summary>
        public static Vector3 mousePosition
        {
            get { return new Vector3(guiMouse.x, Screen.height - guiMouse.y, 0f); }
        }

        public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        /// <summary>
        /// A name that KeyFromName does not know becomes KeyCode.None, so these return false
        /// instead of throwing, as Unity does for an unknown key name.
        /// </summary>
        public static bool GetKey(string name) { return keysHeld.Contains(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return keysDown.Contains(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return keysUp.Contains(KeyFromName(name)); }

        public static bool anyKey { get { return keysHeld.Count > 0 || buttonsHeld.Count > 0; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Count > 0; } }
        public static string inputString { get { return typed; } }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return scroll;
                case "Mouse X": return guiMouse.x - lastGuiMouse.x;
                case "Mouse Y": return lastGuiMouse.y - guiMouse.y;
                // Any other axis name, such as "Horizontal" or "Vertical", gives 0 here, while
                // Unity reads the axes set up in the project and throws for a name that is not set
                // up.
                default: return 0f;
            }
        }

        /// <summary>
        /// No touches are ever reported here, while Unity reports the fingers on a touch screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index", "There are no touches on this device.");
        }

        /// <summary>Key names as the engine writes them: "a", "1", "space", "escape", "f1", "left ctrl", ...</summary>
        public static KeyCode KeyFromName(string name)
        {
            name = name.Trim().ToLowerInvariant();
            if (name.Length == 1)
            {
                char c = name[0];
                if (c >= 'a' && c <= 'z')
                    return (KeyCode)c;
                if (c >= '0' && c <= '9')
                    return KeyCode.Alpha0 + (c - '0');
                if (c == '`')
                    return KeyCode.BackQuote;
                if (c == ' ')
                    return KeyCode.Space;
                return (KeyCode)c;
            }
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "escape": case "esc": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": case "shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": case "ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": case "alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
            }
            KeyCode parsed;
            if (Enum.TryParse(name, true, out parsed))
                return parsed;
            return KeyCode.None;
        }
    }
}
