using UnityEngine;

[NodePath("Actions/Arithmetic")]
[FriendlyName("Integers: rem(A over B) = C", "Mods integers.")]
public class PosScriptAct_ModInts : PosScriptLogic
{
	[AlwaysReturnTrue]
	public bool Out { get { return true; } }
	
	public void Mod([FriendlyName("A", "The first input value.")] int A,
					[FriendlyName("B", "The second input value.")] int B,
					[FriendlyName("C", "The destination.")] out int Output) {
		
		// When B == 0 the result is 0. The sign follows A, e.g. -7 % 3 gives -1.
		Output = (B == 0) ? 0 : A % B;
	}
}
