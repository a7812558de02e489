/*
 * Sets the shared static PosGuiLayers.HideOverlayGUI flag to true on each In call, and Out is
 * always true.
 */
using UnityEngine;


[FriendlyName("Hide Overlay GUI")]
[NodePath("Meta")]
public class PosScriptMeta_HideOverlayGUI : PosScriptLogic {

	public bool Out { get { return true; } }

	// In
	public void In() {
		PosGuiLayers.HideOverlayGUI = true;
	}
}
