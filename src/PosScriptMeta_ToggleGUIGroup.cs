using UnityEngine;


[FriendlyName("Toggle GUI Group")]
[NodePath("Meta/GUI")]
public class PosScriptMeta_ToggleGUIGroup : PosScriptLogic {

	private bool isEnabled = false;


	/// <summary>
	/// Out: Gets the toggle as enabled.
	/// </summary>
	public bool Enabled { get { return isEnabled; } }


	/// <summary>
	/// Out: Gets the toggle as disabled.
	/// </summary>
	public bool Disabled { get { return !isEnabled; } }


	/// <summary>
	/// In: Toggles a gui.
	/// </summary>
	public void In(
		[FriendlyName("GUI Element")]
		GameObject gameObject) {

		// Only the root's state is flipped; children then copy it, so mixed children all end up
		// matching the root.
		GUIElement guiElem = gameObject.GetComponent<GUIElement>();
		if (guiElem != null) {

			// Toggle.
			guiElem.enabled = !guiElem.enabled;
			// Without a root GUIElement nothing changes and the outputs keep their previous value.
			isEnabled = guiElem.enabled;

			// Toggle children.
			GUIElement[] childGUIs = gameObject.GetComponentsInChildren<GUIElement>();
			// The list includes the root itself, which is set to the value it already has.
			foreach (GUIElement childGUI in childGUIs) {

				// Toggle.
				childGUI.enabled = isEnabled;
			}
		}
	}
}
