/*
 * Factory that creates the interface manager and sequence handler used by the game.
 */
using Phoenix.Ui;
using Phoenix.Sequence;

namespace Phoenix.Config
{
	public interface IGameSetup
	{
		IInterfaceManager CreateInterfaceManager();
		ISequenceHandler CreateSequenceHandler();
	}
}
