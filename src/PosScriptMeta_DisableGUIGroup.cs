using UnityEngine;


[NodePath("Meta/GUI")]
[FriendlyName("Disable GUI Group")]
public class PosScriptMeta_DisableGUIGroup : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Disables a gui and all children guis.
	/// </summary>
	public void In(
		[FriendlyName("GUI Group")]
		GameObject gameObject) {

		// GetComponentsInChildren includes the root's own GUIElement, and only returns elements on
		// active objects.
		GUIElement[] childGUIs = gameObject.GetComponentsInChildren<GUIElement>();
		foreach (GUIElement childGUI in childGUIs) {

			// Exit the element.
			PosClickableObject mouseCode = childGUI.gameObject.GetComponent<PosClickableObject>();
			if (mouseCode != null) {
				mouseCode.Exited();
			}

			// Disable.
			childGUI.enabled = false;
		}
	}
}
