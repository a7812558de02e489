// Stands for the output of the visual-script compiler (not in the repository): the diagrams that
// run in every scene, in their plainest working form: no variables and no nodes, only the global
// subroutines that the phone calls for the shipped data, each returning at once.
namespace Phoenix.Script.Generated
{
	public class GlobalDiagrams : Phoenix.Script.Context
	{
		public GlobalDiagrams()
		{
			Subroutine("Phone_ContactsUnavailable");
			Subroutine("Phone_NoSearchOptions");
			Subroutine("Phone_Call_Amelia");
			Subroutine("Phone_Look_Amelia");
			Subroutine("Phone_Text_Amelia");
			Subroutine("Analysis_Stranger_Prompt1");
			Subroutine("Analysis_Stranger_Prompt2");
		}
	}
}
