using System;
using UnityEngine;


[FriendlyName("Enable GameObject")]
[NodePath("Meta/GameObjects")]
public class PosScriptMeta_EnableGameObject : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Enables a game object and its children.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		[FriendlyName("Include Children")]
		bool includeChildren) {

		// Enable
		gameObject.active = true;

		// Enable children if requested.
		if (includeChildren) {
			enableChildren(gameObject.transform);
		}
	}


	/// <summary>
	/// Enables all children of a transform.
	/// </summary>
	private void enableChildren(Transform t) {
		// Each descendant is activated depth-first, not only direct children.
		foreach (Transform child in t) {
			child.gameObject.active = true;
			enableChildren(child);
		}
	}
}
