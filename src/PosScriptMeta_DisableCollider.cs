using System;
using UnityEngine;


[NodePath("Meta/GameObjects")]
[FriendlyName("Disable Collider")]
public class PosScriptMeta_DisableCollider : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Disables a game object's collider.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject) {

		// Exit the gameobject when disabling its colliders.
		PosClickableObject mouseCode = gameObject.GetComponent<PosClickableObject>();
		if (mouseCode != null) {
			mouseCode.Exited();
		}

		// Throws if no Collider is attached, unlike the GUI blocks which check first.
		gameObject.GetComponent<Collider>().enabled = false;
	}
}
