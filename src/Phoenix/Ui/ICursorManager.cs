/*
 * Holds the current cursor and a set of cursors found by name, and takes hover enter and exit
 * notices from GUI and scene objects. The Cursor property can be set directly or by name through
 * SetCursor, SetWaitCursor and SetGUICursor, and callers can ask whether GUI is open.
 */
using System;

using UnityEngine;

namespace Phoenix.Ui
{
	/// <summary>
	/// Receives the cursor in place before a change and the one after it.
	/// </summary>
	public delegate void CursorChanged(ICursor previousCursor, ICursor newCursor);

	public interface ICursorManager
	{
		event CursorChanged OnCursorChanged;

		ICursor Cursor
		{
			get;
			set;
		}
		
		void AddCursor(ICursor cursor);
		ICursor FindCursor(string cursorName);
		void SetCursor(string cursorName);
		void SetWaitCursor(string cursorName);
		void SetGUICursor(string cursorName);
		bool NotifyHoverGUIEntered(GameObject gameObject);
		bool NotifyHoverGUIEntered(GameObject gameObject, bool isMenuBar);
		void NotifyHoverGUIExited(GameObject gameObject);
		void EnableHoverGUIFlag(GameObject gameObject);
		void EnableHoverGUIFlag(GameObject gameObject, string hoverText);
		bool NotifyHoverEntered(GameObject gameObject, Type listenerType, string cursorName, string hoverText);
		void NotifyHoverExited(GameObject gameObject, Type listenerType);
		bool IsGUIOpen();
		bool IsGUIBesidesMenuBarOpen();
		void Reset();
		void ResetCursors();
		bool HasWalkCursor();
		
		string GetActionType(string action);
	}
}
