using System;
using UnityEngine;


[FriendlyName("Compare GUI Text String")]
[NodePath("Meta/GUI")]
public class PosScriptMeta_CompareGUITextString : PosScriptLogic {

	private bool m_CompareValue;


	/// <summary>
	/// Out: True on true.
	/// </summary>
	public bool True { get { return m_CompareValue; } }

	/// <summary>
	/// Out: False on true.
	/// </summary>
	public bool False { get { return !m_CompareValue; } }


	/// <summary>
	/// In: Compares a GUI text string.
	/// </summary>
	public void In(
		[FriendlyName("GUI Text")]
		GameObject gameObject,

		[FriendlyName("String")]
		string textString) {

		// The comparison falls back to the object's name when no GUIText is attached, so a plain
		// object can still be matched by its name.
		string currentText = null;
		string compareText = textString;

		GUIText guiText = gameObject.GetComponent<GUIText>();
		if (guiText != null) {
			currentText = guiText.text;
		}
		else {
			currentText = gameObject.name;
		}

		// Null on either side becomes empty, so null and "" compare equal and Equals never runs on
		// null.
		if (currentText == null) { currentText = string.Empty; }
		if (compareText == null) { compareText = string.Empty; }

		// Ordinal, case-sensitive match: "Start" and "start" give False.
		m_CompareValue = currentText.Equals(compareText);
	}
}
