// Stands for the output of the visual-script compiler (not in the repository): the diagrams that
// run in every scene, in their plainest working form, with no variables and no nodes.
namespace Phoenix.Script.Generated
{
	public class GlobalDiagrams : Phoenix.Script.Context
	{
	}
}
