/*
 * Creates the interface manager through the game setup on first access and caches it in a static
 * field for later calls.
 */
using Phoenix.Utilities;
using Phoenix.Ui;

namespace Phoenix.LogicManager
{
   public class LogicManager
   {
		private static IInterfaceManager
			ui = null;

		/////////////////////////////////////////

		public static IInterfaceManager InterfaceManager
		{
			get
			{
				// Create UI Manager
				if (ui == null)
					ui = Phoenix.Config.GameSetup.Instance.CreateInterfaceManager();

				return ui;
			}
		}
	}
}
