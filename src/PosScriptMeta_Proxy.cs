using UnityEngine;

[NodePath("Meta")]
[FriendlyName("Proxy", "Simply passes inputs to the outputs.")]
public class PosScriptMeta_Proxy : PosScriptLogic {

	/// <summary>
	/// Out: By default, always yes.
	/// </summary>
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }


	/// <summary>
	/// In: Passes the input on to the output.
	/// </summary>
	public void In() {
	}
}
