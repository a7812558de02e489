using System;
using UnityEngine;


[NodePath("Meta/GameObjects")]
[FriendlyName("Load Rotation")]
public class PosScriptMeta_LoadRotation : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Loads a rotation onto a game object.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		Quaternion Rotation) {

		gameObject.transform.rotation = Rotation;
	}
}
