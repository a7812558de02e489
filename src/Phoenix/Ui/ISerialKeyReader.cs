/*
 * Serial key reader that is shown with an action passed in.
 */
using Phoenix.Gameplay;

namespace Phoenix.Ui
{
	public interface ISerialKeyReader
	{
		void Show(IAction action);
	}
}
