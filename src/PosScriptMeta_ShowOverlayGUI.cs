/*
 * Clears the shared PosGuiLayers.HideOverlayGUI flag on each In call, reversing Hide Overlay GUI.
 */
using UnityEngine;


[FriendlyName("Show Overlay GUI")]
[NodePath("Meta")]
public class PosScriptMeta_ShowOverlayGUI : PosScriptLogic {

	public bool Out { get { return true; } }

	// In
	public void In() {
		PosGuiLayers.HideOverlayGUI = false;
	}
}
