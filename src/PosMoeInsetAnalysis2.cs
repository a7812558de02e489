/*
 * Runs a full-screen inset analysis puzzle drawn with Unity's immediate-mode GUI. The screen shows
 * a puzzle image with hotspot markers, a panel of three radio choices for the selected hotspot,
 * and a scrollable list of the data points answered so far. Show sets the puzzle name, loads its
 * image and calls Reset, which reads the hotspots and their correct choices from an XML file and
 * binds to a per-puzzle choice dictionary held in the save elements, so picks survive closing and
 * reopening. OnGUI runs every GUI event: it loads textures on demand, draws everything in a fixed
 * order and routes clicks through InterpretButton, where the first control to take a mouse-up
 * marks the event as used for the rest of that pass. A correct Finish sets a global solved flag
 * and calls a script subroutine, and input stays blocked until ReturnAction.Trigger reports back.
 */
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// A MonoBehaviour created on a GUI layer. All drawing and input handling happen in OnGUI, and the
/// fields hold loaded assets, per-event input snapshots and layout results carried from one frame
/// to the next.
/// </summary>
public class PosMoeInsetAnalysis2 : MonoBehaviour
{
	/// <summary>
	/// Shared instance created on the first Create call. Close acts on it only if it exists.
	/// </summary>
	private static PosMoeInsetAnalysis2 posMoeAnalysis;

	private ICursorManager cursorManager;

	private UniversalFont interfaceFont;

	private UniversalFont narrowFont;

	private UniversalFont wideFont;

	private UniversalFont wideMediumFont;

	private Texture2D backgroundTexture;

	private Texture2D textBackgroundTexture;

	private Texture2D layer1Texture;

	private Texture2D layer2Texture;

	private Texture2D layer4Texture;

	private Texture2D exitOff;

	private Texture2D exitOn;

	private Texture2D scrollBarTexture;

	private Texture2D scrollThumbTexture;

	private Texture2D dataPointBorderTexture;

	private Texture2D dataPointDividerTexture;

	private Texture2D radioOffTexture;

	private Texture2D radioOnTexture;

	private Texture2D finishOff;

	private Texture2D finishOn;

	private Texture2D buttonOff;

	private Texture2D buttonOn;

	private Texture2D analyzeOff;

	private Texture2D analyzeOn;

	private Texture2D analyzePicked;

	/// <summary>
	/// Gates all drawing in OnGUI. It also makes Dismiss act only once per Show and stops
	/// UnloadResources from running while the view is visible.
	/// </summary>
	private bool isOpen;

	/// <summary>
	/// Height of the scroll list's content, measured at the end of one frame's layout and handed to
	/// BeginScrollView on the next. It is raised to at least the viewport height before use.
	/// </summary>
	private float dataPointsFullHeight;

	private Vector2 scrollbarPosition;

	/// <summary>
	/// Cleared at the start of every OnGUI pass and set once a control takes the click, so later
	/// controls in the same pass ignore it. It is forced true while a subroutine is pending.
	/// </summary>
	private bool usedEvent;

	/// <summary>
	/// Snapshot of the pointer position and left-button state taken once per OnGUI pass, so every
	/// control in the pass tests the same values.
	/// </summary>
	private Vector2 mousePos;

	private bool isMouseDown;

	private bool isMouseUp;

	private bool isMouseHeldDown;

	/// <summary>
	/// Horizontal UI scale from PosUiFitter. It multiplies every layout constant and texture size,
	/// so the window layout is written in unscaled units.
	/// </summary>
	private float scaleFactor;

	/// <summary>
	/// True from CallSubroutine until ReturnAction.Trigger runs. While set, every button and the
	/// scrollbar ignore input.
	/// </summary>
	private bool waitingOnSubroutine;

	private AudioSource sfxAudioSource;

	private AudioClip generalClickSFX;

	private AudioClip completeSFX;

	private AudioClip failSFX;

	private string puzzleName;

	private Texture2D puzzleImage;

	/// <summary>
	/// Hotspots of the current puzzle, rebuilt from XML by Reset on each Show.
	/// </summary>
	private List<PosMoeInsetAnalysis2.AnalysisHotspot> analysisHotspots;

	/// <summary>
	/// The same dictionary that is stored in the save elements for this puzzle, so writes here
	/// change saved state directly. Keys are DataPoint names, 0 means no choice yet, and 1 to 3 is
	/// the picked radio.
	/// </summary>
	private IDictionary<string, int> hotspotChoiceMap;

	/// <summary>
	/// DataPoint of the hotspot whose choice panel is open, or null when no panel is shown.
	/// </summary>
	private string currentHotspot;

	private Texture2D currentHotspotImage;

	/// <summary>
	/// False on the first frame after a marker click. On that frame the panel is laid out with
	/// clear text and no radios, only to measure its height. From the next frame it is drawn
	/// bottom-anchored using that height.
	/// </summary>
	private bool currentHotspotHasRect;

	private Rect currentHotspotRect;

	/// <summary>
	/// Set after a wrong Finish. While true, the markers, radios, Finish, Exit and the
	/// click-to-close on the image all ignore input, and only the try-again button responds.
	/// </summary>
	private bool tryAgain;

	/// <summary>
	/// 1x1 white texture shared by DrawLine, created the first time a line is drawn.
	/// </summary>
	private static Texture2D lineTex;

	/// <summary>
	/// Copies of the skin's scrollbar styles taken by SetScrollbarStyle, so UnsetScrollbarStyle can
	/// put the skin back after the scroll view is begun.
	/// </summary>
	private GUIStyle oldVerticalScrollbarStyle;

	private GUIStyle oldVerticalScrollbarThumbStyle;

	/// <summary>
	/// Key of the tutorial caption currently shown, so HideCurrentTutorial can hide that exact
	/// caption.
	/// </summary>
	private string currentTutorialLineID;

	private Color cyanColor = new Color(0.5529f, 0.9216f, 0.96078f, 1f);

	private Color cyanColorFaded = new Color(0.2f, 0.62f, 0.67f, 0.74f);

	/// <summary>
	/// Fill colour painted into textBackgroundTexture when a label asks for a background.
	/// </summary>
	private Color backgroundColor = Color.white;

	public PosMoeInsetAnalysis2()
	{
	}

	/// <summary>
	/// Prepended to every key looked up in PosTranslator by this class.
	/// </summary>
	private static string translatorPrefix = "GUI_InsetAnalysis_";

	/// <summary>
	/// Builds the GUI layer on the first call and attaches its AudioSource. Later calls return the
	/// same instance.
	/// </summary>
	public static PosMoeInsetAnalysis2 Create()
	{
		if (PosMoeInsetAnalysis2.posMoeAnalysis == null)
		{
			PosMoeInsetAnalysis2.posMoeAnalysis = PosGuiLayers.CreateGUILayer<PosMoeInsetAnalysis2>("Moe Inset Analysis");
			PosMoeInsetAnalysis2.posMoeAnalysis.sfxAudioSource = PosMoeInsetAnalysis2.posMoeAnalysis.gameObject.AddComponent<AudioSource>();
			PosMoeInsetAnalysis2.posMoeAnalysis.sfxAudioSource.minDistance = 400f;
			// A pan level of 0 makes the click and result sounds play without 3D positioning.
			PosMoeInsetAnalysis2.posMoeAnalysis.sfxAudioSource.panLevel = 0f;
		}
		return PosMoeInsetAnalysis2.posMoeAnalysis;
	}

	public static void Close()
	{
		if (PosMoeInsetAnalysis2.posMoeAnalysis != null)
		{
			PosMoeInsetAnalysis2.posMoeAnalysis.Dismiss();
		}
	}

	/// <summary>
	/// Called from OnGUI whenever backgroundTexture is null, so that field serves as the loaded
	/// flag. The two plain textures are generated in code and the rest come from Resources. The
	/// narrow font becomes the default interface font.
	/// </summary>
	public void LoadResources()
	{
		// A single translucent black pixel, stretched over the whole screen to dim the scene
		// behind the window.
		this.backgroundTexture = new Texture2D(1, 1);
		this.backgroundTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.89f));
		this.backgroundTexture.Apply();
		this.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
		// A single pixel that DisplayLabel repaints with backgroundColor before drawing a label
		// background.
		this.textBackgroundTexture = new Texture2D(1, 1);
		this.textBackgroundTexture.SetPixel(0, 0, Color.white);
		this.textBackgroundTexture.Apply();
		this.textBackgroundTexture.wrapMode = TextureWrapMode.Repeat;
		this.layer1Texture = this.LoadTexture("Layer1");
		this.layer2Texture = this.LoadTexture("Layer2");
		this.layer4Texture = this.LoadTexture("Layer4");
		this.exitOff = this.LoadTexture("ExitOff");
		this.exitOn = this.LoadTexture("ExitOn");
		this.scrollBarTexture = this.LoadTexture("ScrollBar");
		this.scrollThumbTexture = this.LoadTexture("ScrollThumb");
		this.dataPointBorderTexture = this.LoadTexture("DataPointBorder");
		this.dataPointDividerTexture = this.LoadTexture("DataPointDivider");
		this.radioOffTexture = this.LoadTexture("RadioOff");
		this.radioOnTexture = this.LoadTexture("RadioOn");
		this.finishOff = this.LoadTexture("FinishOff");
		this.finishOn = this.LoadTexture("FinishOn");
		this.buttonOff = this.LoadTexture("ButtonOff");
		this.buttonOn = this.LoadTexture("ButtonOn");
		this.analyzeOff = this.LoadTexture("EyeOff");
		this.analyzeOn = this.LoadTexture("EyeOn");
		this.analyzePicked = this.LoadTexture("EyePicked");
		this.narrowFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
		this.wideFont = new UniversalFont("Fonts/MavenPro-Regular");
		this.wideMediumFont = new UniversalFont("Fonts/MavenPro-Medium");
		this.interfaceFont = this.narrowFont;
		this.generalClickSFX = (Resources.Load("Audio/SFX/UI/ui-generalclick") as AudioClip);
		this.completeSFX = (Resources.Load("Audio/SFX/UI/ui-person-itemanalysis-complete") as AudioClip);
		this.failSFX = (Resources.Load("Audio/SFX/UI/ui-person-itemanalysis-fail") as AudioClip);
	}

	/// <summary>
	/// Returns early when nothing is loaded or when the view is open, so a low-memory event during
	/// play leaves the textures in place. Generated textures are destroyed, loaded ones are
	/// unloaded, and every field is set to null so the next open reloads them.
	/// </summary>
	public void UnloadResources()
	{
		if (this.backgroundTexture == null)
		{
			return;
		}
		if (this.isOpen)
		{
			return;
		}
		UnityEngine.Object.Destroy(this.backgroundTexture);
		UnityEngine.Object.Destroy(this.textBackgroundTexture);
		Resources.UnloadAsset(this.layer1Texture);
		Resources.UnloadAsset(this.layer2Texture);
		Resources.UnloadAsset(this.layer4Texture);
		Resources.UnloadAsset(this.exitOff);
		Resources.UnloadAsset(this.exitOn);
		Resources.UnloadAsset(this.scrollBarTexture);
		Resources.UnloadAsset(this.scrollThumbTexture);
		Resources.UnloadAsset(this.dataPointBorderTexture);
		Resources.UnloadAsset(this.dataPointDividerTexture);
		Resources.UnloadAsset(this.radioOffTexture);
		Resources.UnloadAsset(this.radioOnTexture);
		Resources.UnloadAsset(this.finishOff);
		Resources.UnloadAsset(this.finishOn);
		Resources.UnloadAsset(this.buttonOff);
		Resources.UnloadAsset(this.buttonOn);
		Resources.UnloadAsset(this.analyzeOff);
		Resources.UnloadAsset(this.analyzeOn);
		Resources.UnloadAsset(this.analyzePicked);
		this.backgroundTexture = null;
		this.textBackgroundTexture = null;
		this.layer1Texture = null;
		this.layer2Texture = null;
		this.layer4Texture = null;
		this.exitOff = null;
		this.exitOn = null;
		this.scrollBarTexture = null;
		this.scrollThumbTexture = null;
		this.dataPointBorderTexture = null;
		this.dataPointDividerTexture = null;
		this.radioOffTexture = null;
		this.radioOnTexture = null;
		this.finishOff = null;
		this.finishOn = null;
		this.buttonOff = null;
		this.buttonOn = null;
		this.analyzeOff = null;
		this.analyzeOn = null;
		this.analyzePicked = null;
	}

	/// <summary>
	/// Loads a texture from the analysis item GUI folder. The cast yields null when the asset is
	/// missing or is not a Texture2D.
	/// </summary>
	private Texture2D LoadTexture(string textureName)
	{
		return Resources.Load("Interfaces/Analysis/ItemGUI/" + textureName, typeof(Texture2D)) as Texture2D;
	}

	/// <summary>
	/// Volume is read from preferences on every play, so a changed setting applies to the next
	/// sound. Assigning the clip stops whatever this source was playing.
	/// </summary>
	private void PlayAudioClip(AudioClip audioClip)
	{
		this.sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		this.sfxAudioSource.clip = audioClip;
		this.sfxAudioSource.Play();
	}

	/// <summary>
	/// puzzleName must be set before Reset, because Reset uses it to find the XML entry and the
	/// saved choices. The scroll list starts at the top and the first tutorial is offered.
	/// </summary>
	public void Show(string puzzleName)
	{
		this.puzzleName = puzzleName;
		this.puzzleImage = (Resources.Load("Interfaces/Analysis/Inset/Analysis-" + puzzleName, typeof(Texture2D)) as Texture2D);
		this.Reset();
		this.isOpen = true;
		this.scrollbarPosition = new Vector2(0f, 0f);
		this.ShowTutorial("_InsetTutorial1");
	}

	/// <summary>
	/// Releases only the per-puzzle images: the puzzle image and each hotspot image. The UI
	/// textures stay loaded until UnloadResources runs. A second call does nothing because isOpen
	/// is already false.
	/// </summary>
	public void Dismiss()
	{
		if (this.isOpen)
		{
			this.isOpen = false;
			Resources.UnloadAsset(this.puzzleImage);
			this.puzzleImage = null;
			foreach (PosMoeInsetAnalysis2.AnalysisHotspot analysisHotspot in this.analysisHotspots)
			{
				Resources.UnloadAsset(analysisHotspot.Image);
				analysisHotspot.Image = null;
			}
		}
	}

	/// <summary>
	/// Subscribes to low-memory notifications. Destroy removes this subscription.
	/// </summary>
	public void Start()
	{
		MemoryManager.OnMemoryLow += this.OnMemoryLow;
	}

	/// <summary>
	/// Unsubscribes and then tries to unload. The unload is skipped if the view is still open.
	/// </summary>
	public void Destroy()
	{
		MemoryManager.OnMemoryLow -= this.OnMemoryLow;
		this.UnloadResources();
	}

	public void OnMemoryLow()
	{
		this.UnloadResources();
	}

	/// <summary>
	/// Rebuilds the hotspot list. The XML root's Puzzle elements are walked, and for the one whose
	/// Name matches, each Hotspot child supplies a DataPoint, a Position and its Correct values.
	/// Each image path joins the puzzle name and DataPoint; for puzzle "P" and data point "D" it is
	/// Interfaces/Analysis/Inset/Analysis-P_D. If the XML fails to load, the list stays empty.
	/// </summary>
	private void Reset()
	{
		this.analysisHotspots = new List<PosMoeInsetAnalysis2.AnalysisHotspot>();
		PosMoeSaveElementsObject saveElements = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		// The first time a puzzle is opened, an empty choice dictionary is created for it in the
		// save data.
		if (!saveElements.insetChoiceMap.ContainsKey(this.puzzleName))
		{
			saveElements.insetChoiceMap.Add(this.puzzleName, new Dictionary<string, int>());
		}
		this.hotspotChoiceMap = saveElements.insetChoiceMap[this.puzzleName];
		XmlDocument xmlDocument = PosXml.LoadXmlDocument("Interfaces/Analysis/Analysis-Inset2-DataPoints");
		if (xmlDocument != null)
		{
			foreach (object rootChild in xmlDocument.DocumentElement)
			{
				XmlNode rootNode = (XmlNode)rootChild;
				if (rootNode is XmlElement)
				{
					XmlElement puzzleElement = rootNode as XmlElement;
					if (puzzleElement.Name == "Puzzle")
					{
						string puzzleElementName = PosXml.ReadParameter(puzzleElement, "Name");
						if (puzzleElementName.Equals(this.puzzleName))
						{
							foreach (object puzzleChild in puzzleElement.ChildNodes)
							{
								XmlNode puzzleChildNode = (XmlNode)puzzleChild;
								if (puzzleChildNode is XmlElement)
								{
									XmlElement hotspotElement = puzzleChildNode as XmlElement;
									if (hotspotElement.Name == "Hotspot")
									{
										PosMoeInsetAnalysis2.AnalysisHotspot hotspot = new PosMoeInsetAnalysis2.AnalysisHotspot();
										hotspot.DataPoint = PosXml.ReadParameter(hotspotElement, "DataPoint");
										hotspot.CorrectChoices = new List<int>();
										hotspot.Position = PosXml.ReadPoint(hotspotElement, "Position");
										string imagePath = "Interfaces/Analysis/Inset/Analysis-" + this.puzzleName + "_" + hotspot.DataPoint;
										hotspot.Image = (Resources.Load(imagePath, typeof(Texture2D)) as Texture2D);
										if (hotspot.Image == null)
										{
											Debug.LogError("Couldn't load: " + imagePath);
										}
										foreach (object hotspotChild in hotspotElement.ChildNodes)
										{
											XmlNode hotspotChildNode = (XmlNode)hotspotChild;
											if (hotspotChildNode is XmlElement)
											{
												XmlElement correctElement = hotspotChildNode as XmlElement;
												if (correctElement.Name == "Correct")
												{
													// int.Parse throws on text that is not an integer,
													// which ends Reset partway through.
													hotspot.CorrectChoices.Add(int.Parse(correctElement.InnerText));
												}
											}
										}
										// Choices already saved are kept, and only new data points
										// start unanswered.
										if (!this.hotspotChoiceMap.ContainsKey(hotspot.DataPoint))
										{
											this.hotspotChoiceMap.Add(hotspot.DataPoint, 0);
										}
										this.analysisHotspots.Add(hotspot);
									}
								}
							}
						}
					}
				}
			}
		}
		// Any choice panel left open from an earlier session is closed.
		this.currentHotspot = null;
		this.currentHotspotHasRect = false;
	}

	/// <summary>
	/// Draws in this order: dimmer, window layers, data-point list, puzzle image, markers, choice
	/// panel, status or Finish, top frame, title, Exit, and the try-again overlay. Buttons are
	/// tested in the same order, and since the first hit consumes the event, earlier controls win
	/// overlapping clicks.
	/// </summary>
	public void OnGUI()
	{
		// A lower GUI depth draws this layer on top of GUI layers with a higher depth.
		GUI.depth = -2;
		this.cursorManager = LogicManager.InterfaceManager.CursorManager;
		// While closed, the cursor manager is told on every pass that the pointer has left this
		// GUI.
		if (!this.isOpen)
		{
			this.cursorManager.NotifyHoverGUIExited(base.gameObject);
			return;
		}
		this.cursorManager.NotifyHoverGUIEntered(base.gameObject);
		if (this.backgroundTexture == null)
		{
			this.LoadResources();
		}
		Event currentEvent = Event.current;
		this.usedEvent = false;
		this.mousePos = currentEvent.mousePosition;
		this.isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		this.isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		this.isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		// A pending subroutine marks the event as used up front, so no button or scrollbar reacts
		// in this pass.
		if (this.waitingOnSubroutine)
		{
			this.usedEvent = true;
		}
		this.scaleFactor = PosUiFitter.GetXScaleFactor();
		float smallMargin = 10f * this.scaleFactor;
		float largeMargin = 40f * this.scaleFactor;
		Rect screenRect = PosUiFitter.GetGUIRect();
		GUI.DrawTexture(screenRect, this.backgroundTexture);
		float windowWidth = this.layer1Texture.width * this.scaleFactor;
		float windowHeight = this.layer1Texture.height * this.scaleFactor;
		Rect windowRect = new Rect(screenRect.center.x - windowWidth / 2f, screenRect.center.y - windowHeight / 2f, windowWidth, windowHeight);
		GUI.DrawTexture(windowRect, this.layer1Texture);
		GUI.DrawTexture(windowRect, this.layer2Texture);
		// Keeps the scroll content clear of the custom thumb width, plus 5 units.
		float scrollbarSpace = (GUI.skin.verticalScrollbarThumb.fixedWidth + 5f) * this.scaleFactor;
		// The list viewport sits at fixed window-layout coordinates scaled to the screen.
		Rect dataPointsViewRect = new Rect(windowRect.x + 1420f * this.scaleFactor, windowRect.y + 376f * this.scaleFactor, 370f * this.scaleFactor, 724f * this.scaleFactor);
		this.interfaceFont = this.wideFont;
		// Both headings are bottom-anchored: the _DataPoints title ends largeMargin above the
		// list, and _Analysis ends smallMargin above the title's top edge.
		Rect dataPointsTitleRect = this.DisplayLabel(dataPointsViewRect.x + largeMargin, dataPointsViewRect.y - largeMargin, this.SpaceLabel("_DataPoints"), this.cyanColor, 26f, TextAnchor.LowerLeft, false, false, false, 0f, false, false);
		this.DisplayLabel(dataPointsViewRect.x + largeMargin, dataPointsTitleRect.y - smallMargin, this.SpaceLabel("_Analysis"), this.cyanColorFaded, 24f, TextAnchor.LowerLeft, false, false, false, 0f, false, false);
		this.interfaceFont = this.narrowFont;
		if (this.dataPointsFullHeight < dataPointsViewRect.height)
		{
			this.dataPointsFullHeight = dataPointsViewRect.height;
		}
		this.SetScrollbarStyle();
		this.scrollbarPosition = PosGuiLayers.ScrollFromInput(dataPointsViewRect, this.scrollbarPosition, this.dataPointsFullHeight);
		Vector2 scrollViewPosition = GUI.BeginScrollView(dataPointsViewRect, this.scrollbarPosition, new Rect(0f, 0f, dataPointsViewRect.width - scrollbarSpace, this.dataPointsFullHeight));
		// BeginScrollView returns the position after scrollbar interaction. It is accepted only
		// during a mouse press, hold or release that no other control has consumed and when no
		// subroutine is pending.
		if (!this.scrollbarPosition.Equals(scrollViewPosition) && !this.waitingOnSubroutine && !this.usedEvent && (this.isMouseUp || this.isMouseDown || this.isMouseHeldDown))
		{
			this.scrollbarPosition = scrollViewPosition;
		}
		// The skin is restored right after BeginScrollView, which is where the scrollbar was drawn
		// with the custom textures.
		this.UnsetScrollbarStyle();
		// From here until EndScrollView, coordinates are relative to the scroll content, not the
		// screen.
		float listStartX = 10f * this.scaleFactor;
		float layoutX = listStartX;
		float verticalSpacing = 10f * this.scaleFactor;
		float layoutY = verticalSpacing;
		float dividerWidth = this.dataPointDividerTexture.width * this.scaleFactor;
		float dividerHeight = this.dataPointDividerTexture.height * this.scaleFactor;
		float borderWidth = this.dataPointBorderTexture.width * this.scaleFactor;
		float borderHeight = this.dataPointBorderTexture.height * this.scaleFactor;
		float wordWrapWidth = 287f * this.scaleFactor;
		// Once solved, the translated solution text is placed between two dividers above the
		// answered entries.
		if (PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			Rect solutionTopDividerRect = new Rect(layoutX, layoutY, dividerWidth, dividerHeight);
			GUI.DrawTexture(solutionTopDividerRect, this.dataPointDividerTexture);
			layoutY += solutionTopDividerRect.height + verticalSpacing / 2f;
			this.interfaceFont = this.wideMediumFont;
			Rect solutionLabelRect = this.DisplayLabel(layoutX, layoutY, this.puzzleName + "_Solution", this.cyanColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
			layoutY += solutionLabelRect.height;
			this.interfaceFont = this.narrowFont;
			layoutY += verticalSpacing / 2f;
			Rect solutionBottomDividerRect = new Rect(layoutX, layoutY, dividerWidth, dividerHeight);
			GUI.DrawTexture(solutionBottomDividerRect, this.dataPointDividerTexture);
			layoutY += solutionBottomDividerRect.height;
			layoutY += verticalSpacing;
		}
		// Correctness and the answered count are worked out while the list is drawn. For example,
		// with three hotspots whose saved choices are 2, 0 and 1 and whose correct sets are {2},
		// {1} and {3}, answeredCount is 2 and allCorrect is false.
		bool allCorrect = true;
		int answeredCount = 0;
		foreach (PosMoeInsetAnalysis2.AnalysisHotspot analysisHotspot in this.analysisHotspots)
		{
			// Unanswered hotspots are left out of the list, and any one of them makes allCorrect
			// false.
			if (this.hotspotChoiceMap[analysisHotspot.DataPoint] == 0)
			{
				allCorrect = false;
			}
			else
			{
				// A choice counts as correct if it matches any entry in CorrectChoices.
				if (!analysisHotspot.CorrectChoices.Contains(this.hotspotChoiceMap[analysisHotspot.DataPoint]))
				{
					allCorrect = false;
				}
				answeredCount++;
				Rect entryTopDividerRect = new Rect(layoutX, layoutY, dividerWidth, dividerHeight);
				GUI.DrawTexture(entryTopDividerRect, this.dataPointDividerTexture);
				layoutY += entryTopDividerRect.height + verticalSpacing / 2f;
				Rect entryImageRect = new Rect(layoutX, layoutY, borderWidth, borderHeight);
				GUI.DrawTexture(entryImageRect, analysisHotspot.Image);
				PosUiHotspots.DrawHotspotBackground(this.ShrinkRect(entryImageRect), 3);
				layoutY += entryImageRect.height + verticalSpacing;
				this.interfaceFont = this.wideMediumFont;
				Rect entryLabelRect = this.DisplayLabel(layoutX, layoutY, this.puzzleName + "_" + analysisHotspot.DataPoint, this.cyanColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
				layoutY += entryLabelRect.height;
				// The answer text comes from a key built from the puzzle name, DataPoint and
				// choice number, for example P_D_Choice2 under the prefix.
				entryLabelRect = this.DisplayLabel(layoutX, layoutY, this.puzzleName + "_" + analysisHotspot.DataPoint + "_Choice" + this.hotspotChoiceMap[analysisHotspot.DataPoint], this.cyanColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
				layoutY += entryLabelRect.height;
				this.interfaceFont = this.narrowFont;
				layoutY += verticalSpacing / 2f;
				Rect entryBottomDividerRect = new Rect(layoutX, layoutY, dividerWidth, dividerHeight);
				GUI.DrawTexture(entryBottomDividerRect, this.dataPointDividerTexture);
				layoutY += entryBottomDividerRect.height;
				layoutY += verticalSpacing;
			}
		}
		// The measured height is stored for the next frame, because this frame's scroll view was
		// already begun with the previous value.
		this.dataPointsFullHeight = layoutY;
		GUI.EndScrollView();
		float puzzleImageWidth = this.puzzleImage.width * this.scaleFactor;
		float puzzleImageHeight = this.puzzleImage.height * this.scaleFactor;
		Rect puzzleImageRect = new Rect(windowRect.x + 120f * this.scaleFactor, windowRect.y + 230f * this.scaleFactor, puzzleImageWidth, puzzleImageHeight);
		GUI.DrawTexture(puzzleImageRect, this.puzzleImage);
		// Uses the panel rect measured on the previous frame, so a freshly opened panel does not
		// block marker hovering until its second frame.
		bool mouseOverChoicePanel = false;
		if (this.currentHotspotHasRect && this.currentHotspotRect.Contains(this.mousePos))
		{
			mouseOverChoicePanel = true;
		}
		float markerWidth = this.analyzeOff.width * this.scaleFactor;
		float markerHeight = this.analyzeOff.height * this.scaleFactor;
		// Position is in unscaled image pixels. At scale 0.5, Position (100,50) gives a scaled
		// point of (50,25) and an offset of (2.5,11.5), so the marker's corner lands at image
		// x+47.5, y+13.5.
		Vector2 markerOffset = new Vector2(5f, 23f) * this.scaleFactor;
		// Markers are hidden entirely once the puzzle is solved.
		if (!PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			foreach (PosMoeInsetAnalysis2.AnalysisHotspot markerHotspot in this.analysisHotspots)
			{
				Vector3 scaledPosition = (Vector3)(markerHotspot.Position * this.scaleFactor);
				Rect markerRect = new Rect(puzzleImageRect.x + scaledPosition.x - markerOffset.x, puzzleImageRect.y + scaledPosition.y - markerOffset.y, markerWidth, markerHeight);
				// Markers respond only when the pointer is not over the open panel and no
				// try-again is showing. Otherwise they are drawn in their answered or unanswered
				// state only.
				if (!mouseOverChoicePanel && !this.tryAgain)
				{
					if (markerRect.Contains(this.mousePos))
					{
						GUI.DrawTexture(markerRect, this.analyzeOn);
					}
					else if (this.hotspotChoiceMap[markerHotspot.DataPoint] == 0)
					{
						GUI.DrawTexture(markerRect, this.analyzeOff);
					}
					else
					{
						GUI.DrawTexture(markerRect, this.analyzePicked);
					}
					// Selecting a marker switches the panel to that hotspot and clears HasRect,
					// which forces a measuring pass before the panel is drawn.
					if (this.InterpretButton(markerRect))
					{
						this.currentHotspot = markerHotspot.DataPoint;
						this.currentHotspotImage = markerHotspot.Image;
						this.currentHotspotHasRect = false;
					}
				}
				else if (this.hotspotChoiceMap[markerHotspot.DataPoint] == 0)
				{
					GUI.DrawTexture(markerRect, this.analyzeOff);
				}
				else
				{
					GUI.DrawTexture(markerRect, this.analyzePicked);
				}
			}
		}
		if (this.currentHotspot != null)
		{
			float radioWidth = this.radioOnTexture.width * this.scaleFactor;
			float radioHeight = this.radioOnTexture.height * this.scaleFactor;
			float panelGap = 5f * this.scaleFactor;
			float choiceLabelOffsetY = 3f * this.scaleFactor;
			float choicePanelWidth = radioWidth + panelGap + wordWrapWidth;
			// The panel's right edge is fixed at 1380 window units, so the panel grows to the left
			// as its width grows.
			layoutX = windowRect.x + 1380f * this.scaleFactor - choicePanelWidth;
			Color panelTextColor = Color.clear;
			if (this.currentHotspotHasRect)
			{
				float previewWidth = this.currentHotspotImage.width * this.scaleFactor;
				float previewHeight = this.currentHotspotImage.height * this.scaleFactor;
				// The hotspot's preview image sits right-aligned just above the panel, with a gap
				// of 4*panelGap, which is 20 units at scale 1.
				Rect previewRect = new Rect(this.currentHotspotRect.xMax - previewWidth, this.currentHotspotRect.y - previewHeight - panelGap * 4f, previewWidth, previewHeight);
				GUI.DrawTexture(previewRect, this.currentHotspotImage);
				PosUiHotspots.DrawHotspotBackground(this.ShrinkRect(previewRect), 3);
				PosUiHotspots.DrawHotspotBackground(this.currentHotspotRect, 0);
				panelTextColor = this.cyanColor;
				// Anchors the bottom of the panel at 1080 layout units, using the height measured
				// in the previous frame, e.g. a 200-pixel panel at scale 1 starts at windowRect.y+880.
				layoutY = windowRect.y + 1080f * this.scaleFactor - this.currentHotspotRect.height;
			}
			else
			{
				// The measuring pass lays the panel out at a fixed height, with clear text and no
				// radios drawn.
				layoutY = windowRect.y + 680f * this.scaleFactor;
			}
			this.currentHotspotRect = new Rect(layoutX, layoutY, choicePanelWidth, 10f);
			this.interfaceFont = this.wideMediumFont;
			Rect panelLabelRect = this.DisplayLabel(layoutX, layoutY, this.puzzleName + "_" + this.currentHotspot, panelTextColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
			layoutY += panelLabelRect.height + panelGap;
			// Exactly three choices are offered. A saved value outside 1 to 3 leaves every radio
			// off.
			for (int i = 1; i <= 3; i++)
			{
				Texture2D radioTexture = this.radioOffTexture;
				if (i == this.hotspotChoiceMap[this.currentHotspot])
				{
					radioTexture = this.radioOnTexture;
				}
				Rect radioRect = new Rect(layoutX, layoutY, radioWidth, radioHeight);
				if (this.currentHotspotHasRect)
				{
					GUI.DrawTexture(radioRect, radioTexture);
				}
				panelLabelRect = this.DisplayLabel(radioRect.xMax + panelGap, radioRect.y + choiceLabelOffsetY, this.puzzleName + "_" + this.currentHotspot + "_Choice" + i, panelTextColor, 20f, TextAnchor.UpperLeft, false, false, true, wordWrapWidth, false, false);
				// Each row moves down by whichever is taller, the wrapped label or the radio, plus
				// the gap.
				layoutY = Mathf.Max(panelLabelRect.yMax, radioRect.yMax) + panelGap;
				if (!this.tryAgain && this.InterpretButton(radioRect))
				{
					// The pick is written straight into the saved choice dictionary.
					this.hotspotChoiceMap[this.currentHotspot] = i;
				}
			}
			this.interfaceFont = this.narrowFont;
			// Height runs from the panel's top to just past its last row. The next frame uses it
			// both to anchor the panel and for the pointer-over test.
			this.currentHotspotRect.height = layoutY - this.currentHotspotRect.y;
			this.currentHotspotHasRect = true;
		}
		// A release on the puzzle image that no marker or radio consumed closes the panel. Because
		// markers are tested first, clicking another marker switches panels instead of closing.
		if (!this.tryAgain && !mouseOverChoicePanel && puzzleImageRect.Contains(this.mousePos) && !this.waitingOnSubroutine && !this.usedEvent && this.isMouseUp)
		{
			this.usedEvent = true;
			this.currentHotspot = null;
			this.currentHotspotHasRect = false;
		}
		float statusLabelX = windowRect.x + 1424f * this.scaleFactor;
		float statusLabelY = windowRect.y + 1133f * this.scaleFactor;
		// With 2 of 5 hotspots answered this reads as the translated Found label followed by ":
		// 2/5".
		string statusText = PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + "_Found") + ": " + answeredCount + "/" + this.analysisHotspots.Count;
		if (PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			// Once solved, the status becomes a key that DisplayLabel translates.
			statusText = "_InsetAnalysisComplete";
		}
		Color statusColor = this.cyanColor;
		this.interfaceFont = this.narrowFont;
		// Finish is offered only when every hotspot has a choice and the puzzle is not solved yet.
		// Whether the answers are correct is checked only on click, through allCorrect.
		if (answeredCount == this.analysisHotspots.Count && !PosScript.GetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved"))
		{
			// ShowTutorial records the tutorial as viewed, so this second tutorial appears at most
			// once even though this line runs every frame.
			this.ShowTutorial("_InsetTutorial2");
			float finishWidth = this.finishOn.width * this.scaleFactor;
			float finishHeight = this.finishOn.height * this.scaleFactor;
			Rect finishRect = new Rect(dataPointsViewRect.x, dataPointsViewRect.yMax + 20f * this.scaleFactor, finishWidth, finishHeight);
			if (finishRect.Contains(this.mousePos))
			{
				GUI.DrawTexture(finishRect, this.finishOn);
			}
			else
			{
				GUI.DrawTexture(finishRect, this.finishOff);
			}
			this.DisplayLabel(finishRect.center.x, finishRect.y + finishHeight * 0.65f, "_Finish", this.cyanColor, 32f, TextAnchor.MiddleCenter, true, true, false, 0f, false, false);
			if (!this.tryAgain && this.InterpretButton(finishRect))
			{
				this.currentHotspot = null;
				this.currentHotspotHasRect = false;
				// On success the solved flag hides the markers and shows the solution block from
				// the next frame, and the list scrolls back to the top.
				if (allCorrect)
				{
					PosScript.SetGlobalBool("Analysis_Inset_" + this.puzzleName + "_IsSolved", true);
					this.scrollbarPosition = Vector2.zero;
					this.PlayAudioClip(this.completeSFX);
					// Runs the script named Inset_<puzzle>_Solved and blocks input until it
					// reports back.
					this.CallSubroutine("Inset_" + this.puzzleName + "_Solved");
				}
				else
				{
					// On failure the saved choices are kept, so the player corrects them after
					// dismissing the overlay.
					this.tryAgain = true;
					this.PlayAudioClip(this.failSFX);
					this.ShowTutorial("_InsetTutorial3");
				}
			}
		}
		else
		{
			this.DisplayLabel(statusLabelX, statusLabelY, statusText, statusColor, 44f, TextAnchor.UpperLeft, false, false, false, 0f, false, false);
		}
		// The top frame layer is drawn over the list, image and panel.
		GUI.DrawTexture(windowRect, this.layer4Texture);
		this.interfaceFont = this.wideFont;
		this.DisplayLabel(windowRect.x + 1000f * this.scaleFactor, windowRect.y + 1140f * this.scaleFactor, this.SpaceLabel(this.puzzleName), this.cyanColor, 26f, TextAnchor.MiddleCenter, true, true, false, 0f, false, false);
		this.interfaceFont = this.narrowFont;
		float exitWidth = this.exitOn.width * this.scaleFactor;
		float exitHeight = this.exitOn.height * this.scaleFactor;
		Rect exitRect = new Rect(windowRect.x + 1710f * this.scaleFactor, windowRect.y + 1130f * this.scaleFactor, exitWidth, exitHeight);
		if (exitRect.Contains(this.mousePos))
		{
			GUI.DrawTexture(exitRect, this.exitOn);
		}
		else
		{
			GUI.DrawTexture(exitRect, this.exitOff);
		}
		this.DisplayLabel(exitRect.xMax - 20f * this.scaleFactor, exitRect.yMax - 5f * this.scaleFactor, "_Exit", this.cyanColor, 32f, TextAnchor.LowerRight, false, false, false, 0f, false, false);
		if (!this.tryAgain && this.InterpretButton(exitRect))
		{
			// After Dismiss, the next OnGUI pass sees isOpen false and tells the cursor manager
			// the pointer has left.
			this.Dismiss();
		}
		if (this.tryAgain)
		{
			// The overlay is a 300-unit square centred on the puzzle image.
			float tryAgainWidth = 300f * this.scaleFactor;
			float tryAgainHeight = 300f * this.scaleFactor;
			Rect tryAgainRect = new Rect(puzzleImageRect.x + (puzzleImageWidth - tryAgainWidth) / 2f, puzzleImageRect.y + (puzzleImageHeight - tryAgainHeight) / 2f, tryAgainWidth, tryAgainHeight);
			PosUiHotspots.DrawHotspotBackground(tryAgainRect, 0);
			this.interfaceFont = this.wideMediumFont;
			this.DisplayLabel(tryAgainRect.x + smallMargin, tryAgainRect.y + smallMargin, "_TryAgainMessage", this.cyanColor, 22f, TextAnchor.UpperLeft, false, false, true, tryAgainWidth - smallMargin * 2f, false, false);
			this.interfaceFont = this.narrowFont;
			float tryAgainButtonWidth = this.buttonOn.width * this.scaleFactor;
			float tryAgainButtonHeight = this.buttonOn.height * this.scaleFactor;
			Rect tryAgainButtonRect = new Rect(tryAgainRect.center.x - tryAgainButtonWidth / 2f, tryAgainRect.yMax - largeMargin - tryAgainButtonHeight, tryAgainButtonWidth, tryAgainButtonHeight);
			if (tryAgainButtonRect.Contains(this.mousePos))
			{
				GUI.DrawTexture(tryAgainButtonRect, this.buttonOn);
			}
			else
			{
				GUI.DrawTexture(tryAgainButtonRect, this.buttonOff);
			}
			this.DisplayCenteredLabel(tryAgainButtonRect.center.x, tryAgainButtonRect.y + tryAgainButtonRect.height * 0.65f, "_TryAgain", this.cyanColor, 32f);
			// This button is the only control that still takes clicks while tryAgain is set.
			if (this.InterpretButton(tryAgainButtonRect))
			{
				this.tryAgain = false;
			}
		}
		// Any press or release while open hides the tutorial caption and marks the Unity event as
		// used, so GUI behind this layer does not also receive it.
		if (this.isMouseDown || this.isMouseUp)
		{
			this.HideCurrentTutorial();
			currentEvent.Use();
		}
	}

	/// <summary>
	/// Rotates the GUI matrix around pointA and draws the 1x1 texture stretched to the segment
	/// length, then restores the matrix. Vector3.Angle is unsigned, so the sign flips when B is
	/// higher on screen; for A(0,0) and B(0,-10) the angle becomes -90.
	/// </summary>
	private static void DrawLine(Vector2 pointA, Vector2 pointB, float width)
	{
		Matrix4x4 oldMatrix = GUI.matrix;
		if (!PosMoeInsetAnalysis2.lineTex)
		{
			PosMoeInsetAnalysis2.lineTex = new Texture2D(1, 1);
			PosMoeInsetAnalysis2.lineTex.SetPixel(0, 0, Color.white);
			PosMoeInsetAnalysis2.lineTex.Apply();
		}
		float angle = Vector3.Angle(pointB - pointA, Vector2.right);
		if (pointA.y > pointB.y)
		{
			angle = -angle;
		}
		GUIUtility.RotateAroundPivot(angle, pointA);
		GUI.DrawTexture(new Rect(pointA.x, pointA.y, (pointB - pointA).magnitude, width), PosMoeInsetAnalysis2.lineTex);
		GUI.matrix = oldMatrix;
	}

	/// <summary>
	/// Insets a rect by 5 scaled units on every side. At scale 1, a 100x80 rect becomes 90x70,
	/// offset by 5 in x and y.
	/// </summary>
	private Rect ShrinkRect(Rect imageRect)
	{
		float inset = 5f * this.scaleFactor;
		return new Rect(imageRect.x + inset, imageRect.y + inset, imageRect.width - inset * 2f, imageRect.height - inset * 2f);
	}

	/// <summary>
	/// Translates the label and puts a space between characters, so "ABC" becomes "A B C"; the
	/// trailing space is cut off.
	/// </summary>
	private string SpaceLabel(string label)
	{
		string spacedText = string.Empty;
		string translatedLabel = PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + label);
		foreach (char character in translatedLabel)
		{
			spacedText = spacedText + character + " ";
		}
		spacedText = spacedText.Substring(0, spacedText.Length - 1);
		return spacedText;
	}

	/// <summary>
	/// Centres the label on (x, y) in both directions.
	/// </summary>
	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
	{
		return this.DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true, false, 0f, false, false);
	}

	/// <summary>
	/// Left-aligns the label at x and centres it vertically on y.
	/// </summary>
	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
	{
		return this.DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true, false, 0f, false, false);
	}

	/// <summary>
	/// (x, y) names the label's anchor point. Right anchors shift it left by the width, lower
	/// anchors shift it up by the height, and the centred flags shift it by half. Width is
	/// wordWrapWidth when wrapping, otherwise the text's natural width, and height comes from
	/// CalcHeight. The drawn rect is returned so callers can stack the next element below it.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0f, bool showBackground = false, bool isBold = false)
	{
		// The key is the prefix plus text, and the raw text is passed as the second argument.
		string nonDevText = PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text);
		GUIContent labelContent = new GUIContent(nonDevText);
		GUIStyle labelStyle = new GUIStyle();
		labelStyle.alignment = textAnchor;
		labelStyle.normal.textColor = color;
		// Size is scaled and rounded up, so 26 at scale 0.75 gives 20.
		this.interfaceFont.ForSize(labelStyle, Mathf.CeilToInt(fontSize * this.scaleFactor));
		labelStyle.wordWrap = wordWrap;
		if (showBackground)
		{
			int padding = Mathf.FloorToInt(5f * this.scaleFactor);
			labelStyle.padding = new RectOffset(padding, padding, padding, padding);
		}
		if (isBold)
		{
			labelStyle.fontStyle = FontStyle.Bold;
		}
		float minWidth = 0f;
		float labelWidth = 0f;
		if (wordWrap)
		{
			labelWidth = wordWrapWidth;
		}
		else
		{
			labelStyle.CalcMinMaxWidth(labelContent, out minWidth, out labelWidth);
		}
		float labelHeight = labelStyle.CalcHeight(labelContent, labelWidth);
		if (xCentered)
		{
			x -= labelWidth / 2f;
		}
		if (yCentered)
		{
			y -= labelHeight / 2f;
		}
		if (textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.UpperRight)
		{
			x -= labelWidth;
		}
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight)
		{
			y -= labelHeight;
		}
		Rect labelRect = new Rect(x, y, labelWidth, labelHeight);
		if (showBackground)
		{
			// The background pixel is repainted on every call, so the label takes whatever
			// backgroundColor holds at that moment.
			this.textBackgroundTexture.SetPixel(0, 0, this.backgroundColor);
			this.textBackgroundTexture.Apply();
			GUI.DrawTexture(labelRect, this.textBackgroundTexture);
		}
		GUI.Label(labelRect, labelContent, labelStyle);
		return labelRect;
	}

	private string AddColon(string text)
	{
		return PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text) + ":";
	}

	private string AddBulletAndCaps(string text)
	{
		return "• " + PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text).ToUpper();
	}

	private string AllCaps(string text)
	{
		return PosTranslator.GetValue(PosMoeInsetAnalysis2.translatorPrefix + text, text).ToUpper();
	}

	/// <summary>
	/// Draws the texture and then tests it as a button in the same call.
	/// </summary>
	private bool DisplayButton(Rect buttonRect, Texture2D button)
	{
		GUI.DrawTexture(buttonRect, button);
		return this.InterpretButton(buttonRect);
	}

	private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
	{
		GUI.DrawTexture(buttonRect, button);
		return this.InterpretButton(buttonRect, offset);
	}

	private bool InterpretButton(Rect buttonRect)
	{
		return this.InterpretButton(buttonRect, false, new Vector2(0f, 0f));
	}

	private bool InterpretButton(Rect buttonRect, bool isOverlay)
	{
		return this.InterpretButton(buttonRect, isOverlay, new Vector2(0f, 0f));
	}

	private bool InterpretButton(Rect buttonRect, Vector2 offset)
	{
		return this.InterpretButton(buttonRect, false, offset);
	}

	/// <summary>
	/// Hovering sets the cursor's hover flag, and a release inside the rect plays the click sound,
	/// returns true and consumes the event. The offset shifts only the hit area, not the drawn
	/// image.
	/// </summary>
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
	{
		bool result = false;
		Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
		if (!this.waitingOnSubroutine && !this.usedEvent && offsetButtonRect.Contains(this.mousePos))
		{
			this.cursorManager.EnableHoverGUIFlag(base.gameObject);
			if (this.isMouseUp)
			{
				this.PlayAudioClip(this.generalClickSFX);
				result = true;
				this.usedEvent = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Same as InterpretButton, but fires on the press rather than the release.
	/// </summary>
	private bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
	{
		bool result = false;
		Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
		if (!this.waitingOnSubroutine && !this.usedEvent && offsetButtonRect.Contains(this.mousePos))
		{
			this.cursorManager.EnableHoverGUIFlag(base.gameObject);
			if (this.isMouseDown)
			{
				this.PlayAudioClip(this.generalClickSFX);
				result = true;
				this.usedEvent = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Draws the texture at scaled size, centred on (x, y), and returns its rect.
	/// </summary>
	private Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * this.scaleFactor;
		float height = texture.height * this.scaleFactor;
		Rect textureRect = new Rect(x - width / 2f, y - height / 2f, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}

	/// <summary>
	/// Centres the texture on x, with its top edge at y.
	/// </summary>
	private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * this.scaleFactor;
		float height = texture.height * this.scaleFactor;
		Rect textureRect = new Rect(x - width / 2f, y, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}

	/// <summary>
	/// Places the texture's left edge at x and centres it vertically on y.
	/// </summary>
	private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * this.scaleFactor;
		float height = texture.height * this.scaleFactor;
		Rect textureRect = new Rect(x, y - height / 2f, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}

	/// <summary>
	/// Places the texture's top-left corner at (x, y).
	/// </summary>
	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * this.scaleFactor;
		float height = texture.height * this.scaleFactor;
		Rect textureRect = new Rect(x, y, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}

	/// <summary>
	/// Does nothing for a missing interface manager or an empty name. The flags are set before the
	/// call, so if the callback runs during the call it still leaves waitingOnSubroutine cleared.
	/// </summary>
	private void CallSubroutine(string subroutineName)
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null && subroutineName != null && subroutineName != string.Empty)
		{
			this.waitingOnSubroutine = true;
			this.usedEvent = true;
			interfaceManager.CallSubroutine(subroutineName, new PosMoeInsetAnalysis2.ReturnAction(this));
		}
	}

	/// <summary>
	/// Changes the shared skin, so it must be paired with UnsetScrollbarStyle in the same pass.
	/// </summary>
	private void SetScrollbarStyle()
	{
		this.oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		this.oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
		GUI.skin.verticalScrollbar.normal.background = this.scrollBarTexture;
		GUI.skin.verticalScrollbar.fixedWidth = this.scrollBarTexture.width * this.scaleFactor;
		GUI.skin.verticalScrollbarThumb.normal.background = this.scrollThumbTexture;
		GUI.skin.verticalScrollbarThumb.fixedWidth = this.scrollThumbTexture.width * this.scaleFactor;
	}

	private void UnsetScrollbarStyle()
	{
		GUI.skin.verticalScrollbar = this.oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = this.oldVerticalScrollbarThumbStyle;
	}

	/// <summary>
	/// Shows the tutorial only when tutorials are enabled and this key has not been viewed. The key
	/// is recorded as viewed even when it has no translation, so it is not tried again.
	/// </summary>
	public void ShowTutorial(string lineID)
	{
		lineID = PosMoeInsetAnalysis2.translatorPrefix + lineID;
		PosMoeSaveElementsObject saveElements = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		if (PosPrefsManager.GetGameplayTutorials() && !saveElements.viewedTutorials.Contains(lineID))
		{
			saveElements.viewedTutorials.Add(lineID);
			if (PosTranslator.HasKey(lineID))
			{
				this.currentTutorialLineID = lineID;
				LogicManager.InterfaceManager.Caption.Display(this.currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(this.currentTutorialLineID), Color.yellow, false, 0f, true);
			}
		}
	}

	/// <summary>
	/// Hides the caption shown by ShowTutorial and forgets its key. It does nothing when no caption
	/// is recorded.
	/// </summary>
	public void HideCurrentTutorial()
	{
		if (this.currentTutorialLineID != null)
		{
			LogicManager.InterfaceManager.Caption.Hide(this.currentTutorialLineID);
			this.currentTutorialLineID = null;
		}
	}

	/// <summary>
	/// One clickable point on the puzzle image, filled by Reset from a Hotspot element.
	/// </summary>
	private class AnalysisHotspot
	{
		public AnalysisHotspot()
		{
		}

		/// <summary>
		/// Key into hotspotChoiceMap, also used to build the image path and translation keys.
		/// </summary>
		public string DataPoint;

		/// <summary>
		/// All choice numbers accepted as correct for this hotspot.
		/// </summary>
		public List<int> CorrectChoices;

		/// <summary>
		/// Marker location in unscaled puzzle-image pixels.
		/// </summary>
		public Vector2 Position;

		public Texture2D Image;
	}

	/// <summary>
	/// Callback given to the interface manager by CallSubroutine. Trigger releases the input block.
	/// </summary>
	private class ReturnAction : IAction
	{
		public ReturnAction(PosMoeInsetAnalysis2 parent)
		{
			this.parent = parent;
		}

		public string Name { get; set; }

		public string ScriptName { get; set; }

		public void Trigger()
		{
			this.parent.waitingOnSubroutine = false;
		}

		private PosMoeInsetAnalysis2 parent;
	}
}
