using Phoenix.Config;
using Phoenix.Sequence;
using Phoenix.Ui;

namespace Phoenix.ThisGame
{
	/// <summary>
	/// This game's factory, found by name by GameSetup: one interface manager and one sequence
	/// handler, the same ones on every call.
	/// </summary>
	public class Setup : IGameSetup
	{
		private static Phoenix.Ui.Moe.InterfaceManager interfaceManager;
		private static ISequenceHandler sequenceHandler;

		public IInterfaceManager CreateInterfaceManager()
		{
			if (interfaceManager == null)
			{
				interfaceManager = PosGuiLayers.CreateGUILayer<Phoenix.Ui.Moe.InterfaceManager>("Moe Interface Manager");
				interfaceManager.Init();
			}
			return interfaceManager;
		}

		public ISequenceHandler CreateSequenceHandler()
		{
			if (sequenceHandler == null)
			{
				sequenceHandler = new SequenceFactory();
			}
			return sequenceHandler;
		}
	}
}
