/*
 * Writes the float product of A and B to output C; Out always returns true, and very large
 * products become infinity.
 */
using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Floats: A * B = C", "Multiplies floats.")]
public class PosScriptAct_MulFloats : PosScriptLogic
{
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }
	
	[FriendlyName("Multiply")] 
	public void Multiply([FriendlyName("A", "The first input value.")] float A,
					     [FriendlyName("B", "The second input value.")] float B,
					     [FriendlyName("C", "The destination.")] out float Output) {
		Output = A * B;
	}
}
