using UnityEngine;


[NodePath("Meta")]
[FriendlyName("Show Tutorials?")]
public class PosScriptMeta_TutorialCheck : PosScriptLogic {

	/// <summary>
	/// True if tutorials are enabled.
	/// </summary>
	public bool True {
		get {
			// Read on each access, so a preference change is picked up without re-running In.
			return PosPrefsManager.GetGameplayTutorials();
		}
	}

	/// <summary>
	/// True if tutorials are disabled.
	/// </summary>
	public bool False {
		get {
			return !PosPrefsManager.GetGameplayTutorials();
		}
	}

	/// <summary>
	/// The gate call.
	/// </summary>
	public void In() {
	}
}
