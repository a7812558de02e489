using System;
using UnityEngine;


[NodePath("Meta/GameObjects")]
[FriendlyName("Enable Renderer")]
public class PosScriptMeta_EnableRenderer : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Enables a game object's renderer and its children.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		[FriendlyName("Include Children")]
		bool includeChildren,

		[FriendlyName("Ignore Colliders")]
		bool ignoreColliders) {

		if (gameObject != null) {
			if (gameObject.GetComponent<Renderer>()) {
				// With Ignore Colliders set, only renderers on objects without a Collider are
				// enabled; otherwise every renderer is.
				if (!ignoreColliders || (!gameObject.GetComponent<Collider>() && ignoreColliders)) {
					gameObject.GetComponent<Renderer>().enabled = true;
				}
			}

			// Enable children if requested.
			if (includeChildren) {
				// The same collider rule is passed down to every descendant.
				enableChildren(gameObject.transform, ignoreColliders);
			}
		}
	}


	/// <summary>
	/// Enables the renderers of all children of a transform.
	/// </summary>
	private void enableChildren(Transform t, bool inIgnoreColliders) {
		foreach (Transform child in t) {
			if (child.GetComponent<Renderer>()) {
				// The second ignoreColliders test is always true at that point, so this reduces to
				// "no collider or not ignoring".
				if (!inIgnoreColliders || (!child.GetComponent<Collider>() && inIgnoreColliders)) {
					child.GetComponent<Renderer>().enabled = true;
				}
			}

			// Recursion continues even when this child's renderer was skipped.
			enableChildren(child, inIgnoreColliders);
		}
	}
}
