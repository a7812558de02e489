using UnityEngine;


[NodePath("Meta/GUI")]
[FriendlyName("Enable GUI Element")]
public class PosScriptMeta_EnableGUIElement : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Enables a gui.
	/// </summary>
	public void In(
		[FriendlyName("GUI Element")]
		GameObject gameObject) {

		// Missing GUIElement is a silent no-op; Out still fires.
		GUIElement guiElem = gameObject.GetComponent<GUIElement>();
		if (guiElem != null) {

			// Enable.
			guiElem.enabled = true;
		}
	}
}
