/*
 * Same callback members as the single-selection list box delegate, for a multi-select list box.
 */
using UnityEngine;

public interface IPosMultiSelectListBoxDelegate<T>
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
