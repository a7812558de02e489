/*
 * Drives the title menu through the test host and checks that the interface manager it builds is
 * the Moe variant, with each expected component type, and is the same instance the game setup
 * hands back. It then starts a new game and checks that the start level and its HUD appear.
 * Assertions about what is drawn read the host's screenshot entries.
 */
using Phoenix.LogicManager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheTitleSceneBuildsTheInterfaceAndNewGameLoadsTheStartLevel()
        {
            OpenTitleMenu();

            var ui = LogicManager.InterfaceManager as Phoenix.Ui.Moe.InterfaceManager;
            Assert.NotNull(ui);
            Assert.IsType<PosMoeMainMenu>(ui.MainMenu);
            Assert.IsType<PosMoeMenuBar>(ui.MenuBar);
            Assert.IsType<PosMoeCursorManager>(ui.CursorManager);
            Assert.IsType<PosMoeCaption>(ui.Caption);
            Assert.IsType<PosMoeInventoryWindow>(ui.InventoryWindow);
            Assert.IsType<PosUiTopicWindow>(ui.TopicWindow);
            Assert.IsType<PosUiScreenFader>(ui.ScreenFader);
            Assert.IsType<PosMoeSaveElements>(ui.CustomSaveElements);
            Assert.IsType<PosMoeActionWheel>(ui.ActionWheel);
            Assert.IsType<PosMoeCellphone>(ui.Cellphone);
            Assert.Same(ui, Phoenix.Config.GameSetup.Instance.CreateInterfaceManager());
            // The title screen must not draw any main HUD texture yet; null textures are skipped
            // before the prefix test.
            Assert.DoesNotContain(Host.Screenshot, c => c.Texture != null && c.Texture.StartsWith("MainHUD_"));

            ClickNewGame();
            // Thirty frames are run after the click before the level and HUD are checked.
            Host.RunFrames(30);

            Assert.Equal("Start", Application.loadedLevelName);
            Assert.Equal("Start", PosScript.GetGlobalString("CurrentScene", null));
            Assert.DoesNotContain(Host.Screenshot, c => c.Depth == -4);
            Assert.Contains(Host.Screenshot, c => c.Texture == "MainHUD_BG_Top");
        }
    }
}
