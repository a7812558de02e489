using System;
using System.Linq;
using UnityEngine;


[FriendlyName("Save Rotation")]
[NodePath("Meta/GameObjects")]
public class PosScriptMeta_SaveRotation : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Saves a rotation from a game object.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		out Quaternion Rotation) {

		// World-space rotation, matching Load Rotation.
		Rotation = gameObject.transform.rotation;
	}
}
