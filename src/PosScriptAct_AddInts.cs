/*
 * Integer add node writing A + B to C; in an unchecked context overflow wraps, e.g. int.MaxValue +
 * 1 gives int.MinValue.
 */
using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Integers: A + B = C", "Adds integers.")]
public class PosScriptAct_AddInts : PosScriptLogic
{
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }
	
	[FriendlyName("Add")] 
	public void Add([FriendlyName("A", "The first input value.")] int A,
					[FriendlyName("B", "The second input value.")] int B,
					[FriendlyName("C", "The destination.")] out int Output) {
		Output = A + B;
	}
}
