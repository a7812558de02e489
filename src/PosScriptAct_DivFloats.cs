/*
 * Divides A by B into C. When B is exactly zero, it logs and outputs float.MaxValue instead of
 * infinity or NaN, even for a negative A, e.g. -5 / 0.
 */
using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Floats: A over B = C", "Divides floats.")]
public class PosScriptAct_DivFloats : PosScriptLogic
{
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }
	
	[FriendlyName("Divide")] 
	public void Divide([FriendlyName("A", "The first input value.")] float A,
					   [FriendlyName("B", "The second input value.")] float B,
					   [FriendlyName("C", "The destination.")] out float Output) {
		
		if (B != 0) 
		{
			Output = A / B;
		}
		else
		{
			//This shouldn't happen, but hey, it did happen
			Output = float.MaxValue;
			Debug.Log("Divide by zero attempted! Using largest float instead.");
		}
	}
}
