/*
 * Creates the sequence handler through the game setup on first access. The setter replaces the
 * cached handler.
 */
using Phoenix.Gameplay;

namespace Phoenix.Sequence
{
	public class SequenceHandler
	{
		protected static ISequenceHandler instance = null;

		public static ISequenceHandler Instance
		{
			get
			{
				if (instance == null)
					instance = Phoenix.Config.GameSetup.Instance.CreateSequenceHandler();

				return instance;
			}
			set
			{
				instance = value;
			}
		}
	}
}
