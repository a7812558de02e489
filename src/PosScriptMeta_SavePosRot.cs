using System;
using System.Linq;
using UnityEngine;


[FriendlyName("Save Pos + Rot")]
[NodePath("Meta/GameObjects")]
public class PosScriptMeta_SavePosRot : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Saves a position and rotation from a game object.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		out Vector3 Location,

		out Quaternion Rotation) {

		// World-space position and rotation, matching what the load blocks write back.
		Location = gameObject.transform.position;
		Rotation = gameObject.transform.rotation;
	}
}
