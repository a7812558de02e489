/*
 * Central access point for the menus, cursor manager, captions, inventory, topic window, screen
 * fader and custom save data, plus reset, time scale, logging and hint notices.
 */
using Phoenix.Utilities;
using UnityEngine;

namespace Phoenix.Ui
{
	public interface IInterfaceManager
	{
		IMainMenu MainMenu { get; }
		IMenuBar MenuBar { get; }
		ICursorManager CursorManager { get; }
		ICaption Caption { get; }
		IInventoryWindow InventoryWindow { get; }
		ITopicWindow TopicWindow { get; }
		IScreenFader ScreenFader { get; }
		ICustomSaveElements CustomSaveElements { get; }

		/// <summary>
		/// Subroutines are held by name; CallSubroutine takes a return action alongside the name.
		/// </summary>
		void AddSubroutine(string subroutineName, Phoenix.Gameplay.IAction subroutine);
		void ReturnFromSubroutine(string subroutineName);
		void CallSubroutine(string subroutineName, Phoenix.Gameplay.IAction returnAction);
		void ClearSubroutines();

		void Reset();

		Vector3 GetCameraGateMultiplier();

		string GetLog();

		bool AutoSelectNewInventory();

		void NotifyOnNewHint(HintPage hintPage);

		void SetTimeScale(float timeScale);
	}
}
