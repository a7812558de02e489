using UnityEngine;


[NodePath("Meta")]
[FriendlyName("Disable Hotspot Button")]
public class PosScriptMeta_DisableHotspotButton : PosScriptLogic {

	/// <summary>
	/// Always called.
	/// </summary>
	public bool Out { get { return true; } }


	/// <summary>
	/// Disables the hotspot button.
	/// </summary>
	public void In() {
		// Global flag shared by every script; stays set until an Enable Hotspot Button block
		// clears it.
		PosGuiLayers.DisableHotspotButton = true;
	}
}
