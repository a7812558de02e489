/*
 * Integer division truncating toward zero, e.g. 7 / 2 gives 3 and -7 / 2 gives -3. A zero B is
 * logged and yields int.MaxValue instead of throwing DivideByZeroException.
 */
using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Integers: A over B = C", "Divides integers.")]
public class PosScriptAct_DivInts : PosScriptLogic
{
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }
	
	[FriendlyName("Divide")] 
	public void Divide([FriendlyName("A", "The first input value.")] int A,
					   [FriendlyName("B", "The second input value.")] int B,
					   [FriendlyName("C", "The destination.")] out int Output) {
		
		if (B != 0) 
		{
			Output = A / B;
		}
		else 
		{
			//This shouldn't happen, but hey, it did happen
			Output = int.MaxValue;
			Debug.Log("Divide by zero attempted! Using largest integer instead.");
		}
	}
}
