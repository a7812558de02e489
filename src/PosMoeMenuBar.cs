/*
 * Draws the in-game HUD menu bar with IMGUI: a top strip holding main menu, cellphone, map and
 * hotspot buttons, and a bottom strip showing the chapter and score, both sliding in from the
 * left. Update moves visibleWidth between 0 (collapsed) and 1 (open) at slideSpeed, and the other
 * methods open or close the bar just by flipping that sign, so OnGUI recomputes every position and
 * the alpha from visibleWidth on each event. Chapter, score and the cellphone alert flag live in
 * the shared save elements, which SetChapter, AddPoints and BlinkCellphone write and OnGUI reads.
 * Timed follow-ups such as Collapse, DontBlink and LoadNewLevel run through Invoke by method name,
 * so renaming those methods breaks the calls without a compile error.
 */
using System;
using UnityEngine;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Ui.Moe;

public class PosMoeMenuBar : MonoBehaviour, IMenuBar {
    /// <summary>
    /// Single instance handed out by Create; later calls reuse it instead of building another GUI
    /// layer.
    /// </summary>
    private static PosMoeMenuBar posMoeMenuBar;

    /// <summary>
    /// Open fraction from 0 to 1, changed only in Update; OnGUI derives position and transparency
    /// from it.
    /// </summary>
    private float visibleWidth = 0.0f;
    private string mapScene;
    private bool blinkCellphone = false;
    /// <summary>
    /// Real-time moment until which the data point flicker panel is drawn beside the blinking
    /// cellphone.
    /// </summary>
    private float flickerEndTime;
    private string alertName = string.Empty;

    private Texture2D topBG, bottomBG;
    private Texture2D mainMenuOff, mainMenuOn;
    private Texture2D cellphoneOff, cellphoneOn;
    private Texture2D mapOff, mapOn;
    private Texture2D hotspotsOff, hotspotsOn;
    private Texture2D dataPointFlicker;
    private Texture2D cellphoneAlert;

    private UniversalFont interfaceFont;
    private UniversalFont regularFont;
    private GUIStyle chapterStyle;
    private GUIStyle scoreStyle;
    private GUIStyle dataPointAlertStyle;

    private GUIContent moebiusContent = new GUIContent("MOEBIUS");
    private GUIContent chapterContent = new GUIContent(string.Empty);
    private GUIContent scoreContent = new GUIContent(string.Empty);

    private bool visible = true;
    /// <summary>
    /// The sign is the slide direction and the size is the rate: 2 per second gives a full open or
    /// close in 0.5 s. Starting negative keeps the bar collapsed.
    /// </summary>
    private float slideSpeed = -2f;

    private string translatorPrefix = "GUI_MenuBar_";

    public bool Locked { get; set; }
    public String ActiveAction { get; set; }

	public static PosMoeMenuBar Create() {
		if (posMoeMenuBar == null) {
            posMoeMenuBar = PosGuiLayers.CreateGUILayer<PosMoeMenuBar>("Moe Menu Bar");
        }
		return posMoeMenuBar;
    }
		
    /// <summary>
    /// The animated flag is ignored; hiding only stops drawing, while Update keeps moving
    /// visibleWidth.
    /// </summary>
    public void SetVisible(bool visible, bool animated) {
        this.visible = visible;
	}
	
	public void Start() {
		topBG = Resources.Load("Interfaces/MenuBar/MainHUD_BG_Top", typeof(Texture2D)) as Texture2D;
		bottomBG = Resources.Load("Interfaces/MenuBar/MainHUD_BG_Bottom", typeof(Texture2D)) as Texture2D;

		mainMenuOff = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_MainMenu_Off", typeof(Texture2D)) as Texture2D;
		mainMenuOn = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_MainMenu_On", typeof(Texture2D)) as Texture2D;

		cellphoneOff = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_Cellphone_Off", typeof(Texture2D)) as Texture2D;
		cellphoneOn = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_Cellphone_On", typeof(Texture2D)) as Texture2D;

		mapOff = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_Map_Off", typeof(Texture2D)) as Texture2D;
		mapOn = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_Map_On", typeof(Texture2D)) as Texture2D;

		hotspotsOff = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_HotSpot_Off", typeof(Texture2D)) as Texture2D;
		hotspotsOn = Resources.Load("Interfaces/MenuBar/MainHUD_Icon_HotSpot_On", typeof(Texture2D)) as Texture2D;

		dataPointFlicker = Resources.Load("Interfaces/MenuBar/DataPointFlicker", typeof(Texture2D)) as Texture2D;
		cellphoneAlert = Resources.Load("Interfaces/MenuBar/CellphoneAlert", typeof(Texture2D)) as Texture2D;

		interfaceFont = new UniversalFont("Fonts/MavenPro-Bold");
		regularFont = new UniversalFont("Fonts/MavenPro-Regular");
    }
		
    /// <summary>
    /// Repeat calls while already blinking only replace the alert text and do not restart the
    /// flicker or the 10 second timers.
    /// </summary>
    public void BlinkCellphone(string alertName) {
        this.alertName = alertName;
        if (blinkCellphone) {
            return;
        }
		blinkCellphone = true;
		((Phoenix.LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements).cellphoneAlert = true;
		flickerEndTime = Time.realtimeSinceStartup + 2f;
		// If collapsed, the bar slides open and Collapse closes it after 10 s; if already open,
		// only the blinking is stopped after 10 s.
		if (visibleWidth == 0f) {
			slideSpeed = -slideSpeed;
			Invoke("Collapse", 10f);
		}
		else {
			Invoke("DontBlink", 10f);
		}
	}
		
	public void OnGUI() {
		GUI.depth = 2;
        // Hotspot override and hover state are reset on every GUI event before the early return,
        // so a hidden bar never keeps them set.
        PosGuiLayers.HotspotTriggerOverride = false;
        ICursorManager cursorManager = Phoenix.LogicManager.LogicManager.InterfaceManager.CursorManager;
        cursorManager.NotifyHoverGUIExited(gameObject);
        bool cursorOverGUI = Phoenix.LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen();
		if (!visible || PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI) {
			return;
		}

		float scaleFactor = PosUiFitter.GetScaleFactor();
		Color originalColor = GUI.color;
		// Alpha runs from 0.5 when collapsed to 1 when open, e.g. visibleWidth 0.4 gives 0.7.
		Color targetColor = new Color(originalColor.r, originalColor.g, originalColor.b, Mathf.Clamp01(0.5f + (visibleWidth * 0.5f)));
		GUI.color = targetColor;

		float topWidth = topBG.width * scaleFactor;
        float expanderWidth = 60.0f * scaleFactor;
        float xOffset = topWidth - expanderWidth;
        float topHeight = topBG.height * scaleFactor;
		// When collapsed, the strip is pushed left by its width minus the expander, leaving only
		// the 60 scaled px expander on screen. Example with scale 1 and a 400 px texture: xOffset
		// 340, so topX is x - 340 at 0 and x - 170 at 0.5.
		float topX = PosUiFitter.GetGUIRect().x + xOffset * (visibleWidth - 1);
        float topY = PosUiFitter.GetGUIRect().y;
        Rect topRect = new Rect(topX, topY, topWidth, topHeight);
		GUI.DrawTexture(topRect, topBG);

		float bottomWidth = bottomBG.width * scaleFactor;
		float bottomHeight = bottomBG.height * scaleFactor;
		// Works out to bottomWidth * (2 * visibleWidth - 2): -2 widths at 0, -1 width at 0.5, 0 at
		// 1, so the bottom strip only appears in the second half of the slide.
		float bottomX = bottomWidth * ((visibleWidth - 0.5f) * 2.0f - 1);
        float bottomY = topY + topHeight;
        Rect bottomRect = new Rect(bottomX, bottomY, bottomWidth, bottomHeight);
		GUI.DrawTexture(bottomRect, bottomBG);

		Vector3 guiMousePosition = Event.current.mousePosition;
        bool leftMouseDown = PosGuiLayers.IsLeftMouseDown(true);
        bool leftMouseUp = PosGuiLayers.IsLeftMouseUp(true);
        bool leftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
        bool keyPressedM = Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.M;
        bool keyPressedP = Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.P;

		if (topRect.Contains(guiMousePosition) || bottomRect.Contains(guiMousePosition)) {
            cursorManager.NotifyHoverGUIEntered(gameObject, true);
		}

		// A null chapterStyle marks the styles as unbuilt; Clear sets it back to null so the
		// styles and texts are rebuilt from the save elements on the next event.
		if (chapterStyle == null) {
			chapterStyle = new GUIStyle();
			chapterStyle.normal.textColor = new Color(1f, 0.537f, 0f);
			UpdateChapterText();
			scoreStyle = new GUIStyle();
			scoreStyle.normal.textColor = new Color(0.3215f, 0.898f, 0.961f);
			UpdateScoreText();
			dataPointAlertStyle = new GUIStyle();
			dataPointAlertStyle.normal.textColor = new Color(0.3215f, 0.898f, 0.961f);
		}

		// Label text is 15 px and alert text 12 px at scale 1, rounded up so small scales never
		// give size 0.
		int labelFontSize = Mathf.CeilToInt(15f * scaleFactor);
		interfaceFont.ForSize(chapterStyle, labelFontSize);
		interfaceFont.ForSize(scoreStyle, labelFontSize);
		regularFont.ForSize(dataPointAlertStyle, Mathf.CeilToInt(12f * scaleFactor));

		Vector2 moebiusSize = scoreStyle.CalcSize(moebiusContent);
		Vector2 chapterSize = chapterStyle.CalcSize(chapterContent);
		Vector2 scoreSize = scoreStyle.CalcSize(scoreContent);

		float labelSpace = 5f * scaleFactor;
		// MOEBIUS, chapter and score labels are chained left to right, each starting after the
		// previous label's measured width plus a scaled gap.
		Rect moebiusLabelRect = new Rect(bottomX + (20f * scaleFactor), bottomY + (13f * scaleFactor), moebiusSize.x, moebiusSize.y);
		GUI.Label(moebiusLabelRect, moebiusContent, scoreStyle);
		Rect chapterLabelRect = new Rect(moebiusLabelRect.x + moebiusLabelRect.width + labelSpace, bottomY + (13f * scaleFactor), chapterSize.x, chapterSize.y);
		GUI.Label(chapterLabelRect, chapterContent, chapterStyle);
		Rect scoreLabelRect = new Rect(chapterLabelRect.x + chapterLabelRect.width + (labelSpace * 2f), bottomY + (13f * scaleFactor), scoreSize.x, scoreSize.y);
		GUI.Label(scoreLabelRect, scoreContent, scoreStyle);

		// Button rects are offset from topX so they slide with the strip, centred vertically in it
		// and lifted by 2 scaled px.
		float baseYOffset = -2f * scaleFactor;
		float mainMenuHeight = mainMenuOn.height * scaleFactor;
		Rect mainMenuRect = new Rect(topX + 36f * scaleFactor, topY + (topHeight - mainMenuHeight) / 2f + baseYOffset, mainMenuOn.width * scaleFactor, mainMenuHeight);

		float cellphoneHeight = cellphoneOn.height * scaleFactor;
		Rect cellphoneRect = new Rect(topX + 128f * scaleFactor, topY + (topHeight - cellphoneHeight) / 2f + baseYOffset, cellphoneOn.width * scaleFactor, cellphoneHeight);

		float mapHeight = mapOn.height * scaleFactor;
		Rect mapRect = new Rect(topX + 194f * scaleFactor, topY + (topHeight - mapHeight) / 2f + baseYOffset, mapOn.width * scaleFactor, mapHeight);

		float hotspotsHeight = hotspotsOn.height * scaleFactor;
		Rect hotspotsRect = new Rect(topX + 276f * scaleFactor, topY + (topHeight - hotspotsHeight) / 2f + baseYOffset, hotspotsOn.width * scaleFactor, hotspotsHeight);

		// The expander sits at the right end of the top strip, the part still visible when
		// collapsed.
		Rect expanderRect = new Rect(topRect.xMax - expanderWidth, topRect.y, expanderWidth, topHeight);

		// Buttons react only when no other GUI is open; the main menu also stays inert in special
		// selection mode.
		if (!cursorOverGUI && mainMenuRect.Contains(guiMousePosition) && !PosGuiLayers.SpecialSelectionMode) {
			cursorManager.EnableHoverGUIFlag(gameObject);
			GUI.DrawTexture(mainMenuRect, mainMenuOn);
			if (leftMouseUp) {
        		Phoenix.LogicManager.LogicManager.InterfaceManager.MainMenu.Show(false);
			}
		}
		else {
			GUI.DrawTexture(mainMenuRect, mainMenuOff);
		}

		// While playing as David the cellphone is drawn at quarter alpha and ignores hover, clicks
		// and the P key.
		if (!PosScript.GetGlobalBool("Global_PlayingAsDavid")) {
			// The P key release counts like hovering and clicking, and the event is consumed so it
			// is not handled again.
			if (!cursorOverGUI && (cellphoneRect.Contains(guiMousePosition) || keyPressedP)) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				GUI.DrawTexture(cellphoneRect, cellphoneOn);
				if (leftMouseUp || keyPressedP) {
					(Phoenix.LogicManager.LogicManager.InterfaceManager as IMoeInterfaceManager).Cellphone.Show();
					if (keyPressedP) {
						Event.current.Use();
					}
				}
			}
			else if (blinkCellphone) {
				// The sine term spans 0 to 1, which is then mapped to 0.5 to 1, so the icon pulses
				// between half and full alpha with a period of pi seconds.
				float blinkValue = Mathf.Clamp01((Mathf.Sin(Time.time * 2f) * 0.5f + 0.5f) * 0.5f + 0.5f);
				Color orignalColor = GUI.color;
				GUI.color = new Color(orignalColor.r, orignalColor.g, orignalColor.b, blinkValue);
				GUI.DrawTexture(cellphoneRect, cellphoneOn);
				// For the first 2 s after BlinkCellphone, a panel under the bottom strip shows the
				// translated alert name with spaced letters.
				if (flickerEndTime > Time.realtimeSinceStartup) {
					float dataFlickerWidth = dataPointFlicker.width * scaleFactor;
					float dataFlickerHeight = dataPointFlicker.height * scaleFactor;
					Rect containerRect = new Rect(bottomRect.x, bottomRect.yMax, dataFlickerWidth, dataFlickerHeight);
					GUI.DrawTexture(containerRect, dataPointFlicker);
					Rect dataFlickerRect = new Rect(containerRect.x + (290f * scaleFactor), containerRect.y + (115f * scaleFactor), (308f * scaleFactor), (19f * scaleFactor));
					GUI.Label(dataFlickerRect, new GUIContent(SpaceLabel(alertName)), dataPointAlertStyle);
				}
				GUI.color = orignalColor;
			}
			else {
				GUI.DrawTexture(cellphoneRect, cellphoneOff);
			}
		}
		else {
			Color originalCellphoneColor =  GUI.color;
			GUI.color = new Color(originalCellphoneColor.r, originalCellphoneColor.g, originalCellphoneColor.b, 0.25f);
			GUI.DrawTexture(cellphoneRect, cellphoneOff);
			GUI.color = originalCellphoneColor;
		}

		// The alert badge is centred on the cellphone icon's top-right corner and depends only on
		// the saved flag, not on blinking.
		if ((Phoenix.LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements.cellphoneAlert) {
			float alertWidth = cellphoneAlert.width * scaleFactor;
			float alertHeight = cellphoneAlert.height * scaleFactor;
			Rect alertRect = new Rect(cellphoneRect.xMax - alertWidth / 2f, cellphoneRect.y - alertHeight / 2f, alertWidth, alertHeight);
			GUI.DrawTexture(alertRect, cellphoneAlert);
		}

		if (!cursorOverGUI && PosScript.GetGlobalBool("IsMapButtonEnabled") && (mapRect.Contains(guiMousePosition) || keyPressedM)) {
            cursorManager.EnableHoverGUIFlag(gameObject);
			GUI.DrawTexture(mapRect, mapOn);
			if (leftMouseUp || keyPressedM) {
				if (keyPressedM) {
					Event.current.Use();
				}
				// mapScene must be set before LoadMap, and LoadNewLevel reads it later, so a newer
				// value wins if it changes during the delay.
				mapScene = PosScript.GetGlobalString("CurrentMapScene", string.Empty);
                LoadMap();
			}
		}
		else {
			GUI.DrawTexture(mapRect, mapOff);
		}

		if (!cursorOverGUI && hotspotsRect.Contains(guiMousePosition)) {
            cursorManager.EnableHoverGUIFlag(gameObject);
			GUI.DrawTexture(hotspotsRect, hotspotsOn);
			// The override lasts only while the button is held, because it is cleared again at the
			// start of every GUI event.
			if (leftMouseHeldDown) {
				PosGuiLayers.HotspotTriggerOverride = true;
			}
		}
		else {
			GUI.DrawTexture(hotspotsRect, hotspotsOff);
		}

		if (!cursorOverGUI && expanderRect.Contains(guiMousePosition)) {
            cursorManager.EnableHoverGUIFlag(gameObject);
			// Clicking the expander reverses the slide, opening a closed bar and closing an open
			// one.
			if (leftMouseUp) {
				slideSpeed = -slideSpeed;
			}
		}

		// Colour is restored before the event is consumed, so later GUI drawing is not tinted.
		GUI.color = originalColor;

		if (topRect.Contains(guiMousePosition) || bottomRect.Contains(guiMousePosition)) {
			if (leftMouseUp || leftMouseDown) {
				// Eat the click, so it doesn't go anywhere
				Event.current.Use();
			}
		}
		else if (leftMouseUp) {
			// A left release anywhere outside both strips closes the bar.
			Collapse();
		}
    }

	public void Update() {
		// Clamp stops the slide at the ends, so flipping slideSpeed is enough to reverse direction
		// at any point.
		visibleWidth = Mathf.Clamp01(visibleWidth + (slideSpeed * Time.deltaTime));
	}

	/// <summary>
	/// Looks up the prefixed translation key and falls back to the raw label when no translation
	/// exists.
	/// </summary>
	private string GetText(string label) {
		return PosTranslator.GetValue(translatorPrefix + label, label);
	}

	/// <summary>
	/// Puts a space after each translated character and then trims the last one, e.g. "SMS" becomes
	/// "S M S".
	/// </summary>
	private string SpaceLabel(string label) {
		string spacedLabel = string.Empty;
		string text = GetText(label);
		foreach (char letter in text) {
			spacedLabel += letter + " ";
		}
		spacedLabel = spacedLabel.Substring(0, spacedLabel.Length - 1);
		return spacedLabel;
	}

    /// <summary>
    /// Does nothing when the current scene already is the map scene; otherwise it records the scene
    /// change and fades to black before loading.
    /// </summary>
    public void LoadMap() {
        if (Application.loadedLevelName.Equals(mapScene)) {
            return;
        }

		PosScript.GlobalContext.Set<string>("PreviousScene", Application.loadedLevelName);
		PosScript.GlobalContext.Set<string>("CurrentScene", mapScene);
		// The 2.5 s delay lets the fade-out run before LoadNewLevel switches scenes.
		Invoke("LoadNewLevel", 2.5f);

		IInterfaceManager interfaceManager = Phoenix.LogicManager.LogicManager.InterfaceManager;
		interfaceManager.ScreenFader.FadeOut(Color.black, 1);
    }

	public void LoadNewLevel() {
		PosGuiLayers.ExtraSequencePlaying = false;
		PosUI.LoadLevel(mapScene, false);
    }

	private void UpdateChapterText() {
		PosMoeSaveElementsObject saveElements = (Phoenix.LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		chapterContent.text = GetText("Chapter") + " " + saveElements.chapter;
	}

	private void UpdateScoreText() {
		PosMoeSaveElementsObject saveElements = (Phoenix.LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		scoreContent.text = GetText("Score") + ": " + saveElements.score;
	}
		
    public void Clear() {
		chapterStyle = null;
    }
		
    public void SetChapter(int chapter) {
		PosMoeSaveElementsObject saveElements = (Phoenix.LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		saveElements.chapter = chapter;
		UpdateChapterText();
    }

    /// <summary>
    /// The score is saved and its text updated even while the bar is hidden or busy; in that case
    /// only the automatic reveal is skipped.
    /// </summary>
    public void AddPoints(int points) {
		PosMoeSaveElementsObject saveElements = (Phoenix.LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		saveElements.score += points;
        ((Phoenix.LogicManager.LogicManager.InterfaceManager as IMoeInterfaceManager).Cellphone as PosMoeCellphone).PlayScoreAlert();
		UpdateScoreText();
		if (!visible || PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI) {
			return;
		}
		// Same pattern as BlinkCellphone: a collapsed bar slides open and Collapse closes it after
		// 9 s.
		if (visibleWidth == 0f) {
			slideSpeed = -slideSpeed;
			Invoke("Collapse", 9f);
		}
	}

	/// <summary>
	/// Reverses only when fully open, so a bar that is closed or still sliding is left as it is,
	/// and blinking always stops.
	/// </summary>
	private void Collapse() {
		if (visibleWidth == 1f) {
			slideSpeed = -slideSpeed;
		}
		DontBlink();
	}

	private void DontBlink() {
		blinkCellphone = false;
	}
}
