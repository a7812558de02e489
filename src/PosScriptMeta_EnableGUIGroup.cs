using UnityEngine;


[FriendlyName("Enable GUI Group")]
[NodePath("Meta/GUI")]
public class PosScriptMeta_EnableGUIGroup : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Enables a gui and all children guis.
	/// </summary>
	public void In(
		[FriendlyName("GUI Group")]
		GameObject gameObject) {

		// The root's own GUIElement is included in this list, so the group root is enabled too.
		GUIElement[] childGUIs = gameObject.GetComponentsInChildren<GUIElement>();
		foreach (GUIElement childGUI in childGUIs) {
			
			// Enable.
			childGUI.enabled = true;
		}
	}
}
