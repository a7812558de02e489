using Phoenix.Config;
using Phoenix.LogicManager;
using UnityEngine;

/// <summary>
/// The title scene's component: builds the game's interface, makes this scene the splash level,
/// hides the overlay GUI and shows the title menu that starts startLevelName (fading in when the
/// screen is black); Escape brings the menu back.
/// </summary>
[AddComponentMenu("Moe/Title Screen")]
public class PosMoeTitleScreen : MonoBehaviour
{
	public string startLevelName;

	void Start()
	{
		GameSetup.Create();
		// As the title scene's diagram does (Hide Overlay GUI); loading a level shows it again.
		PosGuiLayers.HideOverlayGUI = true;
		LogicManager.InterfaceManager.MainMenu.SetSplashLevel(Application.loadedLevelName);
		LogicManager.InterfaceManager.MainMenu.Show(true, startLevelName);
		// Returning to the title comes through a fade to black; the menu fades back in.
		if (LogicManager.InterfaceManager.ScreenFader.IsFadedOut())
		{
			LogicManager.InterfaceManager.ScreenFader.FadeIn();
		}
	}

	void Update()
	{
		if (PosGuiLayers.CheckMainMenuTriggerOnUpdate(true))
		{
			LogicManager.InterfaceManager.MainMenu.Show(true, startLevelName);
		}
	}
}
