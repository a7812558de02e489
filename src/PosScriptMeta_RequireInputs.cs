using UnityEngine;


[NodePath("Meta")]
[FriendlyName("Require Inputs", "Requires a specified number of inputs to progress.")]
public class PosScriptMeta_RequireInputs : PosScriptLogic {

	private int requiredInputs;
	private int totalInputs;

	/// <summary>
	/// Out: True when the required number of inputs is hit or exceeded.
	/// </summary>
	public bool Out { get { return totalInputs >= requiredInputs; } }

	/// <summary>
	/// Resets the counter.
	/// </summary>
	public void Reset() {
		totalInputs = 0;
		// After Reset, Out stays false until an input arrives, which also replaces this limit.
		requiredInputs = 100;
	}

	/// <summary>
	/// In: Inputs.
	/// </summary>
	public void In(
		[FriendlyName("Total Inputs Required", "The total number of required inputs.")]
		int RequiredInputs
		) {

		// The limit is overwritten on every input, so the latest value wins; e.g. inputs with 3,
		// 3, 2 make Out true on the third.
		requiredInputs = RequiredInputs;
		totalInputs++;
	}
}
