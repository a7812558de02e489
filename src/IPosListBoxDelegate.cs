/*
 * Callback contract a generic single-selection list box uses for item display, comparison,
 * renaming, context menus and scroll state.
 */
using UnityEngine;

public interface IPosListBoxDelegate<T>
{
        GUIContent Display(T o);
        bool Compare(T o1, T o2);
        void ContextMenu(T o);
        void Repaint();
        bool CanRename(T o);
        void Rename(T o, string newName);
        Vector2 GetScrollPos();
        void SetScrollPos(Vector2 scrollPos);
        float GetWindowHeight();
        string EditText(string editingText);
}
