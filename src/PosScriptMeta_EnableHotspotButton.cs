using UnityEngine;


[FriendlyName("Enable Hotspot Button")]
[NodePath("Meta")]
public class PosScriptMeta_EnableHotspotButton : PosScriptLogic {

	/// <summary>
	/// Always called.
	/// </summary>
	public bool Out { get { return true; } }


	/// <summary>
	/// Enables the hotspot button.
	/// </summary>
	public void In() {
		// Clears the global flag set by Disable Hotspot Button.
		PosGuiLayers.DisableHotspotButton = false;
	}
}
