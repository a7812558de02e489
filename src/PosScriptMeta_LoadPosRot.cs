using System;
using UnityEngine;


[NodePath("Meta/GameObjects")]
[FriendlyName("Load Pos + Rot")]
public class PosScriptMeta_LoadPosRot : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Loads a position and rotation onto a game object.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		Vector3 Location,

		Quaternion Rotation) {

		// World-space values are set, so a saved world pose restores regardless of the parent.
		gameObject.transform.position = Location;
		gameObject.transform.rotation = Rotation;
	}
}
