using System;
using UnityEngine;


[FriendlyName("Disable Renderer")]
[NodePath("Meta/GameObjects")]
public class PosScriptMeta_DisableRenderer : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Disables a game object's render and all its children.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		[FriendlyName("Include Children")]
		bool includeChildren) {

		// A null object is ignored here, unlike the collider and game object blocks.
		if (gameObject != null) {
			// Objects without a Renderer are skipped but their children are still processed.
			if (gameObject.GetComponent<Renderer>()) {
				gameObject.GetComponent<Renderer>().enabled = false;
			}

			// Disable children if requested.
			if (includeChildren) {
				disableChildren(gameObject.transform);
			}
		}
	}


	/// <summary>
	/// Disables the renderers of all children of a transform.
	/// </summary>
	private void disableChildren(Transform t) {
		// Recursion walks every descendant; a child without a Renderer still has its own children
		// visited.
		foreach (Transform child in t) {
			if (child.GetComponent<Renderer>()) {
				child.GetComponent<Renderer>().enabled = false;
			}

			disableChildren(child);
		}
	}
}
