using System;
using System.Linq;
using UnityEngine;


[NodePath("Meta/GameObjects")]
[FriendlyName("Save Position")]
public class PosScriptMeta_SavePosition : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Saves a position from a game object.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		out Vector3 Location) {

		// World-space position, so a later parent change does not shift the restored spot.
		Location = gameObject.transform.position;
	}
}
