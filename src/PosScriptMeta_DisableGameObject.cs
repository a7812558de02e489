using System;
using UnityEngine;


[FriendlyName("Disable GameObject")]
[NodePath("Meta/GameObjects")]
public class PosScriptMeta_DisableGameObject : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Disables a game object and its children.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		[FriendlyName("Include Children")]
		bool includeChildren) {

		// Exit the gameobject when disabling it.
		PosClickableObject mouseCode = gameObject.GetComponent<PosClickableObject>();
		if (mouseCode != null) {
			mouseCode.Exited();
		}

		// Disable
		gameObject.active = false;

		// Disable children if requested.
		if (includeChildren) {
			// Deactivating the parent already hides the children; this also clears each child's
			// own active flag.
			disableChildren(gameObject.transform);
		}
	}


	/// <summary>
	/// Disables a game object and all it's children.
	/// </summary>
	private void disableChildren(Transform t) {
		// Recursion is depth-first and reaches every descendant, including inactive ones.
		foreach(Transform child in t) {
			child.gameObject.active = false;
			disableChildren(child);
		}
	}
}
