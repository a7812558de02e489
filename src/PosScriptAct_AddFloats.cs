/*
 * Script action node under Actions/Arithmetic that writes the float sum of A and B to output C;
 * Out always returns true.
 */
using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Floats: A + B = C", "Adds floats.")]
public class PosScriptAct_AddFloats : PosScriptLogic
{
	public bool Out { get { return true; } }
	
	[FriendlyName("Add")] 
	public void Add([FriendlyName("A", "The first input value.")] float A,
					[FriendlyName("B", "The second input value.")] float B,
					[FriendlyName("C", "The destination.")] out float Output) {
		Output = A + B;
	}
}
