using System;
using UnityEngine;


[NodePath("Meta/GameObjects")]
[FriendlyName("Enable Collider")]
public class PosScriptMeta_EnableCollider : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Enables a game object's collider.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject) {

		// Throws if no Collider is attached; there is no existence check.
		gameObject.GetComponent<Collider>().enabled = true;
	}
}
