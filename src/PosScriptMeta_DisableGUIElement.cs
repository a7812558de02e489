using UnityEngine;


[NodePath("Meta/GUI")]
[FriendlyName("Disable GUI Element")]
public class PosScriptMeta_DisableGUIElement : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Disables a gui.
	/// </summary>
	public void In(
		[FriendlyName("GUI Element")]
		GameObject gameObject) {

		// Objects without a GUIElement are ignored entirely, including their clickable exit.
		GUIElement guiElem = gameObject.GetComponent<GUIElement>();
		if (guiElem != null) {

			// Exit the element.
			PosClickableObject mouseCode = gameObject.GetComponent<PosClickableObject>();
			if (mouseCode != null) {
				mouseCode.Exited();
			}

			// Disable.
			guiElem.enabled = false;
		}
	}
}
