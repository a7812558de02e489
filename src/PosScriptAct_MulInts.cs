/*
 * Writes the integer product of A and B to C; in an unchecked context overflow wraps, e.g. 65536 *
 * 65536 gives 0.
 */
using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Integers: A * B = C", "Multiplies integers.")]
public class PosScriptAct_MulInts : PosScriptLogic
{
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }
	
	[FriendlyName("Multiply")] 
	public void Multiply([FriendlyName("A", "The first input value.")] int A,
					     [FriendlyName("B", "The second input value.")] int B,
					     [FriendlyName("C", "The destination.")] out int Output) {
		Output = A * B;
	}
}
