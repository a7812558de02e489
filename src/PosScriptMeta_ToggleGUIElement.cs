using UnityEngine;


[FriendlyName("Toggle GUI Element")]
[NodePath("Meta/GUI")]
public class PosScriptMeta_ToggleGUIElement : PosScriptLogic {

	/// <summary>
	/// Starts false, so Disabled reports true until the first toggle on a real element.
	/// </summary>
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

		GUIElement guiElem = gameObject.GetComponent<GUIElement>();
		if (guiElem != null) {
			// The outputs report the state after the flip, not before.
			guiElem.enabled = !guiElem.enabled;
			isEnabled = guiElem.enabled;
		}
	}
}
