/*
 * Main menu shown as a start or in-game menu, with loading, level settings and restart.
 */
namespace Phoenix.Ui
{
	public interface IMainMenu
	{
		void Show(bool isStartMenu);
		void Show(bool isStartMenu, string startLevelName);
		void Dismiss();
		void Load(string saveName);
		void SetStartLevel(string startLevelName);
		void SetSplashLevel(string splashLevelName);
		void RestartGame();
	}
}
