using System;
using UnityEngine;


[FriendlyName("Load Position")]
[NodePath("Meta/GameObjects")]
public class PosScriptMeta_LoadPosition : PosScriptLogic {

	// Always returns yes.
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Loads a position onto a game object.
	/// </summary>
	public void In(
		[FriendlyName("Game Object")]
		GameObject gameObject,

		Vector3 Location) {

		gameObject.transform.position = Location;
	}
}
