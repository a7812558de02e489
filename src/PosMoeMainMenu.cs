/*
 * Draws and runs the game's main menu as a Unity immediate-mode GUI layer. It has a full-screen
 * title or in-game menu, and a smaller overlay panel with save, load, how-to-play and settings
 * screens, plus cutscene and comic screens. OnGUI samples the mouse once per pass, picks what to
 * draw from currentScreen, and sends every clickable area through InterpretButton, which lets one
 * click count per pass and blocks input while fading or while a prompt is open. Update advances
 * the timed fades, finishes pending loads once the screen has faded out, and counts play time
 * while the menu is closed. Textures load lazily and are freed by UnloadResources while closed,
 * and scene changes run through a three-second fade and an Invoke of a Load*Level method.
 */
using Phoenix;
using Phoenix.Ui;
using Phoenix.Ui.Moe;
using Phoenix.LogicManager;
using Phoenix.Utilities;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A single instance is kept in a static field and made through Create. Other code drives it
/// through Show, Dismiss, Load and the public trigger flags, while Unity calls Start, Update and
/// OnGUI.
/// </summary>
public class PosMoeMainMenu : MonoBehaviour, IMainMenu {

    /// <summary>
    /// The MINI values and HOWTOPLAY are drawn over the running game with a dark overlay and the
    /// slide-in panel. MAIN, SETTINGS, SAVE, LOAD, ECOMIC and CUTSCENES cover the whole screen with
    /// a widescreen background. OnGUI, DrawSaveLoad and the cancel buttons switch between these
    /// values directly.
    /// </summary>
    private enum MenuScreen {
        MINIMAIN,
        MINIVOLUME,
        MINISAVE,
        MINILOAD,
        MAIN,
        CUTSCENES,
        SETTINGS,
        SAVE,
        LOAD,
        ECOMIC,
		HOWTOPLAY
    };

    /// <summary>
    /// Selects which tab DrawSettings shows. Opening settings from either menu resets it to
    /// GAMEPLAY.
    /// </summary>
    private enum SettingsScreen {
        DISPLAY,
        AUDIO,
        GAMEPLAY,
    };

    /// <summary>
    /// Static, so it survives the scene load started by LoadCutsceneLevel. The next OnGUI pass
    /// while the menu is open clears it and jumps straight to the cutscene list with a reset scroll
    /// position and no selection.
    /// </summary>
    private static bool forceCutsceneScreen = false;

    /// <summary>
    /// Set by other code to open a screen on the next OnGUI pass of an open menu, and cleared as
    /// soon as it is read. The save request is dropped, not deferred, when the cellphone interface
    /// is open at that moment.
    /// </summary>
    public bool TriggerSaveScreen = false;
    public bool TriggerLoadScreen = false;

    /// <summary>
    /// Set by Show. True gives the title-screen button set (comic, new game, load, cutscenes,
    /// settings, credits, quit); false gives the in-game set and the mini panel. DrawSaveLoad also
    /// refuses to switch to the save tab while it is true.
    /// </summary>
    private bool isStartMenu;
    private string startLevelName;
    private string splashLevelName;
    /// <summary>
    /// While false, OnGUI only watches for the menu, save and load hotkeys, and Update adds to play
    /// time. UnloadResources returns without freeing anything while it is true.
    /// </summary>
    private bool isOpen;

    //
    // Mouse state processing to make sure it is reset after every frame where we handle a mouse event
    //
    private Vector2 mousePos;
    private bool isMouseDown = false;
    private bool isMouseUp = false;
    private bool isMouseHeldDown = false;
    /// <summary>
    /// Reset at the start of each OnGUI pass and set by InterpretButton on the first accepted
    /// click. Buttons tested later in the same pass see the click as taken, so one release triggers
    /// at most one button.
    /// </summary>
    private bool usedEvent = false;

    private MenuScreen currentScreen;
    private SettingsScreen currentSettingsScreen;

    /// <summary>
    /// Loaded by SelectRandomBackground each time a full-screen sub-screen opens. It is drawn
    /// behind every full-screen screen except MAIN, which uses mainBackground.
    /// </summary>
    private Texture2D randomBackground;

    /// <summary>
    /// Set by DrawWideScreenImage, which each draw path calls before laying anything out. Every
    /// later position and size computed from backgroundRect or xScaleFactor depends on that call
    /// having run in this or an earlier pass.
    /// </summary>
    private Rect backgroundRect;
    /// <summary>
    /// The panel area DrawSettings lays itself out in. OnGUI assigns it in the SETTINGS and
    /// MINIVOLUME branches before DrawSettings runs.
    /// </summary>
    private Rect contentRect;
    private float xScaleFactor;

    /// <summary>
    /// Set when a scene change or a load fade starts. InterpretButton ignores every click while it
    /// is true, and Show and Dismiss clear it.
    /// </summary>
    private bool isFading = false;
    /// <summary>
    /// True while a confirmation or save-name prompt is shown. InterpretButton then accepts clicks
    /// only from calls that pass isOverlay, which the prompt buttons do. Each prompt flag below is
    /// cleared together with it when its prompt closes.
    /// </summary>
    private bool overlayVisible = false;
    private bool showNewGamePrompt = false;
    private bool showReturnToTitlePrompt = false;
    private bool showExitPrompt = false;
    private bool showResolutionPrompt = false;
    private bool showDeletePrompt = false;
    private bool showSavePrompt = false;
    private bool showOverwritePrompt = false;

    /// <summary>
    /// Number of images in each how-to-play section. Section i, image j loads from How_i_j, with
    /// both counts starting at 1, and DrawHowToPlay builds its text keys the same way. With these
    /// values the sections hold 7, 4 and 6 entries, 17 in all.
    /// </summary>
    private int[] tutorialCounts = { 7, 4, 6 };
    /// <summary>
    /// Filled by LoadTextures in the shape of tutorialCounts: one inner list per section, indexed
    /// from 0.
    /// </summary>
    private List<List<Texture2D>> tutorialTextures = new List<List<Texture2D>>();

    private UniversalFont interfaceFont;
    private UniversalFont interfaceFontMedium;
    private UniversalFont mavenFont;
    private UniversalFont textFieldFont;

    private Texture2D blackBackground;
    private Texture2D clearBackground;
    private Texture2D blueLine;

    private Texture2D mainBackground;
    private string[] randomBackgrounds;
    private Texture2D logo;
    private Texture2D contentFill;
    private Texture2D selectionFill;
    private Texture2D exitButton;
    private Texture2D horizontalScrollbar;
    private Texture2D horizontalScrollbarThumb;
    private Texture2D verticalScrollbar;
    private Texture2D verticalScrollbarThumb;
    private Texture2D scrollbarOverlay;
    private Texture2D actualHorizontalScrollbar;
    private Texture2D savePanel;
    private Texture2D loadPanel;
    private Texture2D genericButtonOn;
    private Texture2D genericButtonOff;
    private Texture2D divider;
    private Texture2D screenshotOutline;
    private Texture2D confirmationNeutral;
    private Texture2D confirmationNo;
    private Texture2D confirmationYes;
    private Texture2D inputFieldBackground;

    private Texture2D miniOverlay;
    private Texture2D miniPanel;
    private Texture2D miniSidePanelOff;
    private Texture2D miniSidePanelOn;
    private Texture2D miniCloseOff;
    private Texture2D miniCloseOn;
    private Texture2D miniArrowOff;
    private Texture2D miniArrowOn;
    private Texture2D miniMoebiusLogo;
    private Texture2D miniTextLit;
    private Texture2D miniTextOutline;
    private Texture2D miniSwitchFrame;
    private Texture2D miniSwitchGrip;
    private Texture2D miniSwitchGlass;
    private Texture2D miniPausedBar;
    private Texture2D miniBackArrow;
    private Texture2D miniVolumeTop;
    private Texture2D miniVolumeMid;
    private Texture2D miniVolumeBottom;

    /// <summary>
    /// Eight staged fade values, each from 0 to 1, for the mini panel's window, side panel,
    /// side-panel highlight, close button, option list, main-menu arrow, logo and paused bar.
    /// Update advances a stage only after the one before it reaches 1, and Show resets them all to
    /// 0.
    /// </summary>
    private float[] miniAlphaStates = new float[8];
    /// <summary>
    /// Seconds each stage of miniAlphaStates takes to go from 0 to 1. Start replaces this array
    /// with the real timings.
    /// </summary>
    private float[] miniAlphaSpeeds = new float[8];

    /// <summary>
    /// The bright and faded text colors, shared by the styles, the 1x1 blueLine texture and the
    /// text-field cursor.
    /// </summary>
    private Color miniTextColor = new Color(0.32f, 0.9f, 0.96f, 0.86f);
    private Color miniTextColorFaded = new Color(0.2f, 0.62f, 0.67f, 0.74f);

    /// <summary>
    /// Screenshot per save name, filled by UpdateSaveGameTextures and destroyed by
    /// ClearSaveGameTextures. DrawSaveLoad draws no screenshot while loadingTextures is set, or
    /// when a name is missing or maps to null.
    /// </summary>
    private Dictionary<string, Texture2D> saveGameTextures = new Dictionary<string, Texture2D>();
    private object saveGameTexturesLock = new object();

    private List<Texture2D> comicTextures;

    /// <summary>
    /// Global script booleans, one per cutscene, in unlock order. DrawCutscenes lists only the
    /// first N, where N comes from player prefs. The same index picks the thumbnail in
    /// cutsceneTextures, which is loaded under the same name, and the chosen name is set true
    /// before the video scene loads.
    /// </summary>
    private string[] cutsceneVariables = {
        "VideoScene_PlayCh1Intro",
        "VideoScene_PlayCh1Ending",
        "VideoScene_PlayCh2Intro",
        "VideoScene_PlayCh2Ending",
        "VideoScene_PlayCh3MeetMarkham",
        "VideoScene_PlayCh3PanicAttack",
        "VideoScene_PlayCh3Ending",
        "VideoScene_PlayCh4Ending",
        "VideoScene_PlayCh5Mid",
        "VideoScene_PlayCh5Ending",
        "VideoScene_PlayCh7MalachiSearchesPart1",
        "VideoScene_PlayCh7MalachiSearchesPart2",
        "VideoScene_PlayCh7NearDrowning",
        "VideoScene_PlayCh7Epilogue",
    };

    private List<Texture2D> cutsceneTextures = new List<Texture2D>();

    /// <summary>
    /// Slide position of the save/load, how-to-play and settings panel, from 0 (hidden) to 1
    /// (shown). Update adds saveLoadSpeed per second and clamps, so a speed of 2 moves it fully in
    /// 0.5 seconds. OnGUI sets +2 while one of those screens is open and -2 on MINIMAIN, and
    /// Dismiss snaps it back to 0.
    /// </summary>
    private float saveLoadState = 0f;
    private float saveLoadSpeed = -1f;
    private ICursorManager cursorManager;
    private IScreenFader screenFader;
    private List<SaveGameInfo> saveGames;
    private bool loadingTextures = false;
    /// <summary>
    /// Asks DrawSaveLoad to refetch the save list and schedule screenshot loading on its next pass.
    /// It is set when a save or load screen opens, the tab changes, a save is made, loaded or
    /// deleted, or resources are unloaded.
    /// </summary>
    private bool reloadSavedGamesList = false;
    /// <summary>
    /// Content height of the scroll view, measured at the end of one draw and used as the scroll
    /// area height on the next, never less than the visible area. The save/load list and
    /// how-to-play share it. They also share saveLoadScrollbarPosition with the comic, which is why
    /// every screen switch resets that position.
    /// </summary>
    private float saveLoadFullHeight;
    private Vector2 saveLoadScrollbarPosition;
    private SaveGameInfo selectedSaveGame;
    private bool isLoading = false;
    /// <summary>
    /// A save file name is the prefix, an underscore, then the suffix. The prefix is a zero-padded
    /// slot number chosen when Save is clicked, and the suffix is the text the player edits in the
    /// save prompt.
    /// </summary>
    private string saveGameNamePrefix;
    private string saveGameNameSuffix;
    /// <summary>
    /// Name of a save waiting to be loaded. Update loads it once the screen fader reports faded
    /// out, then clears it.
    /// </summary>
    private string loadGameName;
    /// <summary>
    /// Name returned by SaveGame.Save. TriggerScreenshot writes the screenshot under it after its
    /// frame delay, then clears it.
    /// </summary>
    private string newSaveScreenshotName;
    /// <summary>
    /// Frame counter for TriggerScreenshot, which waits until it reaches 10 and then resets it to
    /// 0.
    /// </summary>
    private int screenshotNextFrame = 0;

    private float cutsceneFullHeight;
    private Vector2 cutsceneScrollbarPosition;
    /// <summary>
    /// Variable name of the selected cutscene, or null. Any mouse release that no button consumes
    /// in DrawCutscenes clears it.
    /// </summary>
    private string selectedCutscene;

    private AudioSource sfxAudioSource;
    private AudioClip menuOpenSFX;
    private AudioClip generalClickSFX;
    private AudioClip clickOptionSFX;
    private AudioClip closeOptionSFX;
    /// <summary>
    /// Set just before an InterpretButton call to replace its default click sound, and set back to
    /// null right after. It applies only to the buttons tested between those two assignments.
    /// </summary>
    private AudioClip overrideSFX = null;
    /// <summary>
    /// Passed to PosUI.LoadLevel by LoadNewLevel. Starting a new game from the title screen, or
    /// opening credits or a cutscene, sets it false. The in-game new-game and return-to-title
    /// prompts set it true.
    /// </summary>
    private bool destroyMusicOnNewGame;

    private UI ui;

    /// <summary>
    /// Copies of the skin styles taken by SetScrollbarStyle and put back by UnsetScrollbarStyle.
    /// </summary>
    private GUIStyle oldHorizontalSliderStyle;
    private GUIStyle oldHorizontalSliderThumbStyle;
    private GUIStyle oldVerticalScrollStyle;
    private GUIStyle oldVerticalScrollThumbStyle;

    /// <summary>
    /// Single saved GUI.color for SetGUIAlpha and RestoreGUIAlpha. Only one value is kept, so a
    /// second SetGUIAlpha before a restore overwrites the color to return to.
    /// </summary>
    private Color guiColor;

    /// <summary>
    /// Cached texts and styles. OnLanguageChange refills the GUIContent fields from the translator,
    /// and OnResolutionChange rebuilds every style with fonts sized for the current resolution.
    /// Both must run before any draw code reads them, which LoadTextures ensures.
    /// </summary>
    internal class UI {
        public GUIContent newGameText;
        public GUIContent loadGameText;
        public GUIContent eComicText;
        public GUIContent cutscenesText;
        public GUIContent settingsText;
        public GUIContent returnToTitleText;
        public GUIContent quitText;
        public GUIContent newGamePromptText;
		public GUIContent newGamePlusText;
        public GUIContent returnToGameText;
        public GUIContent saveGameText;
        public GUIContent returnToTitlePromptText;
        public GUIContent exitPromptText;
        public GUIContent yesText;
        public GUIContent noText;
        public GUIContent onText;
        public GUIContent offText;
        public GUIContent zeroText;
        public GUIContent twoText;
        public GUIContent fourText;
        public GUIContent eightText;
        public GUIContent loadText;
        public GUIContent saveText;
        public GUIContent loadGameHelpText;
        public GUIContent saveGameHelpText;
        public GUIContent deleteText;
        public GUIContent cancelText;
        public GUIContent deletePromptText;
        public GUIContent overwritePromptText;
        public GUIContent previousPageText;
        public GUIContent nextPageText;
        public GUIContent returnToMenuText;
        public GUIContent settingsGameplayText;
        public GUIContent settingsAudioText;
        public GUIContent settingsDisplayText;
        public GUIContent settingsGameplayHintsText;
        public GUIContent settingsGameplaySubtitlesText;
        public GUIContent settingsGameplayTutorialsText;
        public GUIContent settingsGameplayFontSizeText;
        public GUIContent settingsGameplayLanguageText;
        public GUIContent settingsAudioMasterText;
        public GUIContent settingsAudioMusicText;
        public GUIContent settingsAudioSFXText;
        public GUIContent settingsAudioVoicesText;
		public GUIContent settingsDisplayAntiAliasingText;
		public GUIContent settingsDisplayVSyncText;
        public GUIContent closeText;
        public GUIContent gameCreditsText;
        public GUIContent purchaseText;
		public GUIContent howToPlayText;
        public GUIContent volumeText;
        public GUIContent mainMenuText;
        public GUIContent subtitlesOffText;
        public GUIContent subtitlesOnText;
        public GUIContent pausedText;
        public GUIContent backToOptionsText;
        public GUIContent playText;

        public GUIStyle centeredStyle30;
        public GUIStyle greyCenteredStyle30;
        public GUIStyle centeredStyle32;
        public GUIStyle blueCenteredStyle32;
        public GUIStyle greyCenteredStyle32;
        public GUIStyle ulStyle26;
        public GUIStyle ulStyle30;
        public GUIStyle ulStyle32;
        public GUIStyle lrStyle32;

		public GUIStyle tutorialHeaderStyle;
		public GUIStyle tutorialStyle;

        public GUIStyle miniCenteredStyleTiny;
        public GUIStyle miniCenteredStyleSmall;
        public GUIStyle miniCenteredStyleSmallFaded;
        public GUIStyle miniCenteredStyleMedium;

        public GUIStyle mavenInfo;
        public GUIStyle mavenPrompt;
        public GUIStyle textField;
    }

    /// <summary>
    /// The one instance handed out by Create.
    /// </summary>
    private static PosMoeMainMenu posMoeMainMenu = null;

    /// <summary>
    /// Makes the GUI layer on the first call and returns the same instance afterwards. The added
    /// AudioSource has panLevel 0, which plays its clips in 2D; PlayAudioClip sets its volume
    /// before each clip.
    /// </summary>
    public static PosMoeMainMenu Create() {
        if (posMoeMainMenu == null) {
            posMoeMainMenu = PosGuiLayers.CreateGUILayer<PosMoeMainMenu>("Moe Main Menu");
            posMoeMainMenu.sfxAudioSource = posMoeMainMenu.gameObject.AddComponent<AudioSource>();
            posMoeMainMenu.sfxAudioSource.minDistance = 400;
            posMoeMainMenu.sfxAudioSource.panLevel = 0;
        }

        return posMoeMainMenu;
    }

    /// <summary>
    /// Builds everything the menu draws: fonts, 1x1 solid textures made in code, assets from
    /// Resources, the tutorial, comic and cutscene image lists, and the list of random background
    /// names. It ends by filling the UI texts and styles and by turning vertical sync on in
    /// preferences if it was off. OnGUI, OpenSaveScreen and OpenLoadScreen call it whenever
    /// mainBackground is null, which is the state after UnloadResources.
    /// </summary>
    protected void LoadTextures() {
        ui = new UI();

        interfaceFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
        interfaceFontMedium = new UniversalFont("Fonts/BaucherGotURWExt-Med");
        mavenFont = new UniversalFont("Fonts/MavenPro-Bold");
        textFieldFont = new UniversalFont("Fonts/Actor");

        // Solid colors are drawn by stretching a one-pixel repeating texture, and Apply uploads
        // the pixel. These textures are created rather than loaded, so UnloadResources destroys
        // them instead of unloading them.
        blackBackground = new Texture2D(1, 1);
        blackBackground.wrapMode = TextureWrapMode.Repeat;
        blackBackground.SetPixel(0, 0, Color.black);
        blackBackground.Apply();

        clearBackground = new Texture2D(1, 1);
        clearBackground.wrapMode = TextureWrapMode.Repeat;
        clearBackground.SetPixel(0, 0, Color.clear);
        clearBackground.Apply();

        blueLine = new Texture2D(1, 1);
        blueLine.wrapMode = TextureWrapMode.Repeat;
        blueLine.SetPixel(0, 0, miniTextColor);
        blueLine.Apply();

        mainBackground = Resources.Load("Interfaces/MainMenu/MainScreenBG", typeof(Texture2D)) as Texture2D;
        logo = Resources.Load("Interfaces/MainMenu/Logo", typeof(Texture2D)) as Texture2D;
        contentFill = Resources.Load("Interfaces/MainMenu/ContentFill", typeof(Texture2D)) as Texture2D;
        selectionFill = Resources.Load("Interfaces/MainMenu/SelectionFill", typeof(Texture2D)) as Texture2D;
        exitButton = Resources.Load("Interfaces/MainMenu/ExitButton", typeof(Texture2D)) as Texture2D;
        horizontalScrollbar = Resources.Load("Interfaces/MainMenu/HorizontalScrollbar", typeof(Texture2D)) as Texture2D;
        horizontalScrollbarThumb = Resources.Load("Interfaces/MainMenu/HorizontalScrollbarThumb", typeof(Texture2D)) as Texture2D;
        verticalScrollbar = Resources.Load("Interfaces/MainMenu/VScrollBar", typeof(Texture2D)) as Texture2D;
        verticalScrollbarThumb = Resources.Load("Interfaces/MainMenu/VScrollThumb", typeof(Texture2D)) as Texture2D;

		tutorialTextures.Clear();
		// Counts start at 1 to match the asset names. With tutorialCounts {7, 4, 6}, section 2
		// loads How_2_1 to How_2_4 into tutorialTextures[1][0] to tutorialTextures[1][3].
		for(int i = 1; i <= tutorialCounts.Length; i++)
		{
			tutorialTextures.Add(new List<Texture2D>());

			for(int j = 1; j <= tutorialCounts[i-1]; j++)
			{
				tutorialTextures[i-1].Add(Resources.Load("Interfaces/MainMenu/How_" + i + "_" + j, typeof(Texture2D)) as Texture2D);
			}
		}

        savePanel = LoadTexture("SaveLoad/SavePanel");
        loadPanel = LoadTexture("SaveLoad/LoadPanel");
        genericButtonOn = LoadTexture("SaveLoad/ButtonOn");
        genericButtonOff = LoadTexture("SaveLoad/ButtonOff");
        divider = LoadTexture("SaveLoad/Divider");
        screenshotOutline = LoadTexture("SaveLoad/ScreenshotOutline");
        confirmationNeutral = LoadTexture("SaveLoad/ConfirmationNeutral");
        confirmationNo = LoadTexture("SaveLoad/ConfirmationNo");
        confirmationYes = LoadTexture("SaveLoad/ConfirmationYes");
        inputFieldBackground = new Texture2D(1, 1);
        inputFieldBackground.wrapMode = TextureWrapMode.Repeat;
        inputFieldBackground.SetPixel(0, 0, new Color(0.33f, 0.8f, 0.85f, 0.16f));
        inputFieldBackground.Apply();

        actualHorizontalScrollbar = LoadTexture("ActualHorizontalScrollbar");
        scrollbarOverlay = LoadTexture("ScrollbarOverlay");

        miniOverlay = new Texture2D(1, 1);
        miniOverlay.wrapMode = TextureWrapMode.Repeat;
        miniOverlay.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.79f));
        miniOverlay.Apply();

        miniPanel = LoadTexture("Mini_Panel");
        miniSidePanelOff = LoadTexture("Mini_SidePanelOff");
        miniSidePanelOn = LoadTexture("Mini_SidePanelOn");
        miniCloseOff = LoadTexture("Mini_CloseOff");
        miniCloseOn = LoadTexture("Mini_CloseOn");
        miniArrowOff = LoadTexture("Mini_ArrowOff");
        miniArrowOn = LoadTexture("Mini_ArrowOn");
        miniMoebiusLogo = LoadTexture("Mini_MoebiusLogo");
        miniTextLit = LoadTexture("Mini_TextLit");
        miniTextOutline = LoadTexture("Mini_TextOutline");
        miniSwitchFrame = LoadTexture("Mini_SwitchFrame");
        miniSwitchGrip = LoadTexture("Mini_SwitchGrip");
        miniSwitchGlass = LoadTexture("Mini_SwitchGlass");
        miniPausedBar = LoadTexture("Mini_PausedBar");
        miniBackArrow = LoadTexture("Mini_BackArrow");
        miniVolumeTop = LoadTexture("Mini_VolumeTop");
        miniVolumeMid = LoadTexture("Mini_VolumeMid");
        miniVolumeBottom = LoadTexture("Mini_VolumeBottom");

        comicTextures = new List<Texture2D>();
        comicTextures.Add(LoadTexture("Comic/ecomic01"));
        comicTextures.Add(LoadTexture("Comic/ecomic02"));
        comicTextures.Add(LoadTexture("Comic/ecomic03"));
        comicTextures.Add(LoadTexture("Comic/ecomic04"));
        comicTextures.Add(LoadTexture("Comic/ecomic05"));
        comicTextures.Add(LoadTexture("Comic/ecomic06"));
        comicTextures.Add(LoadTexture("Comic/ecomic07"));
        comicTextures.Add(LoadTexture("Comic/ecomic08"));

        cutsceneTextures = new List<Texture2D>();
        foreach (string cutsceneVariable in cutsceneVariables) {
            cutsceneTextures.Add(LoadTexture(cutsceneVariable));
        }

        // One background asset name per line. Splitting on both CR and LF with empty entries
        // removed accepts either line ending, and blank lines add no entries.
        TextAsset backgroundsFile = (TextAsset)Resources.Load("Interfaces/MainMenu/RandomBGs/BGs", typeof(TextAsset));
        randomBackgrounds = backgroundsFile.text.Split(new char[]{'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		// Order matters here. OnResolutionChange writes into the ui object created at the top of
		// this method, and the text field style it builds uses inputFieldBackground from above.
		OnLanguageChange();
		OnResolutionChange();

		if( !PosPrefsManager.GetDisplayVSync() )
		{
			PosPrefsManager.SetDisplayVSync( true );
		}
	}

    /// <summary>
    /// Resolves a path relative to Interfaces/MainMenu; Resources.Load with the as cast gives null
    /// when nothing of that type is found.
    /// </summary>
    private Texture2D LoadTexture(string textureName) {
        return Resources.Load("Interfaces/MainMenu/" + textureName, typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Frees everything LoadTextures created. It does nothing when mainBackground is already null
    /// or while the menu is open, because the draw code reads the fields it clears. Resources
    /// assets are unloaded with Resources.UnloadAsset, textures built in code are destroyed, and
    /// each field is nulled so the next open reloads all of it. Save screenshots are destroyed too,
    /// and reloadSavedGamesList is set so the list and screenshots are fetched again.
    /// </summary>
    public void UnloadResources() {
		if(mainBackground == null)
		{
			return;
		}

        if (isOpen) {
            return;
        }

        if (randomBackground != null) {
            Resources.UnloadAsset(randomBackground);
            randomBackground = null;
        }

        foreach (Texture2D texture in comicTextures) {
            Resources.UnloadAsset(texture);
        }
        comicTextures.Clear();

        foreach (Texture2D cutsceneTexture in cutsceneTextures) {
            Resources.UnloadAsset(cutsceneTexture);
        }
        cutsceneTextures.Clear();

        Destroy(blackBackground);
        Destroy(clearBackground);
        Destroy(blueLine);

        Resources.UnloadAsset(mainBackground);
        Resources.UnloadAsset(logo);
        Resources.UnloadAsset(contentFill);
        Resources.UnloadAsset(selectionFill);
        Resources.UnloadAsset(exitButton);
        Resources.UnloadAsset(horizontalScrollbar);
        Resources.UnloadAsset(horizontalScrollbarThumb);
        Resources.UnloadAsset(verticalScrollbar);
        Resources.UnloadAsset(verticalScrollbarThumb);
        Resources.UnloadAsset(scrollbarOverlay);
        Resources.UnloadAsset(actualHorizontalScrollbar);
        Resources.UnloadAsset(savePanel);
        Resources.UnloadAsset(loadPanel);
        Resources.UnloadAsset(genericButtonOn);
        Resources.UnloadAsset(genericButtonOff);
        Resources.UnloadAsset(divider);
        Resources.UnloadAsset(screenshotOutline);
        Resources.UnloadAsset(confirmationNeutral);
        Resources.UnloadAsset(confirmationNo);
        Resources.UnloadAsset(confirmationYes);
        Destroy(inputFieldBackground);

        Destroy(miniOverlay);
        Resources.UnloadAsset(miniPanel);
        Resources.UnloadAsset(miniSidePanelOff);
        Resources.UnloadAsset(miniSidePanelOn);
        Resources.UnloadAsset(miniCloseOff);
        Resources.UnloadAsset(miniCloseOn);
        Resources.UnloadAsset(miniArrowOff);
        Resources.UnloadAsset(miniArrowOn);
        Resources.UnloadAsset(miniMoebiusLogo);
        Resources.UnloadAsset(miniTextLit);
        Resources.UnloadAsset(miniTextOutline);
        Resources.UnloadAsset(miniSwitchFrame);
        Resources.UnloadAsset(miniSwitchGrip);
        Resources.UnloadAsset(miniSwitchGlass);
        Resources.UnloadAsset(miniPausedBar);
		Resources.UnloadAsset(miniBackArrow);
        Resources.UnloadAsset(miniVolumeTop);
        Resources.UnloadAsset(miniVolumeMid);
		Resources.UnloadAsset(miniVolumeBottom);

        ClearSaveGameTextures();
        reloadSavedGamesList = true;

        blackBackground = null;
        clearBackground = null;
        blueLine = null;
        mainBackground = null;
        logo = null;
        contentFill = null;
        selectionFill = null;
        exitButton = null;
        horizontalScrollbar = null;
        horizontalScrollbarThumb = null;
        verticalScrollbar = null;
        verticalScrollbarThumb = null;
        scrollbarOverlay = null;
        actualHorizontalScrollbar = null;
        savePanel = null;
        loadPanel = null;
        genericButtonOn = null;
        genericButtonOff = null;
        divider = null;
        screenshotOutline = null;
        confirmationNeutral = null;
        confirmationNo = null;
        confirmationYes = null;
        inputFieldBackground = null;

        miniOverlay = null;
        miniPanel = null;
        miniSidePanelOff = null;
        miniSidePanelOn = null;
        miniCloseOff = null;
        miniCloseOn = null;
        miniArrowOff = null;
        miniArrowOn = null;
        miniMoebiusLogo = null;
        miniTextLit = null;
        miniTextOutline = null;
        miniSwitchFrame = null;
        miniSwitchGrip = null;
        miniSwitchGlass = null;
        miniPausedBar = null;
		miniBackArrow = null;
        miniVolumeTop = null;
        miniVolumeMid = null;
        miniVolumeBottom = null;
    }

    /// <summary>
    /// Looks up GUI_MainMenu_ plus the key in the translator, passing the bare key as the second
    /// argument so it is used as the default text.
    /// </summary>
    private string GetText(string text)
    {
        return PosTranslator.GetValue("GUI_MainMenu_" + text, text);
    }

    /// <summary>
    /// Same lookup as GetText wrapped in a GUIContent. A new GUIContent is made on every call,
    /// including the per-pass calls from DrawHowToPlay, DrawCutscenes and the language list.
    /// </summary>
    private GUIContent LoadText(string text)
    {
        return new GUIContent(PosTranslator.GetValue("GUI_MainMenu_" + text, text));
    }
    
    /// <summary>
    /// Refreshes every cached menu text from the translator. LoadTextures calls it, and
    /// DrawSettings calls it again after a language change, so labels switch on the next pass.
    /// </summary>
    private void OnLanguageChange() {
        ui.newGameText = LoadText("New_Game");
        ui.loadGameText = LoadText("Load_Game");
        ui.eComicText = LoadText("E_Comic");
        ui.cutscenesText = LoadText("Cutscenes");
        ui.settingsText = LoadText("Settings");
        ui.returnToTitleText = LoadText("ReturnToTitle");
        ui.quitText = LoadText("Quit");
        ui.newGamePromptText = LoadText("New_Game_Prompt");
		ui.newGamePlusText = LoadText("New_Game_Plus");
        ui.returnToGameText = LoadText("Return_To_Game");
        ui.saveGameText = LoadText("Save_Game");
        ui.returnToTitlePromptText = LoadText("ReturnToTitlePrompt");
        ui.exitPromptText = LoadText("Exit_Prompt");
        ui.yesText = LoadText("Yes");
        ui.noText = LoadText("No");
        ui.onText = LoadText("On");
        ui.offText = LoadText("Off");
        ui.zeroText = LoadText("0");
        ui.twoText = LoadText("2");
        ui.fourText = LoadText("4");
        ui.eightText = LoadText("8");
        ui.deleteText = LoadText("Delete");
        ui.loadText = LoadText("Load");
        ui.saveText = LoadText("Save");
        ui.loadGameHelpText = LoadText("LoadGameHelp");
        ui.saveGameHelpText = LoadText("SaveGameHelp");
        ui.cancelText = LoadText("Cancel");
        ui.deletePromptText = LoadText("Delete_Prompt");
        ui.overwritePromptText = LoadText("Overwrite_Prompt");
        ui.previousPageText = LoadText("Previous_Page");
        ui.nextPageText = LoadText("Next_Page");
        ui.returnToMenuText = LoadText("Return_To_Menu");
        ui.settingsGameplayText = LoadText("Settings_Gameplay");
        ui.settingsAudioText = LoadText("Settings_Audio");
        ui.settingsDisplayText = LoadText("Settings_Display");
        ui.settingsGameplayHintsText = LoadText("Settings_Gameplay_Hints");
        ui.settingsGameplaySubtitlesText = LoadText("Settings_Gameplay_Subtitles");
        ui.settingsGameplayTutorialsText = LoadText("Settings_Gameplay_Tutorials");
        ui.settingsGameplayFontSizeText = LoadText("Settings_Gameplay_FontSize");
        ui.settingsGameplayLanguageText = LoadText("Settings_Gameplay_Language");
        ui.settingsAudioMasterText = LoadText("Settings_Audio_Master");
        ui.settingsAudioMusicText = LoadText("Settings_Audio_Music");
        ui.settingsAudioSFXText = LoadText("Settings_Audio_SFX");
        ui.settingsAudioVoicesText = LoadText("Settings_Audio_Voices");
        ui.settingsDisplayAntiAliasingText = LoadText("Settings_Display_AntiAliasing");
        ui.settingsDisplayVSyncText = LoadText("Settings_Display_VSync");
        ui.closeText = LoadText("Close");
        ui.gameCreditsText = LoadText("GameCredits");
        ui.purchaseText = LoadText("Purchase");
        ui.howToPlayText = LoadText("HowToPlay");
        ui.volumeText = LoadText("Volume");
        ui.mainMenuText = LoadText("MainMenu");
        ui.subtitlesOffText = LoadText("SubtitlesOff");
        ui.subtitlesOnText = LoadText("SubtitlesOn");
        ui.pausedText = LoadText("Paused");
        ui.backToOptionsText = LoadText("BackToOptions");
        ui.playText = LoadText("Play");
    }

    /// <summary>
    /// Rebuilds every style with its font size multiplied by the current x scale factor and rounded
    /// up; a base of 46 at scale 0.5 gives 23. Styles made with the copy constructor take the base
    /// style's font and size and only change color. It runs on first load, when PosUiFitter reports
    /// a resolution change, and each time the menu moves between its screens.
    /// </summary>
    private void OnResolutionChange() {
        float scaleFactor = PosUiFitter.GetXScaleFactor();

        ui.centeredStyle30 = new GUIStyle();
        ui.centeredStyle30.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle30.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.centeredStyle30, Mathf.CeilToInt(44 * scaleFactor));

        ui.greyCenteredStyle30 = new GUIStyle(ui.centeredStyle30);
        ui.greyCenteredStyle30.normal.textColor = miniTextColorFaded;

        ui.centeredStyle32 = new GUIStyle();
        ui.centeredStyle32.alignment = TextAnchor.MiddleCenter;
        ui.centeredStyle32.normal.textColor = Color.white;
        interfaceFont.ForSize(ui.centeredStyle32, Mathf.CeilToInt(46 * scaleFactor));

        ui.blueCenteredStyle32 = new GUIStyle(ui.centeredStyle32);
        ui.blueCenteredStyle32.normal.textColor = miniTextColor;

        ui.greyCenteredStyle32 = new GUIStyle(ui.centeredStyle32);
        ui.greyCenteredStyle32.normal.textColor = Color.grey;

        ui.ulStyle26 = new GUIStyle();
        ui.ulStyle26.alignment = TextAnchor.UpperLeft;
        ui.ulStyle26.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.ulStyle26, Mathf.CeilToInt(40 * scaleFactor));

		ui.tutorialHeaderStyle = new GUIStyle();
        ui.tutorialHeaderStyle.alignment = TextAnchor.UpperCenter;
        ui.tutorialHeaderStyle.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.tutorialHeaderStyle, Mathf.CeilToInt(44 * scaleFactor));

		ui.tutorialStyle = new GUIStyle();
        ui.tutorialStyle.alignment = TextAnchor.UpperLeft;
        ui.tutorialStyle.normal.textColor = miniTextColor;
        ui.tutorialStyle.wordWrap = true;
        interfaceFont.ForSize(ui.tutorialStyle, Mathf.CeilToInt(36 * scaleFactor));

        ui.ulStyle30 = new GUIStyle();
        ui.ulStyle30.alignment = TextAnchor.UpperLeft;
        ui.ulStyle30.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.ulStyle30, Mathf.CeilToInt(44 * scaleFactor));

        ui.ulStyle32 = new GUIStyle();
        ui.ulStyle32.alignment = TextAnchor.UpperLeft;
        ui.ulStyle32.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.ulStyle32, Mathf.CeilToInt(46 * scaleFactor));

        ui.lrStyle32 = new GUIStyle();
        ui.lrStyle32.alignment = TextAnchor.LowerRight;
        ui.lrStyle32.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.lrStyle32, Mathf.CeilToInt(46 * scaleFactor));

        ui.miniCenteredStyleTiny = new GUIStyle();
        ui.miniCenteredStyleTiny.alignment = TextAnchor.MiddleCenter;
        ui.miniCenteredStyleTiny.normal.textColor = miniTextColor;
        interfaceFontMedium.ForSize(ui.miniCenteredStyleTiny, Mathf.CeilToInt(28 * scaleFactor));

        ui.miniCenteredStyleSmall = new GUIStyle();
        ui.miniCenteredStyleSmall.alignment = TextAnchor.MiddleCenter;
        ui.miniCenteredStyleSmall.normal.textColor = miniTextColor;
        interfaceFont.ForSize(ui.miniCenteredStyleSmall, Mathf.CeilToInt(26 * scaleFactor));

        ui.miniCenteredStyleSmallFaded = new GUIStyle(ui.miniCenteredStyleSmall);
        ui.miniCenteredStyleSmallFaded.normal.textColor = miniTextColorFaded;

        // Copies the small style for its alignment and color, then sets the medium font at a
        // larger size.
        ui.miniCenteredStyleMedium = new GUIStyle(ui.miniCenteredStyleSmall);
        interfaceFontMedium.ForSize(ui.miniCenteredStyleMedium, Mathf.CeilToInt(36 * scaleFactor));

        ui.mavenInfo = new GUIStyle();
        ui.mavenInfo.alignment = TextAnchor.UpperLeft;
        ui.mavenInfo.normal.textColor = new Color(0.37f, 0.63f, 0.65f, 1f);
        mavenFont.ForSize(ui.mavenInfo, Mathf.CeilToInt(20 * scaleFactor));

        ui.mavenPrompt = new GUIStyle();
        ui.mavenPrompt.alignment = TextAnchor.MiddleCenter;
        ui.mavenPrompt.normal.textColor = miniTextColor;
        mavenFont.ForSize(ui.mavenPrompt, Mathf.CeilToInt(20 * scaleFactor));

        // Starts from the skin's text field so it keeps that box and cursor behavior; only the
        // colors, the focused background and the font change. DrawSaveLoad rebuilds the same style
        // each time it draws the save prompt.
        ui.textField = new GUIStyle(GUI.skin.textField);
        ui.textField.alignment = TextAnchor.MiddleLeft;
        ui.textField.normal.textColor = miniTextColor;
        ui.textField.hover.textColor = miniTextColor;
        ui.textField.active.textColor = miniTextColor;
        ui.textField.focused.background = inputFieldBackground;
        ui.textField.focused.textColor = miniTextColor;
        textFieldFont.ForSize(ui.textField, Mathf.CeilToInt(26 * xScaleFactor));
    }

    /// <summary>
    /// Loads the four interface sounds, subscribes to the low-memory event, and sets the staged
    /// fade timings. With these speeds the whole mini panel takes 0.25 × 3 + 0.05 × 3 + 0.5 + 0.1 =
    /// 1.5 seconds to appear.
    /// </summary>
    public void Start() {
        menuOpenSFX = Resources.Load("Audio/SFX/UI/ui-pausemenu-open") as AudioClip;
        generalClickSFX = Resources.Load("Audio/SFX/UI/ui-generalclick") as AudioClip;
        clickOptionSFX = Resources.Load("Audio/SFX/UI/ui-pausemenu-clickoption") as AudioClip;
        closeOptionSFX = Resources.Load("Audio/SFX/UI/ui-pausemenu-closeoption") as AudioClip;

        MemoryManager.OnMemoryLow += OnMemoryLow;

		miniAlphaSpeeds = new float[8];
		miniAlphaSpeeds[0] = 0.25f;
		miniAlphaSpeeds[1] = 0.25f;
		miniAlphaSpeeds[2] = 0.25f;
		miniAlphaSpeeds[3] = 0.05f;
		miniAlphaSpeeds[4] = 0.05f;
		miniAlphaSpeeds[5] = 0.05f;
		miniAlphaSpeeds[6] = 0.5f;
		miniAlphaSpeeds[7] = 0.1f;
    }

    /// <summary>
    /// Unsubscribes from the low-memory event before freeing resources. UnloadResources still
    /// returns early if the menu is open at this point.
    /// </summary>
    public void Destroy() {
        MemoryManager.OnMemoryLow -= OnMemoryLow;

        UnloadResources();
    }

    /// <summary>
    /// Frees textures only when the menu is closed, as UnloadResources checks.
    /// </summary>
    public void OnMemoryLow() {
        UnloadResources();
    }

    /// <summary>
    /// Volume is read from preferences on every play, so a changed SFX setting applies to the next
    /// click. Each clip replaces whatever this single source was playing.
    /// </summary>
    private void PlayAudioClip(AudioClip audioClip) {
        sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
        sfxAudioSource.clip = audioClip;
        sfxAudioSource.Play();
    }

    /// <summary>
    /// Splits seconds into whole hours and whole minutes left over, dropping the seconds. For 3725
    /// seconds, hours = 1 and minutes = floor(125 / 60) = 2, printed with the translated Hours and
    /// Minutes words.
    /// </summary>
    private string GetFormattedTotalTime(float totalTime)
    {
        int hours = Mathf.FloorToInt(totalTime / 3600);
        int minutes = Mathf.FloorToInt((totalTime - hours * 3600) / 60);

        return hours + " " + GetText("Hours") + ", " + minutes + " " + GetText("Minutes");
    }

    /// <summary>
    /// Runs every GUI pass. When closed, it only checks the open triggers and tells the cursor
    /// manager the pointer is not over this layer. When open, it applies pending requests, reloads
    /// textures and styles if needed, and samples the mouse once into the fields InterpretButton
    /// reads. It then draws either the mini panel branch or the full-screen branch.
    /// </summary>
    public void OnGUI()
    {
		// Lower depth values draw on top in Unity's immediate-mode GUI, so this layer sits above
		// layers with higher depth.
		GUI.depth = -3;
		
        Event currentEvent = Event.current;
        // Fetched every pass, so the current interface manager's objects are used even when they
        // change between passes.
        cursorManager = LogicManager.InterfaceManager.CursorManager;
        screenFader = LogicManager.InterfaceManager.ScreenFader;

        if (!isOpen) {
            // Hotkeys are ignored while another GUI layer is busy, in special selection mode, or
            // has the cursor's GUI open. Each accepted trigger uses the event so it is not handled
            // twice.
            if (!PosGuiLayers.IsBusy && !PosGuiLayers.SpecialSelectionMode && !cursorManager.IsGUIOpen()) {
                if (PosGuiLayers.CheckMainMenuTrigger()) {
                    currentEvent.Use();
                    Show(false);
                }
                else if (PosGuiLayers.CheckSaveTrigger() && !((IMoeInterfaceManager)LogicManager.InterfaceManager).Cellphone.IsOpen()) {
                    currentEvent.Use();
                    Show(false);
                    OpenSaveScreen();
                }
                else if (PosGuiLayers.CheckLoadTrigger()) {
                    currentEvent.Use();
                    Show(false);
                    OpenLoadScreen();
                }
            }
            cursorManager.NotifyHoverGUIExited(gameObject);
            return;
        }

        cursorManager.NotifyHoverGUIEntered(gameObject);
        LogicManager.InterfaceManager.Caption.InstantHide();

        // Requests from other code are handled only here, after the menu is known to be open, so a
        // flag set while closed waits for the next Show.
        if (TriggerSaveScreen) {
            TriggerSaveScreen = false;
            if (!((IMoeInterfaceManager)LogicManager.InterfaceManager).Cellphone.IsOpen()) {
                OpenSaveScreen();
            }
        }
        if (TriggerLoadScreen) {
            TriggerLoadScreen = false;
            OpenLoadScreen();
        }
        // A null mainBackground means textures were never loaded or were freed by UnloadResources.
        if (mainBackground == null) {
            LoadTextures();
        }
        if (PosUiFitter.IsResolutionChanged()) {
            OnResolutionChange();
        }
        // Reopens the cutscene list after the player returns from a cutscene started in
        // DrawCutscenes.
        if (forceCutsceneScreen) {
            forceCutsceneScreen = false;
            cutsceneScrollbarPosition = new Vector2(0, 0);
            selectedCutscene = null;
            currentScreen = MenuScreen.CUTSCENES;
            SelectRandomBackground();
            OnResolutionChange();
        }

        // Mouse state is captured once per pass so every button judges the same click, and
        // usedEvent is cleared so the first accepted button can claim it.
        usedEvent = false;
        mousePos = currentEvent.mousePosition;
        isMouseDown = PosGuiLayers.IsLeftMouseDown();
        isMouseUp = PosGuiLayers.IsLeftMouseUp();
        isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown();

        Rect fullScreenRect = PosUiFitter.GetGUIRect();
        float scaleFactor = PosUiFitter.GetXScaleFactor();

        // Mini branch: the game stays visible under a dark overlay. The save, load, how-to-play or
        // settings panel is drawn first, faded by saveLoadState, and the mini window slides left
        // as that value rises, so the two sit side by side. On MINIMAIN alone saveLoadSpeed goes
        // negative and the panel fades back out.
        if (currentScreen == MenuScreen.MINIMAIN || currentScreen == MenuScreen.MINIVOLUME ||
                currentScreen == MenuScreen.MINISAVE || currentScreen == MenuScreen.MINILOAD ||
				currentScreen == MenuScreen.HOWTOPLAY) {

            GUI.DrawTexture(fullScreenRect, miniOverlay);

            if (currentScreen == MenuScreen.MINISAVE) {
                // With onlySetRect true this only updates backgroundRect and xScaleFactor for the
                // panel layout; no image is drawn.
                DrawWideScreenImage(mainBackground, true);
                SetGUIAlpha(saveLoadState);
                DrawSaveLoad(true);
                RestoreGUIAlpha();

                saveLoadSpeed = 2f;
            } else if (currentScreen == MenuScreen.MINILOAD) {
                DrawWideScreenImage(mainBackground, true);
                SetGUIAlpha(saveLoadState);
                DrawSaveLoad(false);
                RestoreGUIAlpha();

                saveLoadSpeed = 2f;
			} else if (currentScreen == MenuScreen.HOWTOPLAY) {
                DrawWideScreenImage(mainBackground, true);
                SetGUIAlpha(saveLoadState);
                DrawHowToPlay();
                RestoreGUIAlpha();

                saveLoadSpeed = 2f;
            } else if (currentScreen == MenuScreen.MINIVOLUME) {
                DrawWideScreenImage(mainBackground, true);
                SetGUIAlpha(saveLoadState);

				// Places the 755 by 746 settings panel 100 scaled units left of the background
				// center, the same x the save/load panel uses, and centers it vertically.
				float pad = 10f * xScaleFactor;
				float w = 755f * xScaleFactor;
				float h = 746f * xScaleFactor;
                contentRect = new Rect(
                    backgroundRect.center.x - 100f * xScaleFactor,
                    backgroundRect.y + (backgroundRect.height - h) / 2f,
                    w,
                    h
                );
                GUI.DrawTexture(contentRect, contentFill);

				float eW = ((Texture)exitButton).width * xScaleFactor;
				float eH = ((Texture)exitButton).height * xScaleFactor;
                Rect exitButtonRect = new Rect(
                    contentRect.x + contentRect.width - eW - pad,
                    contentRect.y + pad,
                    eW,
                    eH
                );
                GUI.DrawTexture(exitButtonRect, exitButton);
                // Uses the close sound. Clicking the exit returns to the mini option list, while
                // DrawSettings still draws the tab content for this pass.
                overrideSFX = closeOptionSFX;
                if (InterpretButton(exitButtonRect)) {
                    currentScreen = MenuScreen.MINIMAIN;
                }
                overrideSFX = null;

                DrawSettings();
                RestoreGUIAlpha();

                saveLoadSpeed = 2f;
            } else {
                saveLoadSpeed = -2f;
            }

            // The window rises from below the screen as miniAlphaStates[0] grows. y = (bottom −
            // centeredY) × (1 − a) + centeredY, so at a = 0 its top is at the screen's bottom
            // edge, at 0.5 it is halfway, and at 1 it is centered. Horizontally it shifts left by
            // 1.5 window widths times saveLoadState to make room for an open panel.
            float windowWidth = ((Texture)miniPanel).width * scaleFactor;
            float windowHeight = ((Texture)miniPanel).height * scaleFactor;
            float windowMaxY = fullScreenRect.y + (fullScreenRect.height - windowHeight) / 2f;
            Rect windowRect = new Rect(
                fullScreenRect.center.x - (windowWidth / 2f) - windowWidth * 1.5f * saveLoadState,
                (fullScreenRect.y + fullScreenRect.height - windowMaxY) * (1 - miniAlphaStates[0]) + windowMaxY,
                windowWidth,
                windowHeight
            );
            SetGUIAlpha(miniAlphaStates[0]);
            GUI.DrawTexture(windowRect, miniPanel);
            RestoreGUIAlpha();

            float panelWidth = ((Texture)miniSidePanelOff).width * scaleFactor;
            float panelHeight = ((Texture)miniSidePanelOff).height * scaleFactor;
            // The side panel starts 6 scaled units further right and settles 290 units from the
            // window's left edge as miniAlphaStates[1] goes from 0 to 1.
            Rect panelRect = new Rect(
                windowRect.x + (290f + 6f * (1f - miniAlphaStates[1])) * scaleFactor,
                fullScreenRect.y + (fullScreenRect.height - panelHeight) / 2f,
                panelWidth,
                panelHeight
            );
            SetGUIAlpha(miniAlphaStates[1]);
            // The lit texture shows only while stage 2 is part way through its fade. This gives a
            // brief highlight that ends once the stage reaches 1.
            if (miniAlphaStates[2] > 0 && miniAlphaStates[2] < 1) {
                GUI.DrawTexture(panelRect, miniSidePanelOn);
            } else {
                GUI.DrawTexture(panelRect, miniSidePanelOff);
            }
            RestoreGUIAlpha();
            SetGUIAlpha(miniAlphaStates[3]);
            Rect closeRect = new Rect(
                panelRect.x + 15f * scaleFactor,
                panelRect.y + 420f * scaleFactor,
                ((Texture)miniCloseOff).width * scaleFactor,
                ((Texture)miniCloseOff).height * scaleFactor
            );
            // The label and the icon both act as the close control. DisplayLabel draws the label
            // centered just above the icon and returns its rect for hover and hit-testing.
            Rect closeLabelRect = DisplayLabel(
                closeRect.x + closeRect.width / 2f,
                closeRect.y - 10f * scaleFactor,
                ui.closeText,
                ui.miniCenteredStyleSmall, true, true);

            if (closeLabelRect.Contains(mousePos) || closeRect.Contains(mousePos)) {
                GUI.DrawTexture(closeRect, miniCloseOn);

                overrideSFX = closeOptionSFX;
                // InterpretButton sets usedEvent on success, so after a click on the label the
                // icon test in the same expression cannot fire a second time.
                if (InterpretButton(closeLabelRect) || InterpretButton(closeRect)) {
                    Dismiss();
                }
                overrideSFX = null;
            } else {
                GUI.DrawTexture(closeRect, miniCloseOff);
            }
            RestoreGUIAlpha();

            // The option list appears once stage 4 has begun to fade in and is drawn at that
            // stage's alpha.
            if (currentScreen == MenuScreen.MINIMAIN || currentScreen == MenuScreen.MINISAVE ||
                    currentScreen == MenuScreen.MINILOAD || currentScreen == MenuScreen.MINIVOLUME ||
					currentScreen == MenuScreen.HOWTOPLAY) {
                if (miniAlphaStates[4] > 0) {
                    // Options are 50 scaled units apart, starting 2.5 spacings above the window
                    // center. textY is minus half the highlight's height, so the highlight strip
                    // is centered on each label's y.
                    float centerX = windowRect.center.x;
                    float offset = 50 * scaleFactor;
                    float labelY = windowRect.center.y - offset * 2.5f;

                    float textWidth = ((Texture)miniTextLit).width * scaleFactor;
                    float textHeight = ((Texture)miniTextLit).height * scaleFactor;
                    float textX = windowRect.center.x - textWidth / 2f;
                    float textY = -textHeight / 2f;

                    Rect textRect;

                    textRect = new Rect(textX, labelY + textY, textWidth, textHeight);
                    // Hovering shows the lit strip pulsing with GetSinAlpha, or fully lit while
                    // the button is held, then the outline at the stage's alpha. The click is
                    // tested only while hovering, and each option below repeats this pattern.
                    if (textRect.Contains(mousePos)) {
                        float alpha = GetSinAlpha();
                        if (isMouseHeldDown) {
                            alpha = 1f;
                        }
                        SetGUIAlpha(alpha);
                        GUI.DrawTexture(textRect, miniTextLit);
                        RestoreGUIAlpha();

                        overrideSFX = closeOptionSFX;
                        if (InterpretButton(textRect)) {
                            Dismiss();
                        }
                        overrideSFX = null;

                        SetGUIAlpha(miniAlphaStates[4]);
                        GUI.DrawTexture(textRect, miniTextOutline);
                        RestoreGUIAlpha();
                    }
                    SetGUIAlpha(miniAlphaStates[4]);
                    DisplayLabel(centerX, labelY, ui.returnToGameText,
                        ui.miniCenteredStyleMedium, true, true);
                    RestoreGUIAlpha();
                    labelY += offset;
		
                    textRect = new Rect(textX, labelY + textY, textWidth, textHeight);
                    if (textRect.Contains(mousePos)) {
                        float alpha = GetSinAlpha();
                        if (isMouseHeldDown) {
                            alpha = 1f;
                        }
                        SetGUIAlpha(alpha);
                        GUI.DrawTexture(textRect, miniTextLit);
                        RestoreGUIAlpha();

                        if (InterpretButton(textRect)) {
							currentScreen = MenuScreen.HOWTOPLAY;
							saveLoadScrollbarPosition = new Vector2(0, 0);
                        }

                        SetGUIAlpha(miniAlphaStates[4]);
                        GUI.DrawTexture(textRect, miniTextOutline);
                        RestoreGUIAlpha();
                    }
                    SetGUIAlpha(miniAlphaStates[4]);
                    DisplayLabel(centerX, labelY, ui.howToPlayText,
                        ui.miniCenteredStyleMedium, true, true);
                    RestoreGUIAlpha();
                    labelY += offset;
		
                    // When saving is disabled the save option is left out entirely, and the
                    // options after it move up by one spacing.
                    if (!PosGuiLayers.IsSavingDisabled) {
                        textRect = new Rect(textX, labelY + textY, textWidth, textHeight);
                        if (textRect.Contains(mousePos)) {
                            float alpha = GetSinAlpha();
                            if (isMouseHeldDown) {
                                alpha = 1f;
                            }
                            SetGUIAlpha(alpha);
                            GUI.DrawTexture(textRect, miniTextLit);
                            RestoreGUIAlpha();

                            if (InterpretButton(textRect)) {
                                currentScreen = MenuScreen.MINISAVE;
                                saveLoadScrollbarPosition = new Vector2(0, 0);
                                selectedSaveGame = null;
                                reloadSavedGamesList = true;
                            }

                            SetGUIAlpha(miniAlphaStates[4]);
                            GUI.DrawTexture(textRect, miniTextOutline);
                            RestoreGUIAlpha();
                        }
                        SetGUIAlpha(miniAlphaStates[4]);
                        DisplayLabel(centerX, labelY, ui.saveGameText,
                            ui.miniCenteredStyleMedium, true, true);
                        RestoreGUIAlpha();
                        labelY += offset;
                    }

                    textRect = new Rect(textX, labelY + textY, textWidth, textHeight);
                    if (textRect.Contains(mousePos)) {
                        float alpha = GetSinAlpha();
                        if (isMouseHeldDown) {
                            alpha = 1f;
                        }
                        SetGUIAlpha(alpha);
                        GUI.DrawTexture(textRect, miniTextLit);
                        RestoreGUIAlpha();

                        if (InterpretButton(textRect)) {
                            currentScreen = MenuScreen.MINILOAD;
                            saveLoadScrollbarPosition = new Vector2(0, 0);
                            selectedSaveGame = null;
                            reloadSavedGamesList = true;
                        }

                        SetGUIAlpha(miniAlphaStates[4]);
                        GUI.DrawTexture(textRect, miniTextOutline);
                        RestoreGUIAlpha();
                    }
                    SetGUIAlpha(miniAlphaStates[4]);
                    DisplayLabel(centerX, labelY, ui.loadGameText,
                        ui.miniCenteredStyleMedium, true, true);
                    RestoreGUIAlpha();
                    labelY += offset;

                    textRect = new Rect(textX, labelY + textY, textWidth, textHeight);
                    if (textRect.Contains(mousePos)) {
                        float alpha = GetSinAlpha();
                        if (isMouseHeldDown) {
                            alpha = 1f;
                        }
                        SetGUIAlpha(alpha);
                        GUI.DrawTexture(textRect, miniTextLit);
                        RestoreGUIAlpha();

                        if (InterpretButton(textRect)) {
                            currentScreen = MenuScreen.MINIVOLUME;
                            currentSettingsScreen = SettingsScreen.GAMEPLAY;
                        }

                        SetGUIAlpha(miniAlphaStates[4]);
                        GUI.DrawTexture(textRect, miniTextOutline);
                        RestoreGUIAlpha();
                    }
                    SetGUIAlpha(miniAlphaStates[4]);
                    DisplayLabel(centerX, labelY, ui.settingsText,
                        ui.miniCenteredStyleMedium, true, true);
                    RestoreGUIAlpha();
                    // An extra quarter spacing separates the subtitle switch from the option list.
                    labelY += offset + offset * .25f;

                    SetGUIAlpha(miniAlphaStates[4]);
                    // The grip sits 22 scaled units in from the frame's left edge when subtitles
                    // are off, and 64 units before the right edge when on. Clicking anywhere on
                    // the frame flips the preference, which is read again on the next pass.
                    bool subtitlesEnabled = PosPrefsManager.GetGameplaySubtitles();
                    GUIContent label = ui.subtitlesOffText;
                    if (subtitlesEnabled) {
                        label = ui.subtitlesOnText;
                    }
                    float switchFrameWidth = ((Texture)miniSwitchFrame).width * scaleFactor;
                    float switchFrameHeight = ((Texture)miniSwitchFrame).height * scaleFactor;
                    Rect switchRect = new Rect(
                        centerX - switchFrameWidth / 2f,
                        labelY,
                        switchFrameWidth,
                        switchFrameHeight);
                    GUI.DrawTexture(switchRect, miniSwitchFrame);

                    float switchGripWidth = ((Texture)miniSwitchGrip).width * scaleFactor;
                    float switchGripHeight = ((Texture)miniSwitchGrip).height * scaleFactor;
                    Rect switchGripRect = new Rect(
                        switchRect.x + 22f * scaleFactor,
                        switchRect.center.y - switchGripHeight / 2f,
                        switchGripWidth,
                        switchGripHeight
                    );
                    if (subtitlesEnabled) {
                        switchGripRect.x = switchRect.xMax - 64f * scaleFactor;
                    }
                    GUI.DrawTexture(switchGripRect, miniSwitchGrip);

                    float switchGlassWidth = ((Texture)miniSwitchGlass).width * scaleFactor;
                    float switchGlassHeight = ((Texture)miniSwitchGlass).height * scaleFactor;
                    Rect switchGlassRect = new Rect(
                        centerX - switchGlassWidth / 2f,
                        switchRect.center.y - switchGlassHeight / 2f,
                        switchGlassWidth,
                        switchGlassHeight
                    );
                    GUI.DrawTexture(switchGlassRect, miniSwitchGlass);

                    if (InterpretButton(switchRect)) {
                        PosPrefsManager.SetGameplaySubtitles(!subtitlesEnabled);
                    }

                    DisplayLabel(centerX, labelY, label,
                        ui.miniCenteredStyleSmall, true, true);
                    RestoreGUIAlpha();
                }
            } else {
                float backArrowWidth = ((Texture)miniBackArrow).width * scaleFactor;
                float backArrowHeight = ((Texture)miniBackArrow).height * scaleFactor;
                Rect backRect = new Rect(
                    windowRect.x + (50f - GetSinAlpha() * 1f) * scaleFactor,
                    closeRect.y + 220f * scaleFactor,
                    backArrowWidth,
                    backArrowHeight
                );
                GUI.DrawTexture(backRect, miniBackArrow);
                Rect backLabelRect = DisplayLabel(backRect.xMax, backRect.center.y,
                    ui.backToOptionsText, ui.miniCenteredStyleSmall,
                    false, true);
                overrideSFX = closeOptionSFX;
                if (InterpretButton(backRect) || InterpretButton(backLabelRect)) {
                    currentScreen = MenuScreen.MINIMAIN;
                }
                overrideSFX = null;

                float bannerWidth = ((Texture)miniVolumeTop).width * scaleFactor;
                float bannerHeight = ((Texture)miniVolumeTop).height * scaleFactor;
                float bannerX = windowRect.x + 50f * scaleFactor;
                float bannerY = backRect.yMax + 10f * scaleFactor;
                float bannerOffset = bannerHeight + 5f * scaleFactor;
                float scrollbarOverlayWidth = ((Texture)scrollbarOverlay).width * scaleFactor;
                float scrollbarOverlayHeight = ((Texture)scrollbarOverlay).height * scaleFactor;
                float overlayOffsetX = bannerX + 31f * scaleFactor;
                float overlayOffsetY = 53f * scaleFactor;
                float labelOffsetX = bannerX + 15f * scaleFactor;
                float labelOffsetY = 14f * scaleFactor;
                SetScrollbarStyle(false);
                float scrollBarOffsetX = bannerX + 32f * scaleFactor;
                float scrollBarOffsetY = 60f * scaleFactor;
                float scrollBarWidth = 318f * scaleFactor;
                float scrollBarHeight = GUI.skin.horizontalSliderThumb.fixedHeight;

                // Master

                Rect volumeRect = new Rect(
                    bannerX,
                    bannerY,
                    bannerWidth,
                    bannerHeight
                );
                GUI.DrawTexture(volumeRect, miniVolumeTop);
                DisplayLabel(labelOffsetX, bannerY + labelOffsetY, ui.settingsAudioMasterText, ui.miniCenteredStyleSmall);
                Rect masterRect = new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth * PosPrefsManager.GetAudioMaster(),
                    scrollBarHeight
                );
                GUI.DrawTexture(masterRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
                PosPrefsManager.SetAudioMaster(GUI.HorizontalSlider(new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth,
                    scrollBarHeight
                ), PosPrefsManager.GetAudioMaster(), 0.001f, 1.0f));
                Rect masterOverlayRect = new Rect(
                    overlayOffsetX,
                    bannerY + overlayOffsetY,
                    scrollbarOverlayWidth,
                    scrollbarOverlayHeight
                );
                GUI.DrawTexture(masterOverlayRect, scrollbarOverlay);

                // Music

                bannerY += bannerOffset;
                Rect musicVolumeRect = new Rect(
                    bannerX,
                    bannerY,
                    bannerWidth,
                    bannerHeight
                );
                GUI.DrawTexture(musicVolumeRect, miniVolumeMid);
                DisplayLabel(labelOffsetX, bannerY + labelOffsetY, ui.settingsAudioMusicText, ui.miniCenteredStyleSmall);
                masterRect = new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth * PosPrefsManager.GetAudioMusic(),
                    scrollBarHeight
                );
                GUI.DrawTexture(masterRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
                PosPrefsManager.SetAudioMusic(GUI.HorizontalSlider(new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth,
                    scrollBarHeight
                ), PosPrefsManager.GetAudioMusic(), 0.001f, 1.0f));
                masterOverlayRect = new Rect(
                    overlayOffsetX,
                    bannerY + overlayOffsetY,
                    scrollbarOverlayWidth,
                    scrollbarOverlayHeight
                );
                GUI.DrawTexture(masterOverlayRect, scrollbarOverlay);

                // SFX

                bannerY += bannerOffset;
                Rect sfxVolumeRect = new Rect(
                    bannerX,
                    bannerY,
                    bannerWidth,
                    bannerHeight
                );
                GUI.DrawTexture(sfxVolumeRect, miniVolumeMid);
                DisplayLabel(labelOffsetX, bannerY + labelOffsetY, ui.settingsAudioSFXText, ui.miniCenteredStyleSmall);
                masterRect = new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth * PosPrefsManager.GetAudioSFX(),
                    scrollBarHeight
                );
                GUI.DrawTexture(masterRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
                PosPrefsManager.SetAudioSFX(GUI.HorizontalSlider(new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth,
                    scrollBarHeight
                ), PosPrefsManager.GetAudioSFX(), 0.001f, 1.0f));
                masterOverlayRect = new Rect(
                    overlayOffsetX,
                    bannerY + overlayOffsetY,
                    scrollbarOverlayWidth,
                    scrollbarOverlayHeight
                );
                GUI.DrawTexture(masterOverlayRect, scrollbarOverlay);

                // Voices

                bannerY += bannerOffset;
                Rect voiceVolumeRect = new Rect(
                    bannerX,
                    bannerY,
                    bannerWidth,
                    bannerHeight
                );
                GUI.DrawTexture(voiceVolumeRect, miniVolumeBottom);
                DisplayLabel(labelOffsetX, bannerY + labelOffsetY, ui.settingsAudioVoicesText, ui.miniCenteredStyleSmall);
                masterRect = new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth * PosPrefsManager.GetAudioVoices(),
                    scrollBarHeight
                );
                GUI.DrawTexture(masterRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
                PosPrefsManager.SetAudioVoices(GUI.HorizontalSlider(new Rect(
                    scrollBarOffsetX,
                    bannerY + scrollBarOffsetY,
                    scrollBarWidth,
                    scrollBarHeight
                ), PosPrefsManager.GetAudioVoices(), 0.001f, 1.0f));
                masterOverlayRect = new Rect(
                    overlayOffsetX,
                    bannerY + overlayOffsetY,
                    scrollbarOverlayWidth,
                    scrollbarOverlayHeight
                );
                GUI.DrawTexture(masterOverlayRect, scrollbarOverlay);

                UnsetScrollbarStyle();
            }

            // Hovering swaps in the lit arrow and the brighter label style. Clicking leaves the
            // mini panel for the full-screen MAIN screen of the menu type isStartMenu selects.
            SetGUIAlpha(miniAlphaStates[5]);
            Rect arrowRect = new Rect(
                windowRect.x + 7f * scaleFactor,
                closeLabelRect.y,
                ((Texture)miniArrowOff).width * scaleFactor,
                ((Texture)miniArrowOff).height * scaleFactor
            );
            GUIStyle arrowStyle = ui.miniCenteredStyleSmallFaded;
            if (arrowRect.Contains(mousePos)) {
                GUI.DrawTexture(arrowRect, miniArrowOn);

                arrowStyle = ui.miniCenteredStyleSmall;
                if (InterpretButton(arrowRect)) {
                    currentScreen = MenuScreen.MAIN;
                    OnResolutionChange();
                }
            } else {
                GUI.DrawTexture(arrowRect, miniArrowOff);
            }
            DisplayLabel(
                arrowRect.center.x + 3f * scaleFactor,
                arrowRect.center.y,
                ui.mainMenuText, arrowStyle,
                true, true);
            RestoreGUIAlpha();

            SetGUIAlpha(miniAlphaStates[6]);
            float logoWidth = ((Texture)miniMoebiusLogo).width * scaleFactor;
            float logoHeight = ((Texture)miniMoebiusLogo).height * scaleFactor;
            // The logo sits above the arrow and settles 10 scaled units downward as stage 6 fades
            // in.
            Rect logoRect = new Rect(
                windowRect.center.x - logoWidth / 2f,
                arrowRect.y - (10f * (1 - miniAlphaStates[6]) + 15f) * scaleFactor,
                logoWidth,
                logoHeight
            );
            GUI.DrawTexture(logoRect, miniMoebiusLogo);
            RestoreGUIAlpha();

            SetGUIAlpha(miniAlphaStates[7]);
            float pausedBarWidth = ((Texture)miniPausedBar).width * scaleFactor;
            float pausedBarHeight = ((Texture)miniPausedBar).height * scaleFactor;
            Rect pausedBarRect = new Rect(
                windowRect.center.x - pausedBarWidth / 2f,
                windowRect.center.y + 320f * scaleFactor,
                pausedBarWidth,
                pausedBarHeight
            );
            GUI.DrawTexture(pausedBarRect, miniPausedBar);
            RestoreGUIAlpha();

            // The paused text pulses only after the last stage has finished; Clamp01 in Update
            // makes an exact 1 reachable.
            if (miniAlphaStates[7] == 1) {
                float alpha = GetSinAlpha();
                SetGUIAlpha(alpha);
                DisplayLabel(
                    pausedBarRect.center.x, pausedBarRect.center.y,
                    ui.pausedText, ui.miniCenteredStyleTiny,
                    true, true);
                RestoreGUIAlpha();
            }
        } else {
            // Full-screen branch. MAIN draws the fixed background, and other screens draw a random
            // one. Options stack downward from a fixed x, each placed below the previous one's
            // returned height plus a 20-unit gap.
            if (currentScreen == MenuScreen.MAIN) {
                GUI.DrawTexture(fullScreenRect, blackBackground);
                DrawWideScreenImage(mainBackground, false);

                float labelX = backgroundRect.x + 725f * xScaleFactor;
                float labelYDiff = 20f * xScaleFactor;

                // Title-screen option set, starting 35 scaled units below the background center.
                if (isStartMenu) {
                    float labelY = backgroundRect.center.y + 35f * xScaleFactor;

                    Rect eComicRect = DisplayLabel(labelX, labelY, ui.eComicText, ui.centeredStyle32, true, true);
                    if (InterpretButton(eComicRect)) {
                        currentScreen = MenuScreen.ECOMIC;
                        saveLoadScrollbarPosition = new Vector2(0, 0);
                        currentPage = 1;

                        SelectRandomBackground();
                        OnResolutionChange();
                    }
                    labelY += eComicRect.height + labelYDiff;

                    Rect newGameRect = DisplayLabel(labelX, labelY, ui.newGameText, ui.centeredStyle32, true, true);
                    if (InterpretButton(newGameRect)) {
                        // A new game fades to black over three seconds and loads the start level
                        // by Invoke when the fade ends; the scene names go into the global context
                        // first. From the title screen the music is kept. With no start level,
                        // only an error is logged.
                        if (startLevelName != null) {
                            SaveGame.IsNewGame = true;  //mark this as a new game
                            isFading = true;
                            PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
                            PosScript.GlobalContext.Set<string>("CurrentScene", startLevelName);
                            destroyMusicOnNewGame = false;
                            // Invoke finds the method by name, so these strings must match the
                            // Load*Level method names exactly.
                            Invoke("LoadNewLevel", 3f);
                            screenFader.FadeOut(Color.black, 3f);
                        } else {
                            Debug.LogError("No start level set!");
                        }
                    }
                    labelY += newGameRect.height + labelYDiff;

                    Rect loadGameRect = DisplayLabel(labelX, labelY, ui.loadGameText, ui.centeredStyle32, true, true);
                    if (InterpretButton(loadGameRect)) {
                        OpenLoadScreen();
                    }
                    labelY += loadGameRect.height + labelYDiff;

                    Rect cutscenesRect = DisplayLabel(labelX, labelY, ui.cutscenesText, ui.centeredStyle32, true, true);
                    if (InterpretButton(cutscenesRect)) {
                        cutsceneScrollbarPosition = new Vector2(0, 0);
                        selectedCutscene = null;
                        currentScreen = MenuScreen.CUTSCENES;
                        SelectRandomBackground();
                        OnResolutionChange();
                    }
                    labelY += cutscenesRect.height + labelYDiff;

                    Rect settingsRect = DisplayLabel(labelX, labelY, ui.settingsText, ui.centeredStyle32, true, true);
                    if (InterpretButton(settingsRect)) {
                        currentScreen = MenuScreen.SETTINGS;
                        currentSettingsScreen = SettingsScreen.GAMEPLAY;

                        SelectRandomBackground();
                        OnResolutionChange();
                    }
                    labelY += settingsRect.height + labelYDiff;

                    Rect endCreditsRect = DisplayLabel(labelX, labelY, ui.gameCreditsText, ui.centeredStyle32, true, true);
                    if (InterpretButton(endCreditsRect)) {
                        isFading = true;
                        PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
                        PosScript.GlobalContext.Set<string>("CurrentScene", "EndCredits");
                        destroyMusicOnNewGame = false;
                        Invoke("LoadEndCreditsLevel", 3f);
                        screenFader.FadeOut(Color.black, 3f);
                    }
                    labelY += settingsRect.height + labelYDiff;

                    // Quitting goes through the exit prompt below rather than quitting at once.
                    Rect quitRect = DisplayLabel(labelX, labelY, ui.quitText, ui.centeredStyle32, true, true);
                    if (InterpretButton(quitRect)) {
                        overlayVisible = true;
                        showExitPrompt = true;
                    }
                } else {
                    // In-game option set, starting 90 scaled units below center: new game plus
                    // behind a prompt, return to game, save, load, settings and return to title.
                    float labelY = backgroundRect.center.y + 90f * xScaleFactor;

                    Rect newGameRect = DisplayLabel(labelX, labelY, ui.newGamePlusText, ui.centeredStyle32, true, true);
                    if (InterpretButton(newGameRect)) {
                        overlayVisible = true;
                        showNewGamePrompt = true;
                    }
                    labelY += newGameRect.height + labelYDiff;

                    Rect returnToGameRect = DisplayLabel(labelX, labelY, ui.returnToGameText, ui.centeredStyle32, true, true);
                    // The menu trigger is checked here too, so pressing it again closes the menu.
                    if (InterpretButton(returnToGameRect) || PosGuiLayers.CheckMainMenuTrigger()) {
                        Dismiss();
                    }
                    labelY += returnToGameRect.height + labelYDiff;

                    // When saving is disabled or the cellphone is open, the label is drawn grey
                    // and no click is tested. It still takes its row, so the options below keep
                    // their positions.
                    Rect saveGameRect = new Rect(0, 0, 0, 0);
                    if (!PosGuiLayers.IsSavingDisabled && !((IMoeInterfaceManager)LogicManager.InterfaceManager).Cellphone.IsOpen()) {
                        saveGameRect = DisplayLabel(labelX, labelY, ui.saveGameText, ui.centeredStyle32, true, true);
                        if (InterpretButton(saveGameRect)) {
                            OpenSaveScreen();
                        }
                        labelY += saveGameRect.height + labelYDiff;
                    } else {
                        saveGameRect = DisplayLabel(labelX, labelY, ui.saveGameText, ui.greyCenteredStyle32, true, true);
                        labelY += saveGameRect.height + labelYDiff;
                    }

                    Rect loadGameRect = DisplayLabel(labelX, labelY, ui.loadGameText, ui.centeredStyle32, true, true);
                    if (InterpretButton(loadGameRect)) {
                        OpenLoadScreen();
                    }
                    labelY += loadGameRect.height + labelYDiff;

                    Rect settingsRect = DisplayLabel(labelX, labelY, ui.settingsText, ui.centeredStyle32, true, true);
                    if (InterpretButton(settingsRect)) {
                        currentScreen = MenuScreen.SETTINGS;
                        currentSettingsScreen = SettingsScreen.GAMEPLAY;

                        SelectRandomBackground();
                        OnResolutionChange();
                    }
                    labelY += settingsRect.height + labelYDiff;

                    Rect returnToTitleRect = DisplayLabel(labelX, labelY, ui.returnToTitleText, ui.centeredStyle32, true, true);
                    if (InterpretButton(returnToTitleRect)) {
                        overlayVisible = true;
                        showReturnToTitlePrompt = true;
                    }
                }
            } else {
                // The whole screen is filled black first, so any area outside the background image
                // stays black.
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackground);
                DrawWideScreenImage(randomBackground, false);

                // The logo rect is placed in the background's top-right corner and is used only to
                // position the panel. The 755 by 746 settings panel is centered halfway between
                // the background's left edge and the logo's left edge.
                if (currentScreen == MenuScreen.SETTINGS) {
                    float pad = 10f * xScaleFactor;
                    float exitH = 40f * xScaleFactor;
                    float logoW = ((Texture)logo).width * xScaleFactor;
                    float logoH = ((Texture)logo).height * xScaleFactor;
                    Rect logoRect = new Rect(
                        backgroundRect.x + backgroundRect.width - logoW - exitH,
                        backgroundRect.y + exitH,
                        logoW,
                        logoH
                    );

                    float w = 755f * xScaleFactor;
                    float h = 746f * xScaleFactor;
                    contentRect = new Rect(
                        (backgroundRect.x + logoRect.x - w) / 2f,
                        backgroundRect.y + (backgroundRect.height - h) / 2f,
                        w,
                        h
                    );
                    GUI.DrawTexture(contentRect, contentFill);

                    float bW = ((Texture)exitButton).width * xScaleFactor;
                    float bH = ((Texture)exitButton).height * xScaleFactor;
                    Rect exitButtonRect = new Rect(
                        contentRect.x + contentRect.width - bW - pad,
                        contentRect.y + pad,
                        bW,
                        bH
                    );
                    GUI.DrawTexture(exitButtonRect, exitButton);
                    if (InterpretButton(exitButtonRect)) {
                        currentScreen = MenuScreen.MAIN;
                        OnResolutionChange();
                    }
                } else if (currentScreen == MenuScreen.CUTSCENES) {
                    DrawCutscenes();
                }
            }

            // Prompts are drawn after the screen content so they appear on top.
            // DrawConfirmationWindow returns 1 for yes, 0 for no and 2 while unanswered, and only
            // 0 or 1 closes a prompt. This in-game new-game path destroys the music, unlike the
            // title-screen one.
            if (showNewGamePrompt) {
                int option = DrawConfirmationWindow(ui.newGamePromptText);
                if (option == 1) {
                    // Without a start level the prompt stays open and only an error is logged.
                    if (startLevelName != null) {
                        showNewGamePrompt = false;
                        overlayVisible = false;

                        SaveGame.IsNewGame = true;  //mark this as a new game
                        isFading = true;
                        PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
                        PosScript.GlobalContext.Set<string>("CurrentScene", startLevelName);
                        destroyMusicOnNewGame = true;
                        Invoke("LoadNewLevel", 3f);
                        screenFader.FadeOut(Color.black, 3f);
                    } else {
                        Debug.LogError("No start level set!");
                    }
                }
                if (option == 0) {
                    showNewGamePrompt = false;
                    overlayVisible = false;
                }
            }

            // Returning to the title marks a new game and loads the splash level after the same
            // three-second fade.
            if (showReturnToTitlePrompt) {
                int option = DrawConfirmationWindow(ui.returnToTitlePromptText);
                if (option == 1) {
                    showReturnToTitlePrompt = false;
                    overlayVisible = false;

                    SaveGame.IsNewGame = true;  //mark this as a new game
                    isFading = true;
                    PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
                    PosScript.GlobalContext.Set<string>("CurrentScene", splashLevelName);
                    destroyMusicOnNewGame = true;
                    Invoke("LoadSplashLevel", 3f);
                    screenFader.FadeOut(Color.black, 3f);
                }
                if (option == 0) {
                    showReturnToTitlePrompt = false;
                    overlayVisible = false;
                }
            }

            if (showExitPrompt) {
                int option = DrawConfirmationWindow(ui.exitPromptText);
                if (option == 1) {
                    // Yes quits immediately; no fade is run.
                    Application.Quit();
                }
                if (option == 0) {
                    showExitPrompt = false;
                    overlayVisible = false;
                }
            }

            // Screen content with its own controls is drawn last. The title-level prompts above
            // are raised only from MAIN, so they are never shown at the same time as these
            // screens.
            switch (currentScreen) {
                case MenuScreen.LOAD:
                    DrawSaveLoad(false);
                    break;
                case MenuScreen.SAVE:
                    DrawSaveLoad(true);
                    break;
                case MenuScreen.ECOMIC:
                    DrawEComic();
                    break;
                case MenuScreen.SETTINGS:
                    DrawSettings();
                    break;
            }
        }

        // Uses the mouse event whenever a press or release was seen, even if no button took it, so
        // GUI code that handles the event later in this pass sees it as used.
        if (isMouseDown || isMouseUp) {
            currentEvent.Use();
        }
    }

    /// <summary>
    /// Temporarily restyles the global skin's horizontal slider and vertical scrollbar with the
    /// menu textures, sized by pixel size times the scale factor; doubleWidth widens the vertical
    /// bar and thumb by 1.5. It copies the current styles first, and every caller pairs it with
    /// UnsetScrollbarStyle after drawing, since a second call before unsetting would copy the
    /// already-changed styles.
    /// </summary>
    private void SetScrollbarStyle(bool doubleWidth = false) {
		float scaleFactor = PosUiFitter.GetXScaleFactor();
        oldHorizontalSliderStyle = new GUIStyle(GUI.skin.horizontalSlider);
        oldHorizontalSliderThumbStyle = new GUIStyle(GUI.skin.horizontalSliderThumb);

        GUI.skin.horizontalSlider.normal.background = horizontalScrollbar;
        GUI.skin.horizontalSlider.fixedHeight = ((Texture)horizontalScrollbar).height * scaleFactor;
        GUI.skin.horizontalSliderThumb.normal.background = horizontalScrollbarThumb;
        GUI.skin.horizontalSliderThumb.hover.background = horizontalScrollbarThumb;
        GUI.skin.horizontalSliderThumb.active.background = horizontalScrollbarThumb;
        GUI.skin.horizontalSliderThumb.fixedWidth = ((Texture)horizontalScrollbarThumb).width * scaleFactor;
        GUI.skin.horizontalSliderThumb.fixedHeight = ((Texture)horizontalScrollbarThumb).height * scaleFactor;

        oldVerticalScrollStyle = new GUIStyle(GUI.skin.verticalScrollbar);
        oldVerticalScrollThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);

        GUI.skin.verticalScrollbar.normal.background = verticalScrollbar;
        GUI.skin.verticalScrollbar.fixedWidth = ((Texture)verticalScrollbar).width * scaleFactor * (doubleWidth ? 1.5f : 1.0f);
        GUI.skin.verticalScrollbarThumb.normal.background = verticalScrollbarThumb;
        GUI.skin.verticalScrollbarThumb.fixedWidth = ((Texture)verticalScrollbarThumb).width * scaleFactor * (doubleWidth ? 1.5f : 1.0f);
    }

    /// <summary>
    /// Puts back the skin styles SetScrollbarStyle saved, so other GUI code sees the original
    /// sliders and scrollbars.
    /// </summary>
    private void UnsetScrollbarStyle() {
        GUI.skin.horizontalSlider = oldHorizontalSliderStyle;
        GUI.skin.horizontalSliderThumb = oldHorizontalSliderThumbStyle;
        GUI.skin.verticalScrollbar = oldVerticalScrollStyle;
        GUI.skin.verticalScrollbarThumb = oldVerticalScrollThumbStyle;
    }

    /// <summary>
    /// Keeps the current tint's RGB and replaces only alpha. It must be paired with RestoreGUIAlpha
    /// before the next call.
    /// </summary>
    private void SetGUIAlpha(float alpha) {
        guiColor = GUI.color;
        GUI.color = new Color(guiColor.r, guiColor.g, guiColor.b, alpha);
    }

    private void RestoreGUIAlpha() {
        GUI.color = guiColor;
    }

    /// <summary>
    /// Pulses between 0 and 1 on real time, so it keeps moving even when Time.timeScale is zero.
    /// sin(2t) completes one cycle every π seconds, about 3.14.
    /// </summary>
    private float GetSinAlpha() {
        return Mathf.Clamp01(Mathf.Sin(Time.realtimeSinceStartup * 2f) * 0.5f + 0.5f);
    }

    /// <summary>
    /// Opens the full-screen save screen with a fresh list, scroll at the top and no selection. It
    /// loads textures itself because the save hotkey path calls it before OnGUI's own check.
    /// </summary>
    private void OpenSaveScreen() {
        if (mainBackground == null) {
            LoadTextures();
        }

        saveLoadScrollbarPosition = new Vector2(0, 0);
        selectedSaveGame = null;
        reloadSavedGamesList = true;
        currentScreen = MenuScreen.SAVE;

        SelectRandomBackground();
        OnResolutionChange();
    }

    /// <summary>
    /// Same as OpenSaveScreen for the load screen.
    /// </summary>
    private void OpenLoadScreen() {
        if (mainBackground == null) {
            LoadTextures();
        }

        saveLoadScrollbarPosition = new Vector2(0, 0);
        selectedSaveGame = null;
        reloadSavedGamesList = true;
        currentScreen = MenuScreen.LOAD;

        SelectRandomBackground();
        OnResolutionChange();
    }

    /// <summary>
    /// Starts loading a named save from outside the menu. It records the name and starts a fade if
    /// one is not complete; Update performs the load once the fader reports faded out.
    /// </summary>
    public void Load(string saveName) {
        loadGameName = saveName;

        if (!LogicManager.InterfaceManager.ScreenFader.IsFadedOut()) {
            LogicManager.InterfaceManager.ScreenFader.FadeOut();
        }
    }

    /// <summary>
    /// Loading happens in two steps. SaveGame.Load runs once the screen is faded out, and its
    /// result marks level data as pending. SaveGame.LoadData then runs on the first frame when no
    /// level is loading.
    /// </summary>
    public void Update() {
        if (loadGameName != null && LogicManager.InterfaceManager.ScreenFader.IsFadedOut()) {
            isLoading = SaveGame.Load(loadGameName);
            loadGameName = null;
            Dismiss();
        }

        if (isLoading && !Application.isLoadingLevel) {
            SaveGame.LoadData();
            isLoading = false;
        }

        // Runs every frame, open or not, so the panel slides in or out at saveLoadSpeed.
        saveLoadState = Mathf.Clamp01(saveLoadState + saveLoadSpeed * Time.deltaTime);

        // Play time grows only while the menu is closed, by Time.deltaTime, which Time.timeScale
        // scales.
        if (!isOpen) {
            PosMoeSaveElements saveData = LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements;
            saveData.SaveElements.totalTimePlayed += Time.deltaTime;
        } else {
            // Stage x advances only once stage x − 1 is exactly 1. Each stage grows by deltaTime /
            // speed, so stage 0 with speed 0.25 at 60 frames per second adds about 0.067 per frame
            // and finishes in 15 frames.
            for (int x = 0; x < miniAlphaStates.Length; x++) {
                if (x == 0 || miniAlphaStates[x - 1] == 1) {
                    miniAlphaStates[x] = Mathf.Clamp01(miniAlphaStates[x] + Time.deltaTime / miniAlphaSpeeds[x]);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine started after a save. It waits one end-of-frame per step until screenshotNextFrame
    /// reaches 10, then one more, for 11 frames in total from zero. It then saves the screenshot
    /// under the name from SaveGame.Save, resets its counter and clears HideOverlayGUI, which the
    /// save step set before starting it.
    /// </summary>
    public IEnumerator TriggerScreenshot() {
        while(screenshotNextFrame < 10) {
            screenshotNextFrame++;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        SaveGame.SaveScreenshot(newSaveScreenshotName, 0.12f);
        newSaveScreenshotName = null;
        screenshotNextFrame = 0;
        PosGuiLayers.HideOverlayGUI = false;
    }

    /// <summary>
    /// Destroys every cached save screenshot and empties the map, so UpdateSaveGameTextures must
    /// run again before any are shown.
    /// </summary>
    private void ClearSaveGameTextures() {
        foreach (Texture2D texture in saveGameTextures.Values) {
            if (texture != null) {
                Destroy(texture);
            }
        }
        saveGameTextures.Clear();
    }

    /// <summary>
    /// Runs through Invoke with zero delay, so it executes in a later update rather than inside the
    /// GUI pass that scheduled it. It walks a copy of saveGames and stores a fresh screenshot for
    /// each name, adding or replacing. loadingTextures is raised meanwhile so DrawSaveLoad draws no
    /// screenshots, and the lock stops two runs from interleaving.
    /// </summary>
    private void UpdateSaveGameTextures() {
        lock (saveGameTexturesLock) {
            loadingTextures = true;
            List<SaveGameInfo> localSaveGames = new List<SaveGameInfo>();
            localSaveGames.AddRange(saveGames);
            foreach (SaveGameInfo saveGame in localSaveGames) {
                if (!saveGameTextures.ContainsKey(saveGame.name)) {
                    saveGameTextures.Add(saveGame.name, SaveGame.ScreenshotFor(saveGame.name));
                } else {
                    saveGameTextures[saveGame.name] = SaveGame.ScreenshotFor(saveGame.name);
                }
            }
            loadingTextures = false;
        }
    }

    /// <summary>
    /// Draws the shared save/load panel: two tabs, a scrolling list of saves with screenshot, name,
    /// chapter, score, play time and timestamp, the Save or Load, Delete and Cancel buttons, and
    /// any delete, name or overwrite prompt. isSave picks the panel, the tab styles and whether a
    /// New Slot placeholder heads the list. Both the full-screen and mini screens use it, and
    /// Cancel returns to MAIN or MINIMAIN to match.
    /// </summary>
    private void DrawSaveLoad(bool isSave) {
        float screenshotPad = 4f * xScaleFactor;
        float savedGameHSpacing = 6f * xScaleFactor;
        float arrowVertSpacing = 30f * xScaleFactor;


        // The panel sits 100 scaled units left of the background center and is centered
        // vertically; the tab rects cover its top strip for click-testing.
        float panelW = ((Texture)savePanel).width * xScaleFactor;
        float panelH = ((Texture)savePanel).height * xScaleFactor;
        Rect saveLoadRect = new Rect(
            backgroundRect.center.x - 100f * xScaleFactor,
            backgroundRect.center.y - panelH / 2f,
            panelW,
            panelH
        );
        Rect saveTabRect = new Rect(
            saveLoadRect.x,
            saveLoadRect.y,
            500f * xScaleFactor,
            68f * xScaleFactor
        );
        Rect loadTabRect = new Rect(
            saveTabRect.xMax + 2 * xScaleFactor,
            saveTabRect.y,
            470f * xScaleFactor,
            saveTabRect.height
        );

        // The local greyCenteredStyle30 starts as the bright style and turns grey only when
        // saving, while centeredStyle30 turns grey only when loading. So each mode greys the other
        // tab's title.
        GUIStyle centeredStyle30 = ui.centeredStyle30;
        GUIStyle greyCenteredStyle30 = ui.centeredStyle30;

        if (isSave) {
            GUI.DrawTexture(saveLoadRect, savePanel);
            if (currentScreen == MenuScreen.MINISAVE) {
                DisplayLabel(
                    saveTabRect.center.x,
                    saveTabRect.y - 40f * xScaleFactor,
                    ui.saveGameHelpText,
                    ui.mavenPrompt, true, true);
            }
            greyCenteredStyle30 = ui.greyCenteredStyle30;
        } else {
            GUI.DrawTexture(saveLoadRect, loadPanel);
            DisplayLabel(
                loadTabRect.center.x,
                loadTabRect.y - 40 * xScaleFactor,
                ui.loadGameHelpText,
                ui.mavenPrompt, true, true);
            centeredStyle30 = ui.greyCenteredStyle30;
        }
        DisplayLabel(saveLoadRect.x + 250f * xScaleFactor, saveLoadRect.y + 40f * xScaleFactor, ui.saveGameText, centeredStyle30, true, true);
        DisplayLabel(saveLoadRect.x + 740f * xScaleFactor, saveLoadRect.y + 40f * xScaleFactor, ui.loadGameText, greyCenteredStyle30, true, true);
        // On a reload request the list is refetched and reversed. On the save screen a placeholder
        // named New Slot goes first; its name has no underscore, so it shows the translated
        // NewSlot text, and index 0 later means save to a new slot. The Invoke fetches
        // screenshots.
        if (reloadSavedGamesList) {
            selectedSaveGame = null;
            saveGames = SaveGame.SaveGames;
            saveGames.Reverse();
            if (isSave) {
                saveGames.Insert(0, new SaveGameInfo("New Slot", System.DateTime.Now));
            }
            Invoke("UpdateSaveGameTextures", 0);
            reloadSavedGamesList = false;
        }

        // Switching to the save tab needs the in-game menu with saving enabled. A mini screen
        // stays mini and a full-screen one stays full-screen, and the list reloads with no
        // selection.
        if (!isStartMenu && currentScreen != MenuScreen.MINISAVE && currentScreen != MenuScreen.SAVE &&
                !PosGuiLayers.IsSavingDisabled && InterpretButton(saveTabRect)) {
            if (currentScreen == MenuScreen.MINILOAD) {
                currentScreen = MenuScreen.MINISAVE;
            } else {
                currentScreen = MenuScreen.SAVE;
            }
            saveLoadScrollbarPosition = new Vector2(0, 0);
            selectedSaveGame = null;
            reloadSavedGamesList = true;
        }

        // The load tab works from any save screen, including on the title menu, with the same mini
        // or full-screen mapping.
        if (currentScreen != MenuScreen.MINILOAD && currentScreen != MenuScreen.LOAD && InterpretButton(loadTabRect)) {
            if (currentScreen == MenuScreen.MINISAVE) {
                currentScreen = MenuScreen.MINILOAD;
            } else {
                currentScreen = MenuScreen.LOAD;
            }
            saveLoadScrollbarPosition = new Vector2(0, 0);
            selectedSaveGame = null;
            reloadSavedGamesList = true;
        }

        SetScrollbarStyle(false);
        // Reserves the thumb width plus 15 scaled units beside the content for the scrollbar.
        float verticalScrollbarWidth = GUI.skin.verticalScrollbarThumb.fixedWidth + 15f * xScaleFactor;
        Rect savedGamesRect = new Rect(
            saveLoadRect.x + 20f * xScaleFactor,
            saveLoadRect.y + 80 * xScaleFactor,
            900 * xScaleFactor + verticalScrollbarWidth,
            460 * xScaleFactor
        );
        // Keeps the content at least as tall as the view before the first measurement exists.
        if (saveLoadFullHeight < savedGamesRect.height) {
            saveLoadFullHeight = savedGamesRect.height;
        }
        // ScrollFromInput adjusts the position first. The position returned by BeginScrollView,
        // which follows scrollbar dragging, is kept only while the mouse is active and no fade,
        // prompt or earlier button has taken the event.
        saveLoadScrollbarPosition = PosGuiLayers.ScrollFromInput(savedGamesRect, saveLoadScrollbarPosition, saveLoadFullHeight);
        Vector2 newSaveLoadScrollPosition = GUI.BeginScrollView(
             savedGamesRect,
             saveLoadScrollbarPosition,
             new Rect(0, 0, savedGamesRect.width - verticalScrollbarWidth, saveLoadFullHeight)
        );
        if (!saveLoadScrollbarPosition.Equals(newSaveLoadScrollPosition) && !isFading && !overlayVisible && !usedEvent) {
            if (isMouseUp || isMouseDown || isMouseHeldDown) {
                cursorManager.EnableHoverGUIFlag(gameObject);
                saveLoadScrollbarPosition = newSaveLoadScrollPosition;
            }
        }

        float height = 0;
        float width = savedGamesRect.width - verticalScrollbarWidth;
        float screenshotW = ((Texture)screenshotOutline).width * xScaleFactor;
        float screenshotH = ((Texture)screenshotOutline).height * xScaleFactor;
        float dividerW = ((Texture)divider).width * xScaleFactor;
        float dividerH = ((Texture)divider).height * xScaleFactor;
        // Rects inside the scroll view are local to its content, while mousePos is in screen GUI
        // coordinates. Adding the view origin and subtracting the scroll offset lets
        // InterpretButton compare them: a view at (300, 200) scrolled down 150 maps local y 400 to
        // screen y 450.
        Vector2 scrollPosAdjustment = new Vector2(savedGamesRect.x, savedGamesRect.y) - saveLoadScrollbarPosition;
        foreach (SaveGameInfo saveGame in saveGames) {
            // Entries whose names start with AutoSave are not listed, so they cannot be selected,
            // loaded, overwritten or deleted here.
            if (saveGame.name.StartsWith("AutoSave")) {
                continue;
            }
            Rect screenshotRect = new Rect(
                0,
                height,
                screenshotW,
                screenshotH
            );
            if (!loadingTextures && saveGameTextures.ContainsKey(saveGame.name) && saveGameTextures[saveGame.name] != null) {
                Rect paddedRect = new Rect(
                    screenshotRect.x + screenshotPad,
                    screenshotRect.y + screenshotPad,
                    screenshotRect.width - 2 * screenshotPad,
                    screenshotRect.height - 2 * screenshotPad
                );
                GUI.DrawTexture(paddedRect, (Texture2D)saveGameTextures[saveGame.name]);
            }
            GUI.DrawTexture(screenshotRect, screenshotOutline);

            string saveDisplayNumber = string.Empty;
            string saveDisplayName = string.Empty;
            string saveDisplayExtra = string.Empty;
            // A name like 012_Harbor shows as "#012 - Harbor": the part before the first
            // underscore is the slot number and everything after it is the display name. A name
            // without an underscore, like the placeholder, shows only the translated NewSlot text.
            if (saveGame.name.Contains("_")) {
                saveDisplayNumber = saveGame.name.Split('_')[0];
                saveDisplayExtra = "#" + saveDisplayNumber + " - ";
            } else {
                saveDisplayName = GetText("NewSlot");
            }
            if (saveGame.name.StartsWith(saveDisplayNumber + "_") && saveGame.name.Length > saveDisplayNumber.Length + 1) {
                saveDisplayName = saveGame.name.Substring(saveDisplayNumber.Length + 1);
            }

            Rect saveRect = new Rect(
                screenshotW + screenshotPad,
                height,
                width - screenshotW - screenshotPad,
                screenshotH
            );
            if (selectedSaveGame != null && selectedSaveGame == saveGame) {
                GUI.DrawTexture(saveRect, selectionFill);
            }
            Rect nameRect = DisplayLabel(saveRect.x + 10 * xScaleFactor, height + screenshotPad, new GUIContent(saveDisplayExtra + saveDisplayName), ui.ulStyle26);

            // Chapter, score, play time and timestamp appear only when the save's custom data is a
            // PosMoeSaveElementsObject; otherwise the row shows just its name.
            PosMoeSaveElementsObject saveGameInfo = saveGame.customSaveElementsObject as PosMoeSaveElementsObject;
            if (saveGameInfo != null) {
                string chapterScoreTimeStr = GetText("Chapter") + ": " + saveGameInfo.chapter + "  " + GetText("Score") + ": " + saveGameInfo.score + "  " + GetText("Playtime") + ": " + GetFormattedTotalTime(saveGameInfo.totalTimePlayed);
                Rect chapterScoreTimeRect = DisplayLabel(nameRect.x, nameRect.yMax + 15 * xScaleFactor, new GUIContent(chapterScoreTimeStr), ui.mavenInfo);
                // Month, day, two-digit year, then 12-hour time followed by the current culture's
                // AM or PM designator.
                string datetimeStr = saveGame.timestamp.ToString("MM/dd/yy hh:mmtt");
                DisplayLabel(chapterScoreTimeRect.x, chapterScoreTimeRect.yMax + 15 * xScaleFactor, new GUIContent(datetimeStr), ui.mavenInfo);
            }

            // Rows react to clicks only while the pointer is inside the visible list area, so rows
            // scrolled out of view cannot be picked past the panel edges.
            if (savedGamesRect.Contains(mousePos)) {
                if (InterpretButton(saveRect, false, scrollPosAdjustment) || InterpretButton(screenshotRect, false, scrollPosAdjustment)) {
                    selectedSaveGame = saveGame;
                }
            }

            // Each row advances the layout by its height, a 6-unit gap, the divider and another
            // 6-unit gap.
            height += saveRect.height + savedGameHSpacing;

            Rect dividerRect = new Rect(
                saveRect.center.x - dividerW / 2f,
                height,
                dividerW,
                dividerH
            );
            GUI.DrawTexture(dividerRect, divider);

            height += dividerH + savedGameHSpacing;
        }
        // Recorded for the next pass's scroll view content height.
        saveLoadFullHeight = height;
        GUI.EndScrollView();
        UnsetScrollbarStyle();

        float buttonW = ((Texture)genericButtonOn).width * xScaleFactor;
        float buttonH = ((Texture)genericButtonOn).height * xScaleFactor;
        Rect loadOrSaveRect = new Rect(
            saveLoadRect.x + 46f * xScaleFactor,
            saveLoadRect.yMax - 120 * xScaleFactor,
            buttonW,
            buttonH
        );
        if (loadOrSaveRect.Contains(mousePos)) {
            GUI.DrawTexture(loadOrSaveRect, genericButtonOn);
        } else {
            GUI.DrawTexture(loadOrSaveRect, genericButtonOff);
        }
        if (isSave) {
            DisplayLabel(
                loadOrSaveRect.x + loadOrSaveRect.width / 2f,
                loadOrSaveRect.y + loadOrSaveRect.height / 2f,
                ui.saveText, ui.centeredStyle30,
                true, true
            );
            if (InterpretButton(loadOrSaveRect)) {
                // With nothing or the placeholder selected, the new prefix is one more than the
                // highest numeric prefix, padded to three digits: with 001_Dock and 007_Pier it
                // becomes 008. Names whose first part is not a number, such as the placeholder,
                // are skipped by the catch, and AutoSave names are skipped first. Numbers above
                // 999 keep all their digits.
                if (selectedSaveGame == null || selectedSaveGame == saveGames[0]) {
                    int highNum = 0;
                    foreach (SaveGameInfo saveGame in saveGames) {
                        string num = saveGame.name.Split('_')[0];
                        if (!num.StartsWith("AutoSave")) {
                            try {
                                int parsedNum = int.Parse(num);
                                if (parsedNum > highNum) {
                                    highNum = parsedNum;
                                }
                            } catch {
                                // Ignore names without a slot number
                            }
                        }
                    }
                    highNum += 1;
                    saveGameNamePrefix = highNum + string.Empty;
                    while (saveGameNamePrefix.Length < 3) {
                        saveGameNamePrefix = "0" + saveGameNamePrefix;
                    }

                } else {
                    // Overwriting an existing save keeps its slot number.
                    saveGameNamePrefix = selectedSaveGame.name.Split('_')[0];
                }
                // A new slot gets the translated scene name as default text and goes straight to
                // the name prompt. An existing save asks to overwrite first and keeps its current
                // name as the default.
                if (selectedSaveGame == null || selectedSaveGame == saveGames[0]) {
                    saveGameNameSuffix = PosTranslator.GetValue("GUI_SceneNames_" + Application.loadedLevelName, SaveGame.GetFilesafeSceneName());
                    showSavePrompt = true;
                } else {
                    saveGameNameSuffix = selectedSaveGame.name.Substring(saveGameNamePrefix.Length + 1);
                    showOverwritePrompt = true;
                }

                overlayVisible = true;
            }
        } else {
            DisplayLabel(
                loadOrSaveRect.x + loadOrSaveRect.width / 2f,
                loadOrSaveRect.y + loadOrSaveRect.height / 2f,
                ui.loadText, ui.centeredStyle30,
                true, true
            );
            // Loading needs a selection. It fades out over one second, Update does the load once
            // faded, and isFading blocks further clicks meanwhile.
            if (selectedSaveGame != null && InterpretButton(loadOrSaveRect)) {
                LogicManager.InterfaceManager.ScreenFader.FadeOut(1f);
                isFading = true;
                loadGameName = selectedSaveGame.name;
                reloadSavedGamesList = true;
            }
        }

        Rect deleteRect = new Rect(
            loadOrSaveRect.xMax + 20f * xScaleFactor,
            loadOrSaveRect.y,
            buttonW,
            buttonH
        );
        if (deleteRect.Contains(mousePos)) {
            GUI.DrawTexture(deleteRect, genericButtonOn);
        } else {
            GUI.DrawTexture(deleteRect, genericButtonOff);
        }
        DisplayLabel(
            deleteRect.x + deleteRect.width / 2f,
            deleteRect.y + deleteRect.height / 2f,
            ui.deleteText, ui.centeredStyle30,
            true, true
        );
        // Delete works for any selected save on the load screen, and on the save screen for any
        // but the placeholder at index 0.
        if (selectedSaveGame != null) {
            if (!isSave || selectedSaveGame != saveGames[0]) {
                if (InterpretButton(deleteRect)) {
                    overlayVisible = true;
                    showDeletePrompt = true;
                }
            }
        }

        Rect cancelRect = new Rect(
            deleteRect.xMax + 20f * xScaleFactor,
            deleteRect.y,
            buttonW,
            buttonH
        );
        if (cancelRect.Contains(mousePos)) {
            GUI.DrawTexture(cancelRect, genericButtonOn);
        } else {
            GUI.DrawTexture(cancelRect, genericButtonOff);
        }
        DisplayLabel(
            cancelRect.x + cancelRect.width / 2f,
            cancelRect.y + cancelRect.height / 2f,
            ui.cancelText, ui.centeredStyle30,
            true, true
        );
        // In the mini panel, Cancel plays the close sound.
        if (currentScreen == MenuScreen.MINISAVE || currentScreen == MenuScreen.MINILOAD) {
            overrideSFX = closeOptionSFX;
        }
        if (InterpretButton(cancelRect)) {
            if (currentScreen == MenuScreen.MINISAVE || currentScreen == MenuScreen.MINILOAD) {
                currentScreen = MenuScreen.MINIMAIN;
            } else {
                currentScreen = MenuScreen.MAIN;
            }
        }
        overrideSFX = null;

        // A mouse release that no button took clears the selection. Save, Load and Delete are
        // tested earlier in this pass and mark the event used, so clicking them keeps the
        // selection for their prompt.
        if (!overlayVisible && isMouseUp && !usedEvent) {
            selectedSaveGame = null;
        }

        // Yes deletes the selected save and reloads the list; either answer closes the prompt.
        if (showDeletePrompt) {
            int option = DrawConfirmationWindow(ui.deletePromptText);
            if (option == 1) {
                if (selectedSaveGame != null) {
                    SaveGame.Delete(selectedSaveGame.name);
                    reloadSavedGamesList = true;
                    selectedSaveGame = null;
                }
                showDeletePrompt = false;
                overlayVisible = false;
            }
            if (option == 0) {
                showDeletePrompt = false;
                overlayVisible = false;
            }
        }

        // Name prompt: a text field of at most 35 characters pre-filled with the suffix, plus a
        // Save button. Characters invalid in file names are removed after every edit, and an empty
        // name cannot be saved.
        if (showSavePrompt) {
            float confirmationW = 581f * xScaleFactor;
            float confirmationH = 175f * xScaleFactor;
            Rect confirmationRect = new Rect(
                backgroundRect.x + (backgroundRect.width - confirmationW) / 2f,
                backgroundRect.y + (backgroundRect.height - confirmationH) / 2f,
                confirmationW,
                confirmationH
            );
            GUI.DrawTexture(confirmationRect, contentFill);

            Rect saveInputRect = new Rect(
                confirmationRect.x + arrowVertSpacing,
                confirmationRect.y + arrowVertSpacing,
                confirmationRect.width - 2 * arrowVertSpacing,
                40 * xScaleFactor
            );
            Rect saveRect = new Rect(
                confirmationRect.center.x - buttonW / 2f,
                confirmationRect.yMax - buttonH - 10f * xScaleFactor,
                buttonW,
                buttonH
            );

            if (saveRect.Contains(mousePos)) {
                GUI.DrawTexture(saveRect, genericButtonOn);
            } else {
                GUI.DrawTexture(saveRect, genericButtonOff);
            }
            DisplayLabel(
                saveRect.center.x,
                saveRect.center.y,
                ui.saveGameText, ui.centeredStyle30,
                true, true);

            bool doSave = false;
            ui.textField = new GUIStyle(GUI.skin.textField);
            ui.textField.alignment = TextAnchor.MiddleLeft;
            ui.textField.normal.textColor = miniTextColor;
            ui.textField.hover.textColor = miniTextColor;
            ui.textField.active.textColor = miniTextColor;
            ui.textField.focused.background = inputFieldBackground;
            ui.textField.focused.textColor = miniTextColor;
            textFieldFont.ForSize(ui.textField, Mathf.CeilToInt(26 * xScaleFactor));
            // The skin's cursor color is changed only around the TextField call and restored right
            // after, so other text fields keep their own.
            Color previousCursorColor = GUI.skin.settings.cursorColor;
            GUI.skin.settings.cursorColor = miniTextColor;
            saveGameNameSuffix = GUI.TextField(
                saveInputRect,
                saveGameNameSuffix, 35,
                ui.textField);
            GUI.skin.settings.cursorColor = previousCursorColor;
            saveGameNameSuffix = PosGuiLayers.RemoveInvalidFilenameCharacters(saveGameNameSuffix);
            if (saveGameNameSuffix != string.Empty && (
                (InterpretButton(saveRect, true)
                || doSave))) {
                // SaveGame.Save returns the screenshot name. The menu then closes, HideOverlayGUI
                // is set, and TriggerScreenshot captures the image some frames later;
                // reloadSavedGamesList makes the next open show the new save.
                newSaveScreenshotName = SaveGame.Save(saveGameNamePrefix + "_" + saveGameNameSuffix);
                reloadSavedGamesList = true;
                showSavePrompt = false;
                overlayVisible = false;
                PosGuiLayers.HideOverlayGUI = true;
                Dismiss();
                StartCoroutine(TriggerScreenshot());
            }
        }

        // Yes deletes the old save and opens the name prompt, with overlayVisible still set and
        // the old slot number and name kept as defaults. No closes the prompt and clears the
        // overlay.
        if (showOverwritePrompt) {
            int option = DrawConfirmationWindow(ui.overwritePromptText);
            if (option == 1) {
                if (selectedSaveGame != null) {
                    SaveGame.Delete(selectedSaveGame.name);
                    selectedSaveGame = null;
                }
                showOverwritePrompt = false;
                showSavePrompt = true;
            }
            if (option == 0) {
                showOverwritePrompt = false;
                overlayVisible = false;
            }
        }
    }

	/// <summary>
	/// Draws the help panel. Inside the shared scroll view each section gets a header, then its
	/// images in two columns with text beside each, and a divider between sections. The content
	/// height is kept in saveLoadFullHeight for the next pass, and Cancel returns to the mini
	/// option list.
	/// </summary>
	private void DrawHowToPlay()
	{
        float screenshotPad = 4f * xScaleFactor;
        float savedGameHSpacing = 6f * xScaleFactor;
        float arrowVertSpacing = 30f * xScaleFactor;


        float panelW = ((Texture)savePanel).width * xScaleFactor;
        float panelH = ((Texture)savePanel).height * xScaleFactor;
        Rect saveLoadRect = new Rect(
            backgroundRect.center.x - 100f * xScaleFactor,
            backgroundRect.center.y - panelH / 2f,
            panelW,
            panelH
        );

        GUI.DrawTexture(saveLoadRect, savePanel);
        DisplayLabel(saveLoadRect.x + 250f * xScaleFactor, saveLoadRect.y + 40f * xScaleFactor, ui.howToPlayText, ui.centeredStyle30, true, true);

		SetScrollbarStyle(false);
        float verticalScrollbarWidth = GUI.skin.verticalScrollbarThumb.fixedWidth + 15f * xScaleFactor;
        Rect howToPlayRect = new Rect(
            saveLoadRect.x + 20f * xScaleFactor,
            saveLoadRect.y + 80 * xScaleFactor,
            900 * xScaleFactor + verticalScrollbarWidth,
            460 * xScaleFactor
        );
        if (saveLoadFullHeight < howToPlayRect.height) {
            saveLoadFullHeight = howToPlayRect.height;
        }
        saveLoadScrollbarPosition = PosGuiLayers.ScrollFromInput(howToPlayRect, saveLoadScrollbarPosition, saveLoadFullHeight);
        Vector2 newSaveLoadScrollPosition = GUI.BeginScrollView(
             howToPlayRect,
             saveLoadScrollbarPosition,
             new Rect(0, 0, howToPlayRect.width - verticalScrollbarWidth, saveLoadFullHeight)
        );
        if (!saveLoadScrollbarPosition.Equals(newSaveLoadScrollPosition) && !isFading && !overlayVisible && !usedEvent) {
            if (isMouseUp || isMouseDown || isMouseHeldDown) {
                cursorManager.EnableHoverGUIFlag(gameObject);
                saveLoadScrollbarPosition = newSaveLoadScrollPosition;
            }
        }

		float dividerW = ((Texture)divider).width * xScaleFactor;
		float dividerH = ((Texture)divider).height * xScaleFactor;
		float nextX = 0;
		float nextY = 0;
		float rowMaxHeight = 0;
		float pad = 15 * xScaleFactor;
		float width = howToPlayRect.width - verticalScrollbarWidth;

		int controlCount = 0;
		for(int i = 1; i <= tutorialCounts.Length; i++)
		{
			// Each section header is centered across the content width and word-wrapped to it, and
			// the first row starts one padding below it.
			Rect headerRect = DisplayLabel(width / 2, nextY + pad, LoadText("How_" + i), ui.tutorialHeaderStyle, true, false, true, width);

			nextY = headerRect.yMax + pad;
			rowMaxHeight = nextY;
			for(int j = 1; j <= tutorialCounts[i-1]; j++)
			{
				// Images are drawn at pixel size times the scale factor, one padding in from the
				// current cell's corner.
				Texture2D tex = tutorialTextures[i-1][j-1];
				GUIContent text = LoadText("How_" + i + "_" + j);

				Rect texRect = new Rect(nextX + pad, nextY + pad, ((Texture)tex).width * xScaleFactor, ((Texture)tex).height * xScaleFactor);
				GUI.DrawTexture(texRect, tex);

				// The sixth image of the third section puts its text below the image, wrapped to
				// the image's width, instead of beside it.
				if(i == 3 && j == 6)
				{
					Rect labelRect = DisplayLabel(texRect.x, texRect.yMax + pad, text, ui.tutorialStyle, false, false, true, texRect.width);

					rowMaxHeight = Mathf.Max(rowMaxHeight, texRect.yMax, texRect.yMax + pad + labelRect.height);
				}
				else
				{
					// Text beside an image wraps to the room left in its column, minus two
					// paddings. A left-column item's column ends at the middle of the view; a
					// right-column item's ends at the view's right edge.
					float maxWidth = 0;
					if(controlCount % 2 == 0)
					{
						maxWidth = (width / 2) - texRect.xMax - pad * 2;
					}
					else
					{
						maxWidth = width - texRect.xMax - pad * 2;		
					}

					Rect labelRect = DisplayLabel(texRect.xMax + pad, texRect.y, text, ui.tutorialStyle, false, false, true, maxWidth);

					// rowMaxHeight tracks the lowest bottom edge in the current row, whether image
					// or text, so the next row starts below the taller of the two cells.
					rowMaxHeight = Mathf.Max(rowMaxHeight, texRect.yMax, texRect.y + labelRect.height);
				}
				
				// controlCount counts placed items across all sections. After an even count the
				// next item starts a new row below the tallest cell so far; after an odd count it
				// goes to the right column.
				controlCount++;
				if(controlCount % 2 == 0)
				{
					nextX = 0;
					nextY = rowMaxHeight + pad;
					rowMaxHeight = nextY;
				}
				else
				{
					nextX = width / 2;
				}
			}

			// An odd-sized section leaves the right column empty and bumps the count to even, so
			// the next section starts in the left column. Section 1 with 7 images fills four rows
			// and ends at a count of 8.
			if(controlCount % 2 != 0)
			{
				nextX = 0;
				nextY = rowMaxHeight + pad;
				controlCount++;				
			}

			// Dividers separate sections; none follows the third and last section.
			if(i != 3)
			{
				GUI.DrawTexture(new Rect((width - dividerW) / 2, nextY, dividerW, dividerH), divider);	
				nextY += dividerH + pad;
				rowMaxHeight = nextY;
			}
		}
		// The last row's bottom becomes the scroll content height for the next pass.
		saveLoadFullHeight = rowMaxHeight;

        GUI.EndScrollView();
        UnsetScrollbarStyle();

        float buttonW = ((Texture)genericButtonOn).width * xScaleFactor;
        float buttonH = ((Texture)genericButtonOn).height * xScaleFactor;
        Rect cancelRect = new Rect(
            saveLoadRect.center.x - buttonW / 2f,
            saveLoadRect.yMax - 120 * xScaleFactor,
            buttonW,
            buttonH
        );
        if (cancelRect.Contains(mousePos)) {
            GUI.DrawTexture(cancelRect, genericButtonOn);
        } else {
            GUI.DrawTexture(cancelRect, genericButtonOff);
        }
        DisplayLabel(
            cancelRect.x + cancelRect.width / 2f,
            cancelRect.y + cancelRect.height / 2f,
            ui.cancelText, ui.centeredStyle30,
            true, true
        );

        overrideSFX = closeOptionSFX;
        if (InterpretButton(cancelRect)) {
			currentScreen = MenuScreen.MINIMAIN;
		}
        overrideSFX = null;
	}

    /// <summary>
    /// Draws a centered yes/no box and reports the answer for this pass: 1 for yes, 0 for no, 2
    /// when neither was clicked. The background switches to the yes or no variant while that button
    /// is hovered. Its buttons pass isOverlay so they work while overlayVisible blocks the rest,
    /// and callers must keep calling it each pass until it returns 0 or 1.
    /// </summary>
    private int DrawConfirmationWindow(GUIContent label) {
        float confirmationW = ((Texture)confirmationNeutral).width * xScaleFactor;
        float confirmationH = ((Texture)confirmationNeutral).height * xScaleFactor;
        Rect confirmationRect = new Rect(
            backgroundRect.center.x - confirmationW / 2f,
            backgroundRect.center.y - confirmationH / 2f,
            confirmationW,
            confirmationH
        );
        Rect yesRect = new Rect(
            confirmationRect.x + 32 * xScaleFactor,
            confirmationRect.y + 71 * xScaleFactor,
            140 * xScaleFactor,
            56 * xScaleFactor
        );
        Rect noRect = new Rect(
            confirmationRect.x + 175 * xScaleFactor,
            confirmationRect.y + 71 * xScaleFactor,
            140 * xScaleFactor,
            56 * xScaleFactor
        );

        if (yesRect.Contains(mousePos)) {
            GUI.DrawTexture(confirmationRect, confirmationYes);
        } else if (noRect.Contains(mousePos)) {
            GUI.DrawTexture(confirmationRect, confirmationNo);
        } else {
            GUI.DrawTexture(confirmationRect, confirmationNeutral);
        }

        DisplayLabel(
            confirmationRect.center.x,
            confirmationRect.y + 22 * xScaleFactor,
            label,
            ui.mavenPrompt, true, true
        );
        DisplayLabel(
            yesRect.center.x, yesRect.center.y,
            ui.yesText, ui.centeredStyle30,
            true, true
        );
        DisplayLabel(
            noRect.center.x, noRect.center.y,
            ui.noText, ui.centeredStyle30,
            true, true
        );

        if (InterpretButton(yesRect, true)) {
            return 1;
        }
        if (InterpretButton(noRect, true)) {
            return 0;
        }

        return 2;
    }

    /// <summary>
    /// 1-based comic page, read as comicTextures[currentPage − 1]; opening the comic resets it to
    /// 1.
    /// </summary>
    private int currentPage = 1;
    /// <summary>
    /// Shows one comic page in a scroll view, with previous, next and return labels on a strip
    /// below. Previous appears only after page 1 and next only before the last page, and changing
    /// page scrolls back to the top.
    /// </summary>
    private void DrawEComic() {
        float arrowY = backgroundRect.yMax - 100f * xScaleFactor;

        if (comicTextures.Count > 0) {
            Texture2D comicTexture = comicTextures[currentPage - 1];

            float comicW = ((Texture)comicTexture).width * xScaleFactor;
            float comicH = ((Texture)comicTexture).height * xScaleFactor;

            SetScrollbarStyle(true);
            // The view starts 44% of the background height above its center and is 80% tall,
            // leaving an 8% strip below for the labels. It is widened by the scrollbar plus 20
            // units, and the black box behind it reaches 20 units further on each side.
            float verticalScrollbarWidth = GUI.skin.verticalScrollbarThumb.fixedWidth + 4f * xScaleFactor;
            Rect comicRect = new Rect(
                backgroundRect.center.x - comicW / 2f,
                backgroundRect.center.y - backgroundRect.height * 0.44f,
                comicW + verticalScrollbarWidth + 20f * xScaleFactor,
                backgroundRect.height * 0.80f
            );
            Rect comicArrowRect = new Rect(
                comicRect.x,
                comicRect.yMax,
                comicRect.width,
                backgroundRect.height * 0.08f
            );
            Rect comicBgRect = new Rect(
                comicRect.x - 20f * xScaleFactor,
                comicRect.y - 20f * xScaleFactor,
                comicRect.width + 40f * xScaleFactor,
                comicRect.height + backgroundRect.height * 0.08f + 20f * xScaleFactor
            );
            GUI.DrawTexture(comicBgRect, blackBackground);
            saveLoadScrollbarPosition = PosGuiLayers.ScrollFromInput(comicRect, saveLoadScrollbarPosition, comicH);
            Vector2 newComicScrollPosition = GUI.BeginScrollView(
                comicRect,
                saveLoadScrollbarPosition,
                new Rect(0, 0, comicW, comicH)
            );
            if (!saveLoadScrollbarPosition.Equals(newComicScrollPosition) && !isFading && !overlayVisible && !usedEvent) {
                if (isMouseUp || isMouseDown || isMouseHeldDown) {
                    cursorManager.EnableHoverGUIFlag(gameObject);
                    saveLoadScrollbarPosition = newComicScrollPosition;
                }
            }
            Rect comicPageRect = new Rect(
                0,
                0,
                comicW,
                comicH
            );
            GUI.DrawTexture(comicPageRect, comicTexture);
            GUI.EndScrollView();
            UnsetScrollbarStyle();
            // Without comic textures the labels stay 100 scaled units above the background's
            // bottom edge.
            arrowY = comicArrowRect.center.y;
        }

        if (currentPage > 1) {
            Rect prevRect = DisplayLabel(
                backgroundRect.center.x - 220 * xScaleFactor,
                arrowY,
                ui.previousPageText, ui.centeredStyle32,
                true, true);
            if (InterpretButton(prevRect)) {
                currentPage--;
                saveLoadScrollbarPosition = new Vector2(0, 0);
            }
        }

        if (currentPage < comicTextures.Count) {
            Rect nextRect = DisplayLabel(
                backgroundRect.center.x + 220 * xScaleFactor,
                arrowY,
                ui.nextPageText, ui.centeredStyle32,
                true, true);
            if (InterpretButton(nextRect)) {
                currentPage++;
                saveLoadScrollbarPosition = new Vector2(0, 0);
            }
        }

        Rect returnRect = DisplayLabel(
            backgroundRect.center.x,
            arrowY,
            ui.returnToMenuText, ui.centeredStyle32,
            true, true
        );
        if (InterpretButton(returnRect)) {
            currentScreen = MenuScreen.MAIN;
            OnResolutionChange();
        }
    }

    /// <summary>
    /// Lists unlocked cutscenes and plays the chosen one. The unlock count comes from player prefs
    /// under InterfaceManager.cutscenesKey and defaults to 0, which gives an empty list; entry x
    /// shows cutsceneVariables[x − 1] with its thumbnail and translated name.
    /// </summary>
    private void DrawCutscenes() {
        int variableCount = PlayerPrefs.GetInt(Phoenix.Ui.Moe.InterfaceManager.cutscenesKey, 0);

        float panelW = ((Texture)savePanel).width * xScaleFactor;
        float panelH = ((Texture)savePanel).height * xScaleFactor;
        float screenshotPad = 4f * xScaleFactor;
        float savedGameHSpacing = 6f * xScaleFactor;

        GUIStyle centeredStyle30 = ui.centeredStyle30;

        Rect saveLoadRect = new Rect(
            backgroundRect.center.x - 100f * xScaleFactor,
            backgroundRect.center.y - panelH / 2f,
            panelW,
            panelH
        );

        GUI.DrawTexture(saveLoadRect, savePanel);
        DisplayLabel(saveLoadRect.x + 250f * xScaleFactor, saveLoadRect.y + 40f * xScaleFactor, ui.cutscenesText, centeredStyle30, true, true);

        SetScrollbarStyle(false);
        float verticalScrollbarWidth = GUI.skin.verticalScrollbarThumb.fixedWidth + 15f * xScaleFactor;
        Rect cutscenesRect = new Rect(
            saveLoadRect.x + 20f * xScaleFactor,
            saveLoadRect.y + 80 * xScaleFactor,
            900 * xScaleFactor + verticalScrollbarWidth,
            460 * xScaleFactor
        );
        if (cutsceneFullHeight < cutscenesRect.height) {
            cutsceneFullHeight = cutscenesRect.height;
        }
        cutsceneScrollbarPosition = PosGuiLayers.ScrollFromInput(cutscenesRect, cutsceneScrollbarPosition, cutsceneFullHeight);
        Vector2 newCutsceneScrollPosition = GUI.BeginScrollView(
             cutscenesRect,
             cutsceneScrollbarPosition,
             new Rect(0, 0, cutscenesRect.width - verticalScrollbarWidth, cutsceneFullHeight)
        );
        if (!cutsceneScrollbarPosition.Equals(newCutsceneScrollPosition) && !isFading && !overlayVisible && !usedEvent) {
            if (isMouseUp || isMouseDown || isMouseHeldDown) {
                cursorManager.EnableHoverGUIFlag(gameObject);
                cutsceneScrollbarPosition = newCutsceneScrollPosition;
            }
        }

        float height = 0;
        float width = cutscenesRect.width - verticalScrollbarWidth;
        float screenshotW = ((Texture)screenshotOutline).width * xScaleFactor;
        float screenshotH = ((Texture)screenshotOutline).height * xScaleFactor;
        float dividerW = ((Texture)divider).width * xScaleFactor;
        float dividerH = ((Texture)divider).height * xScaleFactor;
        Vector2 scrollPosAdjustment = new Vector2(cutscenesRect.x, cutscenesRect.y) - cutsceneScrollbarPosition;
        // Rows use the same layout, scroll handling and hit-testing offset as the save list in
        // DrawSaveLoad.
        for (int x = 1; x <= variableCount; x++) {
            string cutscenePath = cutsceneVariables[x - 1];
            Rect screenshotRect = new Rect(
                0,
                height,
                screenshotW,
                screenshotH
            );
            if (cutsceneTextures[x - 1] != null) {
                Rect paddedRect = new Rect(
                    screenshotRect.x + screenshotPad,
                    screenshotRect.y + screenshotPad,
                    screenshotRect.width - 2 * screenshotPad,
                    screenshotRect.height - 2 * screenshotPad
                );
                GUI.DrawTexture(paddedRect, cutsceneTextures[x - 1]);
            }

            GUI.DrawTexture(screenshotRect, screenshotOutline);

            Rect cutsceneRect = new Rect(
                screenshotW + screenshotPad,
                height,
                width - screenshotW - screenshotPad,
                screenshotH
            );
            if (selectedCutscene != null && selectedCutscene == cutscenePath) {
                GUI.DrawTexture(cutsceneRect, selectionFill);
            }

            DisplayLabel(cutsceneRect.center.x - dividerW / 2f, height + screenshotRect.height / 3f, LoadText(cutscenePath), ui.ulStyle30);

            // Rows react only while the pointer is inside the visible list area.
            if (cutscenesRect.Contains(mousePos)) {
                if (InterpretButton(cutsceneRect, false, scrollPosAdjustment) || InterpretButton(screenshotRect, false, scrollPosAdjustment)) {
                    selectedCutscene = cutscenePath;
                }
            }

            height += cutsceneRect.height + savedGameHSpacing;

            Rect dividerRect = new Rect(
                cutsceneRect.center.x - dividerW / 2f,
                height,
                dividerW,
                dividerH
            );
            GUI.DrawTexture(dividerRect, divider);

            height += dividerH + savedGameHSpacing;
        }
        // Recorded as the scroll content height for the next pass.
        cutsceneFullHeight = height;
        GUI.EndScrollView();
        UnsetScrollbarStyle();

        float buttonW = ((Texture)genericButtonOn).width * xScaleFactor;
        float buttonH = ((Texture)genericButtonOn).height * xScaleFactor;
        Rect okRect = new Rect(
            saveLoadRect.x + 180f * xScaleFactor,
            saveLoadRect.yMax - 120 * xScaleFactor,
            buttonW,
            buttonH
        );
        if (okRect.Contains(mousePos)) {
            GUI.DrawTexture(okRect, genericButtonOn);
        } else {
            GUI.DrawTexture(okRect, genericButtonOff);
        }
        DisplayLabel(
            okRect.x + okRect.width / 2f,
            okRect.y + okRect.height / 2f,
            ui.playText, ui.centeredStyle30,
            true, true
        );

        // Playing clears the end-game flag and every cutscene flag, sets only the chosen one plus
        // VideoScene_ReturnToMenu, then loads VideoScene after the three-second fade.
        // LoadCutsceneLevel also sets forceCutsceneScreen so the list reopens the next time the
        // menu is drawn.
        if (selectedCutscene != null && InterpretButton(okRect)) {
            isFading = true;
            PosScript.SetGlobalBool("VideoScene_PlayEndGame", false);
            foreach (string cutsceneVariable in cutsceneVariables) {
                PosScript.SetGlobalBool(cutsceneVariable, false);
            }
            PosScript.SetGlobalBool(selectedCutscene, true);
            PosScript.SetGlobalBool("VideoScene_ReturnToMenu", true);
            PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
            PosScript.GlobalContext.Set<string>("CurrentScene", "VideoScene");
            destroyMusicOnNewGame = false;
            Invoke("LoadCutsceneLevel", 3f);
            screenFader.FadeOut(Color.black, 3f);
        }

        Rect cancelRect = new Rect(
            okRect.xMax + 70f * xScaleFactor,
            okRect.y,
            buttonW,
            buttonH
        );
        if (cancelRect.Contains(mousePos)) {
            GUI.DrawTexture(cancelRect, genericButtonOn);
        } else {
            GUI.DrawTexture(cancelRect, genericButtonOff);
        }
        DisplayLabel(
            cancelRect.x + cancelRect.width / 2f,
            cancelRect.y + cancelRect.height / 2f,
            ui.cancelText, ui.centeredStyle30,
            true, true
        );
        if (InterpretButton(cancelRect)) {
            currentScreen = MenuScreen.MAIN;
            OnResolutionChange();
        }

        // A release that no button took clears the selection, as in DrawSaveLoad.
        if (!overlayVisible && isMouseUp && !usedEvent) {
            selectedCutscene = null;
        }
    }

    /// <summary>
    /// Draws the three-tab settings view inside contentRect, which the caller must set first. Each
    /// row is a label followed by its choices; the current choice is underlined, and a click writes
    /// the preference immediately. Values are read from preferences every pass, so changes made
    /// elsewhere appear at once.
    /// </summary>
    private void DrawSettings() {
        float innerPad = 10f * xScaleFactor;
        float labelPad = 40f * xScaleFactor;

        Rect settingsLabelRect = DisplayLabel(contentRect.x + innerPad, contentRect.y + innerPad, ui.settingsText, ui.ulStyle32);

        float tabPad = labelPad * 2f;
        float tabsY = settingsLabelRect.y + settingsLabelRect.height + labelPad * 2f;
        Rect gameplayLabelRect = DisplayLabel(contentRect.x + labelPad, tabsY, ui.settingsGameplayText, ui.ulStyle30);
        Rect audioLabelRect = DisplayLabel(gameplayLabelRect.x + gameplayLabelRect.width + tabPad, tabsY, ui.settingsAudioText, ui.ulStyle30);
        Rect displayLabelRect = DisplayLabel(audioLabelRect.x + audioLabelRect.width + tabPad, tabsY, ui.settingsDisplayText, ui.ulStyle30);
        // Labels are raised and made taller by the underline height so the tab outline clears the
        // text both above and below.
        float underlineHeight = 6f * xScaleFactor;
        tabsY -= underlineHeight;
        gameplayLabelRect.y -= underlineHeight; gameplayLabelRect.height += underlineHeight;
        audioLabelRect.y -= underlineHeight; audioLabelRect.height += underlineHeight;
        displayLabelRect.y -= underlineHeight; displayLabelRect.height += underlineHeight;

        // The blue lines outline the active tab. Its segment runs along the top of the labels, the
        // others along the bottom, and vertical lines at the midpoints join them. The
        // gameplay–audio join is drawn unless DISPLAY is active and the audio–display join unless
        // GAMEPLAY is active, so joins appear only beside the active tab.
        float divStartX = contentRect.x + innerPad;
        float divMidX = (gameplayLabelRect.x + gameplayLabelRect.width + audioLabelRect.x) / 2f;
        float divMidX2 = (audioLabelRect.x + audioLabelRect.width + displayLabelRect.x) / 2f;
        float divEndX = contentRect.x + contentRect.width - innerPad;
        // Lines are at least one pixel thick even at small scale factors.
        float divHeight = Mathf.Max(3 * xScaleFactor, 1);
        Rect leftDivRect = new Rect(
            divStartX,
            gameplayLabelRect.y,
            divMidX - divStartX,
            divHeight
        );
        if (currentSettingsScreen != SettingsScreen.GAMEPLAY) {
            leftDivRect.y += gameplayLabelRect.height;
        }
        GUI.DrawTexture(leftDivRect, blueLine);

        Rect midDivRect = new Rect(
            divMidX,
            audioLabelRect.y,
            divMidX2 - divMidX,
            divHeight
        );
        if (currentSettingsScreen != SettingsScreen.AUDIO) {
            midDivRect.y += audioLabelRect.height;
        }
        GUI.DrawTexture(midDivRect, blueLine);

        Rect rightDivRect = new Rect(
            divMidX2,
            displayLabelRect.y,
            divEndX - divMidX2,
            divHeight
        );
        if (currentSettingsScreen != SettingsScreen.DISPLAY) {
            rightDivRect.y += displayLabelRect.height;
        }
        GUI.DrawTexture(rightDivRect, blueLine);

        if (currentSettingsScreen != SettingsScreen.DISPLAY) {
            GUI.DrawTexture(new Rect(
                divMidX - divHeight / 2f,
                tabsY,
                divHeight,
                gameplayLabelRect.height + divHeight
            ), blueLine);
        }
        if (currentSettingsScreen != SettingsScreen.GAMEPLAY) {
            GUI.DrawTexture(new Rect(
                divMidX2 - divHeight / 2f,
                tabsY,
                divHeight,
                displayLabelRect.height + divHeight
            ), blueLine);
        }

        if (InterpretButton(gameplayLabelRect)) {
            currentSettingsScreen = SettingsScreen.GAMEPLAY;
        }
        if (InterpretButton(audioLabelRect)) {
            currentSettingsScreen = SettingsScreen.AUDIO;
        }
        if (InterpretButton(displayLabelRect)) {
            currentSettingsScreen = SettingsScreen.DISPLAY;
        }

        // Rows start two label paddings below the tabs, and the slider and value column lines up
        // with the audio tab's x.
        float x = gameplayLabelRect.x;
        float y = gameplayLabelRect.y + gameplayLabelRect.height + labelPad * 2f;
        float valX = audioLabelRect.x;
        float sliderW = 350f * xScaleFactor;
        float sliderH = GUI.skin.horizontalSliderThumb.fixedHeight;
        if (currentSettingsScreen == SettingsScreen.GAMEPLAY) {
            Rect hintsLabelRect = DisplayLabel(x, y, ui.settingsGameplayHintsText, ui.ulStyle32);
            Rect hintsOnRect = DisplayLabel(hintsLabelRect.x + hintsLabelRect.width + labelPad, y, ui.onText, ui.ulStyle32);
            Rect hintsOffRect = DisplayLabel(hintsOnRect.x + hintsOnRect.width + labelPad, y, ui.offText, ui.ulStyle32);

            bool hintsOn = PosPrefsManager.GetGameplayHints();
            if (hintsOn) {
                DrawUnderline(hintsOnRect);
            } else {
                DrawUnderline(hintsOffRect);
            }

            if (InterpretButton(hintsOnRect)) {
                PosPrefsManager.SetGameplayHints(true);
            }
            if (InterpretButton(hintsOffRect)) {
                PosPrefsManager.SetGameplayHints(false);
            }

            y += hintsLabelRect.height + labelPad;
            Rect subtitlesLabelRect = DisplayLabel(x, y, ui.settingsGameplaySubtitlesText, ui.ulStyle32);
            Rect subtitlesOnRect = DisplayLabel(subtitlesLabelRect.x + subtitlesLabelRect.width + labelPad, y, ui.onText, ui.ulStyle32);
            Rect subtitlesOffRect = DisplayLabel(subtitlesOnRect.x + subtitlesOnRect.width + labelPad, y, ui.offText, ui.ulStyle32);

            bool subtitlesOn = PosPrefsManager.GetGameplaySubtitles();
            if (subtitlesOn) {
                DrawUnderline(subtitlesOnRect);
            } else {
                DrawUnderline(subtitlesOffRect);
            }

            if (InterpretButton(subtitlesOnRect)) {
                PosPrefsManager.SetGameplaySubtitles(true);
            }
            if (InterpretButton(subtitlesOffRect)) {
                PosPrefsManager.SetGameplaySubtitles(false);
            }

            y += subtitlesLabelRect.height + labelPad;
            Rect tutorialsLabelRect = DisplayLabel(x, y, ui.settingsGameplayTutorialsText, ui.ulStyle32);
            Rect tutorialsOnRect = DisplayLabel(tutorialsLabelRect.x + tutorialsLabelRect.width + labelPad, y, ui.onText, ui.ulStyle32);
            Rect tutorialsOffRect = DisplayLabel(tutorialsOnRect.x + tutorialsOnRect.width + labelPad, y, ui.offText, ui.ulStyle32);

            bool tutorialsOn = PosPrefsManager.GetGameplayTutorials();
            if (tutorialsOn) {
                DrawUnderline(tutorialsOnRect);
            } else {
                DrawUnderline(tutorialsOffRect);
            }

            if (InterpretButton(tutorialsOnRect)) {
                PosPrefsManager.SetGameplayTutorials(true);
            }
            if (InterpretButton(tutorialsOffRect)) {
                PosPrefsManager.SetGameplayTutorials(false);
            }

            y += tutorialsLabelRect.height + labelPad;
			SetScrollbarStyle(false);

            // The stored font size runs from 0.25 to 2.0 while the slider runs from 0 to 1, so
            // slider = (size − 0.25) / 1.75 and a size of 1.0 shows at about 0.43. The slider
            // value maps back the same way and is written every pass; the filled bar under it has
            // width proportional to the slider value.
            float fontSize = (PosPrefsManager.GetFontSize() - 0.25f) / 1.75f;
            Rect fontSizeLabelRect = DisplayLabel(x, y, ui.settingsGameplayFontSizeText, ui.ulStyle32);
            float sliderOffsetY = (fontSizeLabelRect.height - sliderH) / 2f;
            Rect fontSizeOverlayRect = new Rect(
                valX,
                y + sliderOffsetY,
                sliderW * fontSize,
                sliderH
            );
            GUI.DrawTexture(fontSizeOverlayRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);

            float fontSize2 = GUI.HorizontalSlider(new Rect(
                valX,
                y + (fontSizeLabelRect.height - sliderH) / 2f,
                sliderW,
                sliderH
            ), fontSize, 0, 1);
            PosPrefsManager.SetFontSize(fontSize2 * 1.75f + 0.25f);

            y += fontSizeLabelRect.height + labelPad;
			UnsetScrollbarStyle();

            Rect langLabelRect = DisplayLabel(x, y, ui.settingsGameplayLanguageText, ui.ulStyle32);
            int count = 0;
            x = langLabelRect.x + langLabelRect.width + labelPad;
            List<string> langKeys = PosTranslator.GetLanguageKeys();
            // Language choices flow left to right, and the fourth starts a second row under the
            // first. Only a count of exactly 3 wraps, so every later choice continues on that
            // second row. Each language's name is translated through the menu keys.
            foreach (string langKey in langKeys) {
                if (count == 3) {
                    x = langLabelRect.x + langLabelRect.width + labelPad;
                    y = y + langLabelRect.height + labelPad;
                }

                Rect langOptionRect = DisplayLabel(x, y, LoadText(PosTranslator.GetLanguage(langKey)), ui.ulStyle32);
                x = x + langOptionRect.width + labelPad;

                if (langKey == PosPrefsManager.GetGameplayLanguage()) {
                    DrawUnderline(langOptionRect);
                } else if (InterpretButton(langOptionRect)) {
                    PosPrefsManager.SetGameplayLanguage(langKey);
                    OnLanguageChange();
                    UnityEngine.Object[] clickables = UnityEngine.Object.FindObjectsOfType(typeof(PosClickableObject));
                    foreach (UnityEngine.Object obj in clickables) {
                        PosClickableObject po = obj as PosClickableObject;
                        if (po != null) {
                            po.OnLanguageChange();
                        }
                    }
                }

                count++;
            }

            y = y + langLabelRect.height + labelPad;
        } else if (currentSettingsScreen == SettingsScreen.AUDIO) {
            SetScrollbarStyle(false);

            Rect masterLabelRect = DisplayLabel(x, y, ui.settingsAudioMasterText, ui.ulStyle32);
            // Each audio slider sits over a filled bar whose width is the slider width times the
            // stored volume. The slider range starts at 0.001, so it cannot set a volume of
            // exactly zero.
            float sliderOffsetY = (masterLabelRect.height - sliderH) / 2f;
            Rect masterOverlayRect = new Rect(
                valX,
                y + sliderOffsetY,
                sliderW * PosPrefsManager.GetAudioMaster(),
                sliderH
            );
            GUI.DrawTexture(masterOverlayRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
            PosPrefsManager.SetAudioMaster(GUI.HorizontalSlider(new Rect(
                valX,
                y + (masterLabelRect.height - sliderH) / 2f,
                sliderW,
                sliderH
            ), PosPrefsManager.GetAudioMaster(), 0.001f, 1.0f));

            y += masterLabelRect.height + labelPad;
            Rect musicLabelRect = DisplayLabel(x, y, ui.settingsAudioMusicText, ui.ulStyle32);
            masterOverlayRect = new Rect(
                valX,
                y + sliderOffsetY,
                sliderW * PosPrefsManager.GetAudioMusic(),
                sliderH
            );
            GUI.DrawTexture(masterOverlayRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
            PosPrefsManager.SetAudioMusic(GUI.HorizontalSlider(new Rect(
                valX,
                y + (musicLabelRect.height - sliderH) / 2f,
                sliderW,
                sliderH
            ), PosPrefsManager.GetAudioMusic(), 0.001f, 1.0f));

            y += musicLabelRect.height + labelPad;
            Rect sfxLabelRect = DisplayLabel(x, y, ui.settingsAudioSFXText, ui.ulStyle32);
            masterOverlayRect = new Rect(
                valX,
                y + sliderOffsetY,
                sliderW * PosPrefsManager.GetAudioSFX(),
                sliderH
            );
            GUI.DrawTexture(masterOverlayRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
            PosPrefsManager.SetAudioSFX(GUI.HorizontalSlider(new Rect(
                valX,
                y + (sfxLabelRect.height - sliderH) / 2f,
                sliderW,
                sliderH
            ), PosPrefsManager.GetAudioSFX(), 0.001f, 1.0f));

            y += sfxLabelRect.height + labelPad;
            Rect voicesLabelRect = DisplayLabel(x, y, ui.settingsAudioVoicesText, ui.ulStyle32);
            masterOverlayRect = new Rect(
                valX,
                y + sliderOffsetY,
                sliderW * PosPrefsManager.GetAudioVoices(),
                sliderH
            );
            GUI.DrawTexture(masterOverlayRect, actualHorizontalScrollbar, ScaleMode.StretchToFill);
            PosPrefsManager.SetAudioVoices(GUI.HorizontalSlider(new Rect(
                valX,
                y + (voicesLabelRect.height - sliderH) / 2f,
                sliderW,
                sliderH
            ), PosPrefsManager.GetAudioVoices(), 0.001f, 1.0f));

            y += voicesLabelRect.height + labelPad;

            UnsetScrollbarStyle();
        } else if (currentSettingsScreen == SettingsScreen.DISPLAY) {
			// Anti-aliasing offers 0, 2, 4 and 8. A stored value that is none of these leaves
			// every choice without an underline.
			Rect aaLabelRect = DisplayLabel(x, y, ui.settingsDisplayAntiAliasingText, ui.ulStyle32);
			Rect aa0Rect = DisplayLabel(aaLabelRect.x + aaLabelRect.width + labelPad, y, ui.zeroText, ui.ulStyle32);
			Rect aa2Rect = DisplayLabel(aa0Rect.x + aa0Rect.width + labelPad, y, ui.twoText, ui.ulStyle32);
			Rect aa4Rect = DisplayLabel(aa2Rect.x + aa2Rect.width + labelPad, y, ui.fourText, ui.ulStyle32);
			Rect aa8Rect = DisplayLabel(aa4Rect.x + aa4Rect.width + labelPad, y, ui.eightText, ui.ulStyle32);

			int aa = PosPrefsManager.GetDisplayAA();
			if(aa == 0)
			{
				DrawUnderline(aa0Rect);
			}
			else if(aa == 2)
			{
				DrawUnderline(aa2Rect);
			}
			else if(aa == 4)
			{
				DrawUnderline(aa4Rect);
			}
			else if(aa == 8)
			{
				DrawUnderline(aa8Rect);
			}

			if(InterpretButton(aa0Rect))
			{
				PosPrefsManager.SetDisplayAA(0);
			}
			if(InterpretButton(aa2Rect))
			{
				PosPrefsManager.SetDisplayAA(2);
			}
			if(InterpretButton(aa4Rect))
			{
				PosPrefsManager.SetDisplayAA(4);
			}
			if(InterpretButton(aa8Rect))
			{
				PosPrefsManager.SetDisplayAA(8);
			}

			y += aaLabelRect.height + labelPad;
        }
    }

    private void DrawUnderline(Rect textureRect) {
        Rect lineRect = new Rect(
            textureRect.x,
            textureRect.y + textureRect.height + 4 * xScaleFactor,
            textureRect.width,
            Mathf.Max(3 * xScaleFactor, 1)
        );
        GUI.DrawTexture(lineRect, blueLine);
    }

    /// <summary>
    /// Called by name through Invoke once the three-second fade ends. It closes the menu, clears
    /// the busy, sequence and no-walking flags in PosGuiLayers, then loads the start level,
    /// destroying music only when destroyMusicOnNewGame is set. The other Load*Level methods do the
    /// same with a fixed scene and always destroy music.
    /// </summary>
    public void LoadNewLevel() {
        Dismiss();
        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        PosUI.LoadLevel(startLevelName, destroyMusicOnNewGame);
    }

    public void LoadSplashLevel() {
        Dismiss();
        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        PosUI.LoadLevel(splashLevelName, true);
    }

    public void LoadCutsceneLevel() {
        Dismiss();
        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        // Set before the load so the cutscene list reopens the next time the menu draws while
        // open.
        forceCutsceneScreen = true;
        PosUI.LoadLevel("VideoScene", true);
    }

    public void LoadEndCreditsLevel() {
        Dismiss();
        PosGuiLayers.IsBusy = false;
        PosGuiLayers.ExtraSequencePlaying = false;
        PosGuiLayers.NoWalking = false;
        PosUI.LoadLevel("EndCredits", true);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so any line of the background list
    /// can be chosen.
    /// </summary>
    private void SelectRandomBackground() {
        int next = Random.Range(0, randomBackgrounds.Length);
        randomBackground = Resources.Load("Interfaces/MainMenu/RandomBGs/" + randomBackgrounds[next], typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Computes the layout frame the rest of the menu uses and can draw the image centered in it at
    /// pixel size times the scale factor. The frame is the GUI rect cut to a height of width ×
    /// 0.5625 and centered vertically: a 1920 by 1200 rect gives height 1080, starting 60 units
    /// down. With a null image nothing is updated, so backgroundRect and xScaleFactor keep their
    /// last values.
    /// </summary>
    private void DrawWideScreenImage(Texture2D image, bool onlySetRect) {
        if (image != null) {
            xScaleFactor = PosUiFitter.GetXScaleFactor();
            backgroundRect = PosUiFitter.GetGUIRect();
            float targetH = backgroundRect.width * 0.5625f;
            backgroundRect.y += (backgroundRect.height - targetH) / 2f;
            backgroundRect.height = targetH;

            if (!onlySetRect) {
                float w = ((Texture)image).width * xScaleFactor;
                float h = ((Texture)image).height * xScaleFactor;
                Rect rect = new Rect(
                    backgroundRect.center.x - w / 2f,
                    backgroundRect.center.y - h / 2f,
                    w,
                    h
                );
                GUI.DrawTexture(rect, image);
            }
        }
    }

    /// <summary>
    /// Draws a label and returns a rect used for layout and hit-testing. Unwrapped text is measured
    /// to its natural width, and wrapped text uses wordWrapWidth. The drawn rect has the full text
    /// height, but the returned rect and the centering use 60% of it for unwrapped labels. It also
    /// sets wordWrap on the passed style, which is shared.
    /// </summary>
    private Rect DisplayLabel(float x, float y, GUIContent textContent, GUIStyle textStyle, bool xCentered = false, bool yCentered = false, bool wordWrap = false, float wordWrapWidth = 0f) {
        float minWidth = 0f;
        float maxWidth = 0f;
        textStyle.wordWrap = wordWrap;
        if (wordWrap) {
            maxWidth = wordWrapWidth;
        } else {
            textStyle.CalcMinMaxWidth(textContent, out minWidth, out maxWidth);
        }
        float actualHeight = textStyle.CalcHeight(textContent, maxWidth);
        // Example: unwrapped text 200 wide and 50 high, centered at (500, 300), draws at (400,
        // 285, 200, 50) and returns (400, 285, 200, 30).
        float interfaceHeight = wordWrap ? actualHeight : actualHeight * 0.6f;

        if (xCentered) {
            x -= maxWidth / 2f;
        } else if (textStyle.alignment == TextAnchor.LowerRight || 
                textStyle.alignment == TextAnchor.MiddleRight || textStyle.alignment == TextAnchor.UpperRight) {
            x -= maxWidth;
        }
        if (yCentered) {
            y -= interfaceHeight / 2f;
        } else if (textStyle.alignment == TextAnchor.LowerLeft || 
                textStyle.alignment == TextAnchor.LowerCenter || textStyle.alignment == TextAnchor.LowerRight) {
            y -= interfaceHeight;
        }
        Rect labelRect = new Rect(x, y, maxWidth, actualHeight);
        GUI.Label(labelRect, textContent, textStyle);
        labelRect.height = interfaceHeight;
        return labelRect;
    }

    private bool InterpretButton(Rect buttonRect) {
        return InterpretButton(buttonRect, false, new Vector2(0, 0));
    }

    private bool InterpretButton(Rect buttonRect, bool isOverlay) {
        return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
    }

    /// <summary>
    /// Reports a click on the rect, shifted by offset for scroll-view content, on the pass where
    /// the left button is released over it. Hovering alone sets the cursor manager's hover flag.
    /// Nothing reacts while fading, after another button has taken this pass's click, or while a
    /// prompt is open unless isOverlay is set.
    /// </summary>
    private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset) {
        bool result = false;
        Rect offsetRect = new Rect(
            buttonRect.x + offset.x,
            buttonRect.y + offset.y,
            buttonRect.width,
            buttonRect.height
        );
        if (!usedEvent
                && offsetRect.Contains(mousePos)
                && !isFading) {
            if (isOverlay || !overlayVisible) {
                cursorManager.EnableHoverGUIFlag(gameObject);
                // The click sound is overrideSFX if set, the option sound on MINIMAIN, or the
                // general click elsewhere.
                if (isMouseUp) {
                    if (overrideSFX != null) {
                        PlayAudioClip(overrideSFX);
                    } else {
                        if (currentScreen == MenuScreen.MINIMAIN) {
                            PlayAudioClip(clickOptionSFX);
                        } else {
                            PlayAudioClip(generalClickSFX);
                        }
                    }
                    result = true;
                    usedEvent = true;
                }
            }
        }
        return result;
    }

    public void SetStartLevel(string startLevelName) {
        this.startLevelName = startLevelName;
    }

    public void SetSplashLevel(string splashLevelName) {
        this.splashLevelName = splashLevelName;
    }

    /// <summary>
    /// Fade out to black and restart game from the beginning.
    /// </summary>
    public void RestartGame() {
        // Unlike the return-to-title prompt, this leaves destroyMusicOnNewGame unchanged, and
        // LoadSplashLevel destroys music in either case. Without a splash level, only an error is
        // logged.
        if (splashLevelName != null) {
            SaveGame.IsNewGame = true;  //mark this as a new game
            isFading = true;
            PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
            PosScript.GlobalContext.Set<string>("CurrentScene", splashLevelName);
            Invoke("LoadSplashLevel", 3f);
            screenFader.FadeOut(Color.black, 3f);
        } else {
            Debug.LogError("No splash level set!");
        }
    }

    /// <summary>
    /// Passes the current start level through unchanged.
    /// </summary>
    public void Show(bool isStartMenu) {
        Show(isStartMenu, startLevelName);
    }

    /// <summary>
    /// Opens the menu. The open sound plays only when the in-game menu opens from closed. The title
    /// menu starts on MAIN; the in-game menu starts on MINIMAIN with every staged fade reset, so
    /// Update replays the panel's entrance from the first stage.
    /// </summary>
    public void Show(bool isStartMenu, string startLevelName) {
        if (!isOpen && !isStartMenu) {
            PlayAudioClip(menuOpenSFX);
        }
        this.isStartMenu = isStartMenu;
        this.startLevelName = startLevelName;
        isOpen = true;
        isFading = false;

        if (isStartMenu) {
            currentScreen = MenuScreen.MAIN;
        } else {
            currentScreen = MenuScreen.MINIMAIN;
            miniAlphaStates[0] = 0f;
            miniAlphaStates[1] = 0f;
            miniAlphaStates[2] = 0f;
            miniAlphaStates[3] = 0f;
            miniAlphaStates[4] = 0f;
            miniAlphaStates[5] = 0f;
            miniAlphaStates[6] = 0f;
            miniAlphaStates[7] = 0f;
        }
    }

    /// <summary>
    /// Closes the menu and resets the slide state, so the next open starts with the side panel
    /// hidden. Textures stay loaded until UnloadResources runs.
    /// </summary>
    public void Dismiss() {
        isOpen = false;
        isFading = false;
        saveLoadState = 0f;
        saveLoadSpeed = -1f;
    }
}
