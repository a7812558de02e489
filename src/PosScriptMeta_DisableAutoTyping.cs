using UnityEngine;


[NodePath("Meta/GUI")]
[FriendlyName("Disable Auto Typing")]
public class PosScriptMeta_DisableAutoTyping : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Disables auto typing on a text index script.
	/// </summary>
	public void In(
		[FriendlyName("GUI Text Area")]
		GameObject gameObject) {

		// Objects without a GUITextAreaSetter are left untouched and the flow still continues
		// through Out.
		GUITextAreaSetter guiTextSettings = gameObject.GetComponent<GUITextAreaSetter>();
		if (guiTextSettings != null) {
			guiTextSettings.animateText = false;
		}
	}
}
