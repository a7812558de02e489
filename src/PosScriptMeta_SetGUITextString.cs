using System;
using UnityEngine;


[FriendlyName("Set GUI Text String")]
[NodePath("Meta/GUI")]
public class PosScriptMeta_SetGUITextString : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Sets a GUI text string.
	/// </summary>
	public void In(
		[FriendlyName("String")]
		string textString,

		[FriendlyName("GUI Text")]
		GameObject gameObject) {

		// Objects without a GUIText are skipped; a null string is passed straight to the text
		// property.
		GUIText guiText = gameObject.GetComponent<GUIText>();
		if (guiText != null) {
			guiText.text = textString;
		}
	}
}
