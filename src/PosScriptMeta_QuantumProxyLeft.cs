using UnityEngine;


[NodePath("Meta")]
[FriendlyName("Quantum Proxy (L)", "Allows for transmitting links across long distances.")]
public class PosScriptMeta_QuantumProxyLeft : PosScriptLogic {

	/// <summary>
	/// In: Receives the transmission.
	/// </summary>
	/// <param name="ID">ID string identifying separate quantum proxies.</param>
	public void In(string ID) {
	}
}
