// Stands for the output of the visual-script compiler (not in the repository): the diagram of a
// level, in its plainest working form, with no variables and no nodes. Every level the player
// builds (an empty scene holding a camera and PosScript) uses it: the player sets the scene's
// PosScript.VisualScriptUuid to "ba49dba00c473a1ce2128c3470339153" (the compiler's uuid form of
// the name "Level").
namespace Phoenix.Script.Generated
{
	public class Diagram_ba49dba00c473a1ce2128c3470339153 : Phoenix.Script.Context
	{
	}
}
