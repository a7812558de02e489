/*
 * Plays through the title menu, the pause menu, the save and load screens, settings, the HUD and
 * game over on a simulated host. Tests assert on draw calls, prefs, loaded levels and files on
 * disk. Helpers find a draw call by its text or texture in the last frame and click a fixed point
 * of its rect, drag sliders, or start a new game and wait for the menu bar to settle. Tests that
 * change shared state (screen size, fitter target, the debug flag) restore it in finally blocks,
 * so later tests start on the 1280x720 screen. Waits are counted in frames.
 */
using System;
using System.IO;
using System.Linq;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui.Moe;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menus and the HUD: title and pause menus, save and load screens, settings, menu bar,
    /// caption, cursor, screen fader, UI fitter and game over.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// An IAction that only counts its triggers, so the game over test can tell whether Retry
        /// ran.
        /// </summary>
        class Retry : IAction
        {
            public int Count;
            public string Name { get { return "Retry"; } }
            public string ScriptName { get { return "Test"; } }
            public void Trigger() { Count++; }
        }

        /// <summary>The nth draw call of the last frame with that text or texture name.</summary>
        static DrawCall Find(string name, int index = 0)
        {
            // Text and texture are matched alike, so labels and images share one lookup, and index
            // picks among equal names in draw order.
            var calls = Host.Screenshot.Where(c => c.Text == name || c.Texture == name).ToList();
            // The failure message lists every label on screen, which shows what was drawn instead.
            if (calls.Count <= index)
                throw new Xunit.Sdk.XunitException("No \"" + name + "\" #" + index + " on the screen: " + string.Join(", ", Labels()));
            return calls[index];
        }

        static bool Shows(string name)
        {
            return Host.Screenshot.Any(c => c.Text == name || c.Texture == name);
        }

        /// <summary>Clicks the point a menu centres its label (or button under it) on: 30% down its drawn rect.</summary>
        static void Press(string text, int index = 0)
        {
            var rect = Find(text, index).Rect;
            // For example, a rect at y 100 that is 40 high is clicked at y 112.
            Host.Click(rect.center.x, rect.y + rect.height * 0.3f);
        }

        /// <summary>Clicks the middle of the nth texture whose name starts with the prefix (ButtonOff/ButtonOn).</summary>
        static void ClickTextureStartingWith(string prefix, int index = 0)
        {
            // ElementAt throws when fewer than index + 1 textures match.
            var rect = Host.Screenshot.Where(c => c.Texture != null && c.Texture.StartsWith(prefix)).ElementAt(index).Rect;
            Host.Click(rect.center.x, rect.center.y);
        }

        /// <summary>Drags a slider from its right end to the given fraction of its width.</summary>
        static void Drag(DrawCall slider, float fraction)
        {
            // The press starts one pixel inside the slider's right end and the release comes at
            // the target fraction. A frame after each step lets the GUI handle the press, the move
            // and the release as separate events.
            Host.MoveMouse(slider.Rect.xMax - 1, slider.Rect.center.y);
            Host.MouseDown(0);
            Host.RunFrame();
            Host.MoveMouse(slider.Rect.x + slider.Rect.width * fraction, slider.Rect.center.y);
            Host.RunFrame();
            Host.MouseUp(0);
            Host.RunFrame();
        }

        /// <summary>In the start level once the menu bar has shown the new game's phone alert and closed again.</summary>
        static PosMoeMenuBar SettledBar()
        {
            StartNewGameFromTitle();
            // 300 frames cover the new game's phone alert opening the bar and closing it again.
            Host.RunFrames(10 * 30);
            // The alert flag is cleared, so a later check of it reflects only what the test itself
            // does.
            SaveElements.cellphoneAlert = false;
            return (PosMoeMenuBar)LogicManager.InterfaceManager.MenuBar;
        }

        [Fact]
        public void CutscenesListTheUnlockedOnesAndPlayLoadsTheVideoLevelWithTheChosenFlag()
        {
            // With two cutscenes unlocked, both chapter 1 entries are listed and chapter 2 is not.
            PlayerPrefs.SetInt(InterfaceManager.cutscenesKey, 2);
            OpenTitleMenu();
            Press("Cutscenes");
            Assert.True(Shows("Chapter 1: Opening") && Shows("Chapter 1: Ending"));
            Assert.False(Shows("Chapter 2: Opening"));

            // The second outline is the chapter 1 ending. Play therefore sets its flag and the
            // return-to-menu flag, but not the intro's.
            ClickTextureStartingWith("ScreenshotOutline", 1);
            Press("Play");
            Host.RunFrames(100);

            Assert.Equal("VideoScene", Application.loadedLevelName);
            Assert.True(PosScript.GetGlobalBool("VideoScene_PlayCh1Ending"));
            Assert.False(PosScript.GetGlobalBool("VideoScene_PlayCh1Intro"));
            Assert.True(PosScript.GetGlobalBool("VideoScene_ReturnToMenu"));
            // Back at the title, the menu opens on the list again.
            OpenTitleMenu();
            Assert.True(Shows("Chapter 1: Ending"));
        }

        [Fact]
        public void TheEComicTurnsItsPagesAndCreditsLoadTheirLevel()
        {
            OpenTitleMenu();
            Press("E-Comic");
            Assert.True(Shows("ecomic01"));
            // The first page offers no Previous Page button.
            Assert.False(Shows("Previous Page"));
            Press("Next Page");
            Assert.True(Shows("ecomic02"));
            Press("Previous Page");
            Press("Return to Menu");
            Press("Credits");
            Host.RunFrames(100);
            Assert.Equal("EndCredits", Application.loadedLevelName);
            // The current scene global follows the loaded level.
            Assert.Equal("EndCredits", PosScript.GetGlobalString("CurrentScene", null));
        }

        [Fact]
        public void QuitAsksFirst()
        {
            OpenTitleMenu();
            Press("Quit");
            Assert.True(Shows("Quit the game?"));
            Press("No");
            Assert.False(Shows("Quit the game?"));
            // Answering No only closes the prompt.
            Assert.False(Application.hasQuit);
            Press("Quit");
            Press("Yes");
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void EscapeOpensThePauseWindowWithSubtitlesSwitchAndHowToPlay()
        {
            StartNewGameFromTitle();
            Host.PressKey(KeyCode.Escape);
            // 45 frames give the pause window time to open.
            Host.RunFrames(45);
            Assert.True(Shows("Paused") && Shows("Subtitles On"));

            // The switch writes subtitles off to the prefs and relabels itself.
            ClickTextureStartingWith("Mini_SwitchFrame");
            Assert.False(PosPrefsManager.GetGameplaySubtitles());
            Assert.True(Shows("Subtitles Off"));

            Press("How to Play");
            Host.RunFrames(15);
            Assert.True(Shows("Exploring") && Shows("Click the ground to walk there."));
            // The first Button-prefixed texture leaves the how-to-play page before Return to Game
            // is pressed.
            ClickTextureStartingWith("Button");
            Press("Return to Game");
            Assert.False(Shows("Return to Game"));
        }

        [Fact]
        public void ThePauseMenuOpensSaveAndLoadByKeyAndAsksBeforeNewGamePlusAndReturnToTitle()
        {
            StartNewGameFromTitle();
            // F5 opens the save screen straight from play, and F7 later opens the load screen.
            Host.PressKey(KeyCode.F5);
            Assert.True(Shows("New Slot") && Shows("Save"));
            Press("Cancel");
            Press("New Game+");
            Assert.True(Shows("Start a new game? Unsaved progress will be lost."));
            Press("No");
            Press("Return to Game");
            Assert.False(Shows("New Game+"));

            Host.PressKey(KeyCode.F7);
            Assert.True(Shows("Choose a saved game to load."));
            Press("Cancel");
            Press("Return to Title");
            Assert.True(Shows("Return to the title screen? Unsaved progress will be lost."));
            Press("Yes");
            // 130 frames cover the fade and the level load, and the title arrives faded in.
            Host.RunFrames(130);
            Assert.Equal(Program.TitleScene, Application.loadedLevelName);
            Assert.True(Shows("E-Comic"));
            Assert.True(LogicManager.InterfaceManager.ScreenFader.IsFadedIn());
        }

        [Fact]
        public void ATypedNameWritesTheSaveAndTheLoadScreenListsAndLoadsIt()
        {
            StartNewGameFromTitle();
            // The chapter and score set here are what the load screen lists later.
            SaveElements.chapter = 2;
            SaveElements.score = 40;
            Host.PressKey(KeyCode.F5);
            Press("Save");
            var field = Host.Screenshot.First(c => c.Kind == "TextField");
            Assert.Equal("Start", field.Text);
            // The field is focused first, and five backspaces erase the five-letter default
            // "Start".
            Host.Click(field.Rect.center.x, field.Rect.center.y);
            for (int i = 0; i < 5; i++)
                Host.PressKey(KeyCode.Backspace);
            Host.Type("Harbour/Gate:*?\"<night>|" + new string('x', 40));
            Host.RunFrame();
            // The characters / : * ? " < > | are dropped, which leaves "HarbourGatenight" (16
            // characters). The 40 x's are cut to 19, so the field holds 35 characters.
            string name = "HarbourGatenight" + new string('x', 19);
            Assert.Equal(name, Host.Screenshot.First(c => c.Kind == "TextField").Text);
            // Index 1 presses the second draw call labelled Save Game.
            Press("Save Game", 1);
            Host.RunFrames(15);

            // The save is named with slot prefix 001 and writes a .sav file and a .png file.
            Assert.True(File.Exists(Path.Combine(DataPath, "001_" + name + ".sav")));
            Assert.True(File.Exists(Path.Combine(DataPath, "001_" + name + ".png")));
            // The overlay GUI is visible again after saving.
            Assert.False(PosGuiLayers.HideOverlayGUI);

            // The score is changed after saving, so the load can be seen restoring 40.
            SaveElements.score = 99;
            Host.PressKey(KeyCode.F7);
            Assert.True(Shows("#001 - " + name));
            Assert.True(Shows("Chapter: 2  Score: 40  Play Time: 0 Hours, 0 Minutes"));
            ClickTextureStartingWith("ScreenshotOutline");
            Press("Load");
            Host.RunFrames(60);
            Assert.Equal(40, SaveElements.score);
            Assert.False(Shows("Load"));
        }

        [Fact]
        public void TheSaveScreenOverwritesAndDeletesAfterItsPrompts()
        {
            StartNewGameFromTitle();
            // Save returns the name it wrote under.
            Assert.Equal("001_Old", SaveGame.Save("001_Old"));
            Host.PressKey(KeyCode.F5);
            // Index 1 skips the first outline and picks the existing save.
            ClickTextureStartingWith("ScreenshotOutline", 1);
            Press("Save");
            Assert.True(Shows("Overwrite this saved game?"));
            Press("Yes");
            Assert.Equal("Old", Host.Screenshot.First(c => c.Kind == "TextField").Text);
            // Confirming the overwrite deletes the old file at once and fills the field with the
            // name minus its slot prefix. The file exists again only after Save Game is pressed.
            Assert.False(File.Exists(Path.Combine(DataPath, "001_Old.sav")));
            Press("Save Game", 1);
            Host.RunFrames(15);
            Assert.True(File.Exists(Path.Combine(DataPath, "001_Old.sav")));

            Host.PressKey(KeyCode.F7);
            ClickTextureStartingWith("ScreenshotOutline");
            Press("Delete");
            Assert.True(Shows("Delete this saved game?"));
            Press("No");
            // No keeps the file, so the second attempt below is the one that deletes it.
            Assert.True(File.Exists(Path.Combine(DataPath, "001_Old.sav")));
            ClickTextureStartingWith("ScreenshotOutline");
            Press("Delete");
            Press("Yes");
            Host.RunFrame();
            Assert.False(File.Exists(Path.Combine(DataPath, "001_Old.sav")));
            // The list drops the deleted entry.
            Assert.False(Shows("#001 - Old"));
        }

        [Fact]
        public void SettingsAreStoredAndApplied()
        {
            OpenTitleMenu();
            Press("Settings");
            // The first and third Off switches turn hints and tutorials off, and subtitles stay
            // on.
            Press("Off", 0);
            Press("Off", 2);
            Assert.False(PosPrefsManager.GetGameplayHints());
            Assert.False(PosPrefsManager.GetGameplayTutorials());
            Assert.True(PosPrefsManager.GetGameplaySubtitles());
            Drag(Host.Screenshot.First(c => c.Kind == "Slider"), 0f);
            // Dragging to the left end gives 0.25, checked to two decimals.
            Assert.Equal(0.25f, PosPrefsManager.GetFontSize(), 2);

            Press("Audio");
            // The second slider sets the music volume, which is stored in the prefs and read back
            // at one decimal.
            Drag(Host.Screenshot.Where(c => c.Kind == "Slider").ElementAt(1), 0.5f);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("Audio_Music"), 1);
            Assert.Equal(0.5f, PosPrefsManager.GetFullMusicVolume(), 1);

            Press("Display");
            Press("2");
            Assert.Equal(2, PlayerPrefs.GetInt("Display_AA"));
            // The antialiasing choice is both stored and applied to QualitySettings.
            Assert.Equal(2, QualitySettings.antiAliasing);

            Press("Gameplay");
            Press("Français");
            Assert.Equal("fre", PlayerPrefs.GetString("Gameplay_Language"));
            ClickTextureStartingWith("ExitButton");
            // The French code is stored, and the title menu relabels at once.
            Assert.True(Shows("Nouvelle partie"));
        }

        [Fact]
        public void TheMenuBarSlidesOpenForPointsAndAlertsAndShowsChapterAndScore()
        {
            var bar = SettledBar();
            bar.SetChapter(3);
            Host.RunFrame();
            // The collapsed x is recorded for the later comparisons, and the collapsed bar is half
            // transparent.
            float collapsed = Find("MainHUD_BG_Top").Rect.x;
            Assert.True(Shows("Chapter 3") && Shows("Score: 0"));
            Assert.Equal(0.5f, Find("MainHUD_BG_Top").Color.a);

            // A click at the top-left corner opens the bar fully, to x 0 and opaque. A click lower
            // on the screen closes it.
            Host.Click(1, 1);
            Host.RunFrames(20);
            Assert.Equal(0f, Find("MainHUD_BG_Top").Rect.x);
            Assert.Equal(1f, Find("MainHUD_BG_Top").Color.a);
            Host.Click(640, 600);
            Host.RunFrames(20);
            Assert.Equal(collapsed, Find("MainHUD_BG_Top").Rect.x);

            // Points open the bar and update the score, and the bar closes by itself within 270
            // more frames.
            bar.AddPoints(25);
            Host.RunFrames(20);
            Assert.True(Shows("Score: 25"));
            Assert.Equal(0f, Find("MainHUD_BG_Top").Rect.x);
            Host.RunFrames(9 * 30);
            Assert.Equal(collapsed, Find("MainHUD_BG_Top").Rect.x);

            // A blink sets the alert flag, shows the alert and its text, and opens the bar. Within
            // 300 frames the bar closes and the text is gone.
            bar.BlinkCellphone("HintAlert");
            Host.RunFrames(20);
            Assert.True(SaveElements.cellphoneAlert);
            Assert.True(Shows("CellphoneAlert") && Shows("N e w   H i n t"));
            Assert.Equal(0f, Find("MainHUD_BG_Top").Rect.x);
            Host.RunFrames(10 * 30);
            Assert.Equal(collapsed, Find("MainHUD_BG_Top").Rect.x);
            Assert.False(Shows("N e w   H i n t"));
        }

        [Fact]
        public void TheMenuBarButtonsAndKeysOpenTheMenuPhoneMapAndHotspots()
        {
            SettledBar();
            var rect = Find("MainHUD_Icon_HotSpot_Off").Rect;
            Host.MoveMouse(rect.center.x, rect.center.y);
            Host.MouseDown(0);
            Host.RunFrame();
            // The hotspot override lasts only while the mouse button is held on the icon.
            Assert.True(PosGuiLayers.HotspotTriggerOverride);
            Host.MouseUp(0);
            Host.RunFrame();
            Assert.False(PosGuiLayers.HotspotTriggerOverride);

            Host.PressKey(KeyCode.M);
            Host.RunFrames(90);
            // While the map is disabled, M leaves the level unchanged.
            Assert.Equal("Start", Application.loadedLevelName);
            PosScript.SetGlobalBool("IsMapButtonEnabled", true);
            PosScript.SetGlobalString("CurrentMapScene", "WorldMap");
            Host.PressKey(KeyCode.M);
            Host.RunFrames(90);
            // Once the map is enabled and a map scene is named, M loads that scene.
            Assert.Equal("WorldMap", Application.loadedLevelName);

            Host.PressKey(KeyCode.P);
            Assert.True(((IMoeInterfaceManager)LogicManager.InterfaceManager).Cellphone.IsOpen());

            // Both are dismissed so that the click reaches the main menu icon on the bar.
            LogicManager.InterfaceManager.MainMenu.Dismiss();
            ((IMoeInterfaceManager)LogicManager.InterfaceManager).Cellphone.Dismiss();
            Host.RunFrame();
            rect = Find("MainHUD_Icon_MainMenu_Off").Rect;
            Host.Click(rect.center.x, rect.center.y);
            Host.RunFrames(45);
            Assert.True(Shows("Paused"));
        }

        [Fact]
        public void ACaptionSlidesInIsReplacedAndHidesAndVoiceLinesFollowTheSubtitlesSetting()
        {
            StartNewGameFromTitle();
            var caption = LogicManager.InterfaceManager.Caption;
            // The last argument marks a voice line, which the later asserts show is hidden when
            // subtitles are off.
            caption.Display("Line_1", "Hello there", Color.blue, false);
            Host.RunFrame();
            float entering = Find("Hello there").Rect.y;
            Host.RunFrames(15);
            float shown = Find("Hello there").Rect.y;
            // y falls while entering, so the caption slides up from below and ends inside the
            // screen.
            Assert.True(entering > shown);
            Assert.True(Find("Hello there").Rect.yMax <= Screen.height);

            caption.Display("Line_2", "Goodbye", Color.blue, false);
            Host.RunFrames(15);
            // A new line replaces the one shown.
            Assert.True(Shows("Goodbye") && !Shows("Hello there"));
            caption.Hide("Line_1");
            Host.RunFrames(15);
            // Hiding an id that is no longer shown leaves the current caption in place.
            Assert.True(Shows("Goodbye"));
            caption.Hide("Line_2");
            Host.RunFrames(15);
            Assert.False(Shows("Goodbye"));

            PosPrefsManager.SetGameplaySubtitles(false);
            caption.Display("Line_3", "Spoken", Color.blue, true);
            Host.RunFrames(15);
            // With subtitles off, the voice line is hidden but the written line still shows.
            Assert.False(Shows("Spoken"));
            caption.Display("Line_4", "Written", Color.blue, false);
            Host.RunFrames(15);
            Assert.True(Shows("Written"));
        }

        [Fact]
        public void AClickOnASkippableLineSkipsIt()
        {
            StartNewGameFromTitle();
            var sequence = new GameObject("Talk").AddComponent<Sequence>();
            // An AudioSource object is created alongside the sequence before the dialog event is
            // set up.
            new GameObject("Alice").AddComponent<AudioSource>();
            var line = new GameObject("Line");
            line.transform.parent = sequence.transform;
            var dialog = line.AddComponent<DialogEvent>();
            dialog.lineID = "Alice_Test_1";
            // Empty names together with an unknown line id make the game show its missing-line
            // text.
            dialog.overrideName = dialog.audioFolderName = dialog.speakerName = string.Empty;
            Host.RunFrame();
            dialog.SetParent(sequence);
            dialog.Play();
            Host.RunFrames(15);
            Assert.True(Shows("Override me: Alice_Test_1 Is Missing"));

            Host.Click(640, 600);
            Assert.True(PosGuiLayers.SkippingGameEvent);
            // Clicking a skippable line sets the skip flag and speeds time to 35. Stopping the
            // event ends the skip and restores 1.
            Assert.Equal(35f, Time.timeScale);
            dialog.Stop();
            Host.RunFrames(20);
            Assert.False(PosGuiLayers.SkippingGameEvent);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Shows("Override me: Alice_Test_1 Is Missing"));
        }

        [Fact]
        public void ThePointerFollowsTheMouseAndChangesForHoverAndWait()
        {
            StartNewGameFromTitle();
            Host.MoveMouse(300, 200);
            Host.RunFrame();
            // The pointer is drawn at the mouse position.
            Assert.Equal(new Vector2(300, 200), Find("Pointer").Rect.position);

            var drawer = new GameObject("Drawer");
            // A collider with a hotspot key is placed at z 10, and moving the mouse to the screen
            // centre switches to the magnifier and shows the hotspot's name.
            drawer.transform.position = new Vector3(0f, 0f, 10f);
            drawer.AddComponent<BoxCollider>();
            drawer.AddComponent<PosScriptEvent_SearchGameObject>().HotspotKey = "Hotspot_Door";
            Host.MoveMouse(640, 360);
            Host.RunFrames(2);
            Assert.True(Shows("PointerMagnifyingGlass") && Shows("Door"));
            Assert.False(Shows("Pointer"));

            Host.MoveMouse(100, 600);
            PosGuiLayers.IncrementBusySequenceCounter();
            LogicManager.InterfaceManager.ScreenFader.FadeOut();
            Host.RunFrames(2);
            // The counter is lowered again to stay balanced. The asserts read the last frame
            // drawn, which ran while it was raised and the fader was fading.
            PosGuiLayers.DecrementBusySequenceCounter();
            Assert.True(Shows("PointerWait"));
            Assert.False(Shows("Door"));
        }

        [Fact]
        public void F10ShowsThePlayingSequencesInDebug()
        {
            StartNewGameFromTitle();
            var sequence = Sequence.AddSequence("Intro", 1, TimeSpan.FromSeconds(60));
            sequence.AddEvent(0, "DialogEvent", "Line", TimeSpan.FromSeconds(50), TimeSpan.FromSeconds(1));
            sequence.isBackgroundSequence = true;
            sequence.author = "Ann";
            sequence.Play();
            Host.PressKey(KeyCode.F10);
            // Without debug, F10 is ignored.
            Assert.DoesNotContain(Labels(), l => l.StartsWith("Intro\nAuthor: Ann"));
            PosGuiLayers.IsDebug = true;
            try
            {
                Host.PressKey(KeyCode.F10);
                // The first F10 shows a label starting with the name and author, and the second
                // hides it.
                Assert.Contains(Labels(), l => l.StartsWith("Intro\nAuthor: Ann"));
                Host.PressKey(KeyCode.F10);
                Assert.DoesNotContain(Labels(), l => l.StartsWith("Intro"));
            }
            finally
            {
                // The debug flag is shared, so it is reset even if an assert fails.
                PosGuiLayers.IsDebug = false;
            }
        }

        [Fact]
        public void TheScreenFaderFadesOutAndInWithItsColourAndTime()
        {
            OpenTitleMenu();
            var fader = LogicManager.InterfaceManager.ScreenFader;
            // Reflection reads the private fade texture so that its colour can be checked.
            var texture = (Texture2D)typeof(PosUiScreenFader).GetField("fadeTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(fader);
            fader.FadeOut(Color.red, 1f);
            Host.RunFrames(15);
            Assert.False(fader.IsFadedOut());
            // Alpha is 0.5 after 15 frames of a 1-second fade, so a frame is about 1/30 s, and 31
            // frames finish it. While fading, a full-screen draw sits at depth -4.
            Assert.Equal(0.5f, texture.GetPixel(0, 0).a, 1);
            Assert.Equal(Color.red.r, texture.GetPixel(0, 0).r);
            Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), Host.Screenshot.Single(c => c.Depth == -4).Rect);
            Host.RunFrames(16);
            Assert.True(fader.IsFadedOut());

            fader.FadeIn(Color.white, 2f);
            Host.RunFrames(30);
            // The 2-second fade in is half done after 30 frames and done after 61. Green is 1
            // because the colour is white, and the depth -4 overlay is gone afterwards.
            Assert.Equal(0.5f, texture.GetPixel(0, 0).a, 1);
            Assert.Equal(1f, texture.GetPixel(0, 0).g);
            Host.RunFrames(31);
            Assert.True(fader.IsFadedIn());
            Assert.DoesNotContain(Host.Screenshot, c => c.Depth == -4);
        }

        [Fact]
        public void TheFitterScalesForOtherResolutionsAndCtrlBackQuoteHidesTheInterface()
        {
            OpenTitleMenu();
            try
            {
                Host.SetScreen(2560, 1080);
                Host.RunFrame();
                Assert.Equal(new Rect(0, 0, 2560, 1080), PosUiFitter.GetGUIRect());
                Assert.Equal(4f / 3f, PosUiFitter.GetXScaleFactor(), 3);
                // 2560 / 1920 = 4/3 across and 1080 / 1080 = 1 down, so a label centred at 725
                // moves to 725 × 4/3 ≈ 966.7.
                Assert.Equal(1f, PosUiFitter.GetScaleFactor());
                Assert.Equal(725f * 4f / 3f, Find("New Game").Rect.center.x, 1);
            }
            finally
            {
                // The screen size is shared by every test, so it is restored even on failure.
                Host.SetScreen(1280, 720);
            }

            Host.PressKey(KeyCode.BackQuote, KeyCode.LeftControl);
            // Ctrl+BackQuote hides the whole interface including the pointer, and pressing it
            // again brings it back.
            Assert.False(Shows("New Game") || Shows("Pointer"));
            Host.PressKey(KeyCode.BackQuote, KeyCode.LeftControl);
            Assert.True(Shows("New Game"));
        }

        [Fact]
        public void ThePauseWindowStaysCentredWhenTheGuiIsFittedIntoAWiderScreen()
        {
            StartNewGameFromTitle();
            try
            {
                Host.SetScreen(2560, 1080);
                PosUiFitter.SetTargetResolution(new Vector2(1920, 1080), true);
                Host.PressKey(KeyCode.Escape);
                Host.RunFrames(45);
                // Fitting 1920x1080 into 2560x1080 starts the GUI at (2560 − 1920) / 2 = 320, and
                // the panel centre lands at 2560 / 2 = 1280.
                Assert.Equal(320f, PosUiFitter.GetGUIRect().x);
                Assert.Equal(1280f, Find("Mini_Panel").Rect.center.x, 1);
            }
            finally
            {
                // The fitter target and the screen are both put back for later tests.
                PosUiFitter.SetTargetResolution(new Vector2(1920, 1080), false);
                Host.SetScreen(1280, 720);
            }
        }

        [Fact]
        public void GameOverShowsTheDeathLineAndOffersRetryRestoreAndMenu()
        {
            StartNewGameFromTitle();
            var gameOver = PosMoeGameOver.Create();
            var retry = new Retry();
            gameOver.Show("Death_Fall", retry);
            Host.RunFrame();
            Assert.True(Shows("Game Over") && Shows("Death_Fall"));
            // The third button calls Retry once and closes the screen.
            ClickTextureStartingWith("GameOverButton", 2);
            Assert.Equal(1, retry.Count);
            Assert.False(Shows("Game Over"));

            // An instant fade out comes first, and the second button opens the load screen and
            // undoes the fade.
            LogicManager.InterfaceManager.ScreenFader.FadeOut(0f);
            gameOver.Show("Death_Fall", retry);
            Host.RunFrame();
            ClickTextureStartingWith("GameOverButton", 1);
            Host.RunFrame();
            Assert.True(Shows("Choose a saved game to load."));
            Assert.False(LogicManager.InterfaceManager.ScreenFader.IsFadedOut());

            gameOver.Show("Death_Fall", retry);
            Host.RunFrame();
            ClickTextureStartingWith("GameOverButton", 0);
            Assert.True(Shows("E-Comic") && Shows("New Game"));
            // The first button goes to the title, and Retry is not called again.
            Assert.Equal(1, retry.Count);
        }
    }
}
