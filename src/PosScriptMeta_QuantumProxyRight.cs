using System;
using UnityEngine;


[NodePath("Meta")]
[FriendlyName("Quantum Proxy (R)", "Allows for transmitting links across long distances.")]
public class PosScriptMeta_QuantumProxyRight : PosScriptLogic {

	/// <summary>
	/// Out: Always fired.
	/// </summary>
	public event EventHandler Out;


	/// <summary>
	/// In: Transmits some inputs.
	/// </summary>
	/// <param name="ID">ID string identifying separate quantum proxies.</param>
	public void In(string ID) {
		// Throws if nothing is subscribed to Out, since the event is invoked without a null check.
		Out(this, null);
	}
}
