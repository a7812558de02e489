// Plain stand-in of the Unity engine's GUIUtility: control ids, the hot and keyboard controls,
// state objects and rotation of the GUI matrix.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FocusType { Native = 0, Keyboard = 1, Passive = 2 }

    /// <summary>The editing state of a text field or area: its text, caret index and the caret's
    /// position in the control's content space (fixed text metric).</summary>
    public class TextEditor
    {
        public string content = string.Empty;
        public int pos;
        public Vector2 graphicalCursorPos;
    }

    public static class GUIUtility
    {
        static int owner;
        static int counter;
        static readonly Dictionary<string, object> states = new Dictionary<string, object>();

        public static int hotControl;
        public static int keyboardControl;

        internal static void BeginCall(int ownerId)
        {
            owner = ownerId;
            counter = 0;
        }

        /// <summary>Ids follow the order of the controls in one OnGUI call, so they match between its events.</summary>
        public static int GetControlID(FocusType focus)
        {
            counter++;
            return owner * 4096 + counter;
        }

        public static object GetStateObject(Type t, int controlID)
        {
            var key = t.FullName + ":" + controlID;
            object state;
            if (!states.TryGetValue(key, out state))
            {
                state = Activator.CreateInstance(t);
                states[key] = state;
            }
            return state;
        }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            var pivot = GUI.LocalToScreen(pivotPoint);
            var p = new Vector3(pivot.x, pivot.y, 0f);
            var m = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one);
            GUI.matrix = m * GUI.matrix;
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            var pivot = GUI.LocalToScreen(pivotPoint);
            var p = new Vector3(pivot.x, pivot.y, 0f);
            var m = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one);
            GUI.matrix = m * GUI.matrix;
        }

        public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
        {
            return GUI.LocalToScreen(guiPoint);
        }

        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
        {
            return GUI.ScreenToLocal(screenPoint);
        }
    }
}
