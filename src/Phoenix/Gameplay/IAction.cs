/*
 * A named action that can be triggered and that exposes a script name.
 */
namespace Phoenix.Gameplay
{
	public interface IAction
	{
		string Name
		{
			get;
		}
		
		string ScriptName
		{
			get;
		}

		void Trigger();
	}
}
