using System;
using UnityEngine;


[FriendlyName("Get GUI Text String")]
[NodePath("Meta/GUI")]
public class PosScriptMeta_GetGUITextString : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Gets a GUI text string.
	/// </summary>
	public void In(
		[FriendlyName("GUI Element")]
		GameObject gameObject,

		[FriendlyName("String")]
		out string textString) {

		// Without a GUIText the object's name is returned instead, matching the compare block.
		GUIText guiText = gameObject.GetComponent<GUIText>();
		if (guiText != null) {
			textString = guiText.text;
		}
		else {
			// Every path assigns the out parameter, as C# requires.
			textString = gameObject.name;
		}
	}
}
