// Plain stand-in of the Unity engine's Event: the GUI event that OnGUI handles, with the mouse in
// the GUI space of the current matrix and group.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12,
        mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6,
        repaint = 7, layout = 8, ignore = 11, used = 12
    }

    [System.Flags]
    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

    public sealed class Event
    {
        public static Event current { get; set; }

        public EventType type;
        public int button;
        public KeyCode keyCode;
        public char character;
        public EventModifiers modifiers;
        public Vector2 delta;
        public int clickCount;
        internal Vector2 screenMouse;

        public Event()
        {
        }

        public Event(Event other)
        {
            type = other.type;
            button = other.button;
            keyCode = other.keyCode;
            character = other.character;
            modifiers = other.modifiers;
            delta = other.delta;
            clickCount = other.clickCount;
            screenMouse = other.screenMouse;
        }

        /// <summary>The mouse in the GUI space of the current GUI.matrix, groups and scroll views.</summary>
        public Vector2 mousePosition
        {
            get { return current == this ? GUI.ScreenToLocal(screenMouse) : screenMouse; }
            set { screenMouse = current == this ? GUI.LocalToScreen(value) : value; }
        }

        public bool isMouse
        {
            get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; }
        }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
        public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
        public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
        public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }

        public EventType rawType { get; internal set; }

        public void Use()
        {
            type = EventType.Used;
        }

        /// <summary>
        /// The control ID is ignored, so the stored type always comes back; Unity filters the type
        /// by the control ID, so it can differ from type for mouse and key events.
        /// </summary>
        public EventType GetTypeForControl(int controlID)
        {
            return type;
        }

        public override string ToString()
        {
            return "Event:" + type;
        }
    }
}
