/*
 * Runs a full-screen IMGUI puzzle in which the player matches each hotspot on a puzzle picture to
 * one of several reference entries, and keeps those choices in save data. Show loads the picture,
 * and Reset reads an XML file to build the hotspot list and a map from data point to its candidate
 * references. Reset also binds per-puzzle match and validation dictionaries that live inside the
 * save elements. OnGUI redraws and handles input on every GUI event, either on the main picture
 * with its hotspots and Finish button or in a close-up view where arrows cycle the candidate for
 * one hotspot. Every click goes through InterpretButton, which lets at most one button act per
 * event and none while a script subroutine is running; ReturnAction ends that wait. Textures load
 * lazily on the first OnGUI and are released only while the screen is closed.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Phoenix;
using Phoenix.Ui;
using Phoenix.Utilities;
using Phoenix.Ui.Moe;
using Phoenix.Gameplay;
using LogicManager = Phoenix.LogicManager;

/// <summary>
/// One shared instance is handed out through Create and torn down through the static Close.
/// </summary>
public class PosMoeItemAnalysis : MonoBehaviour {
	/// <summary>
	/// A candidate answer read from a Reference element. One instance is added to the list of every
	/// data point it names, so several lists can share it.
	/// </summary>
	private class AnalysisReference {
		public string Name;
		public Texture2D Image;
		public string SubroutineName;
	}
	
	/// <summary>
	/// The popup text opened by the Learn button. Header and Content are translator keys, resolved
	/// when they are drawn.
	/// </summary>
	private class InfoSnippet {
		public Vector2 DrawPosition;
		public string Header;
		public string Content;
	}
	
	/// <summary>
	/// DataPoint is the shared key into analysisMap, currentMatchMap and currentValidationMap. On
	/// Finish, CorrectMatch is compared with the chosen reference's Name. Position is in unscaled
	/// puzzle-image pixels.
	/// </summary>
	private class AnalysisHotspot {
		public string DataPoint;
		public string CorrectMatch;
		public Vector2 Position;
		public Texture2D Image;
	}
	
	/// <summary>
	/// Passed as the completion callback to the interface manager's CallSubroutine. Trigger clears
	/// waitingOnSubroutine, which lets buttons react again.
	/// </summary>
	private class ReturnAction : IAction {
		private PosMoeItemAnalysis parent;
		public ReturnAction(PosMoeItemAnalysis parent) {
			this.parent = parent;
		}
		
		public string Name { get; set; }
		public string ScriptName { get; set; }
		public void Trigger() {
			parent.waitingOnSubroutine = false;
		}
	}
	
	/// <summary>
	/// The instance returned by Create; it stays set after the first call.
	/// </summary>
	private static PosMoeItemAnalysis posMoeAnalysis;
	
	/// <summary>
	/// Fetched again at the top of every OnGUI pass before any hover notification is sent.
	/// </summary>
	private ICursorManager cursorManager;
	
	private UniversalFont interfaceFont;
	private UniversalFont narrowFont;
	private UniversalFont wideFont;
	private UniversalFont wideMediumFont;
	
	// Backgrounds
	private Texture2D backgroundTexture;
	private Texture2D textBackgroundTexture;
	private Texture2D layer1Texture;
	private Texture2D layer2Texture;
	private Texture2D layer3Texture;
	private Texture2D layer4Texture;
	
	// General Interface Components
	private Texture2D hotspotOff;
	private Texture2D hotspotOn;
	private Texture2D exitOff;
	private Texture2D exitOn;
	private Texture2D closeOff;
	private Texture2D closeOn;
	private Texture2D finishOff;
	private Texture2D finishOn;
	private Texture2D scrollBarTexture;
	private Texture2D scrollThumbTexture;
	private Texture2D dataPointBorderTexture;
	private Texture2D dataPointDividerTexture;
	private Texture2D selectOff;
	private Texture2D selectOn;
	private Texture2D memoryBorderTexture;
	private Texture2D closeupBorderTexture;
	private Texture2D learnOff;
	private Texture2D learnOn;
	private Texture2D leftOff;
	private Texture2D leftOn;
	private Texture2D rightOff;
	private Texture2D rightOn;
	private Texture2D buttonOff;
	private Texture2D buttonOn;
	private Texture2D snippetLineTexture;
	
	/// <summary>
	/// Colour used for most labels; the faded variant is used only for the secondary panel heading.
	/// </summary>
	private Color cyanColor = new Color(0.5529f, 0.9216f, 0.96078f, 1.0f);
	private Color cyanColorFaded = new Color(0.2f, 0.62f, 0.67f, 0.74f);
	private Color backgroundColor = Color.white;
		
	/// <summary>
	/// Set by Show and cleared by Dismiss. It gates drawing in OnGUI and stops UnloadResources
	/// while the screen is visible.
	/// </summary>
	private bool isOpen;
	
	/// <summary>
	/// Content height measured at the end of the previous OnGUI pass. The scroll view needs a
	/// height before the list is drawn, so each frame uses the last frame's value.
	/// </summary>
	private float dataPointsFullHeight;
	private Vector2 scrollbarPosition;
	
	/// <summary>
	/// Reset to false at the start of each event. The first button that takes a click sets it, so
	/// buttons drawn later in the same pass ignore that click.
	/// </summary>
	private bool usedEvent;
	private Vector2 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	private bool isMouseHeldDown;
	
	/// <summary>
	/// Horizontal UI scale taken from PosUiFitter each pass. All layout constants below are
	/// multiplied by it.
	/// </summary>
	private float scaleFactor;
	
	/// <summary>
	/// True from CallSubroutine until ReturnAction.Trigger runs. While it is set, every
	/// InterpretButton call returns false.
	/// </summary>
	private bool waitingOnSubroutine;
	
	/// <summary>
	/// Null means the main picture view is shown; non-null means the close-up view for this hotspot
	/// is shown.
	/// </summary>
	private AnalysisHotspot currentHotspot;
	/// <summary>
	/// The analysisMap list for currentHotspot. The close-up arrows cycle currentMatchMap's value
	/// through this list's indices.
	/// </summary>
	private List<AnalysisReference> currentRefs;
	
	private AudioSource sfxAudioSource;
	private AudioClip generalClickSFX;
	private AudioClip completeSFX;
	private AudioClip failSFX;
	
	// Store the puzzle name for save-loading purposes
	private string puzzleName;
	
	private Texture2D puzzleImage;	// The puzzle picture to analyze, set on show
	
	/// <summary>
	/// Data point name mapped to its candidate references, in XML document order. The index stored
	/// in currentMatchMap points into this list.
	/// </summary>
	private Dictionary<string, List<AnalysisReference> > analysisMap;
	private List<AnalysisHotspot> analysisHotspots;
	
	/// <summary>
	/// The same dictionary object that is stored in the save elements for this puzzle, so every
	/// change here goes straight into save data. A value of -1 means nothing is chosen yet.
	/// </summary>
	private IDictionary<string, int> currentMatchMap;
	/// <summary>
	/// Set on Finish to whether each data point's choice was correct, and reset to false whenever
	/// the arrows change a choice.
	/// </summary>
	private IDictionary<string, bool> currentValidationMap;
	private InfoSnippet currentSnippet;
	/// <summary>
	/// Set after a failed Finish. It hides the hotspots, Finish and Exit, and shows the retry panel
	/// until that panel's button is pressed.
	/// </summary>
	private bool tryAgain;
	
	/// <summary>
	/// Prepended to every translator key this class looks up.
	/// </summary>
	private static string translatorPrefix = "GUI_Analysis_";
	
	// ==================================
	// INITIALIZATION
	// ==================================
	
	public static PosMoeItemAnalysis Create() {
		// Only the first call builds the layer and attaches its AudioSource. A panLevel of 0 makes
		// that source play as plain 2D sound.
		if (posMoeAnalysis == null) {
			posMoeAnalysis = PosGuiLayers.CreateGUILayer<PosMoeItemAnalysis>("Moe Item Analysis");
			posMoeAnalysis.sfxAudioSource = posMoeAnalysis.gameObject.AddComponent<AudioSource>();
			posMoeAnalysis.sfxAudioSource.minDistance = 400.0f;
			posMoeAnalysis.sfxAudioSource.panLevel = 0.0f;
		}
		
		return posMoeAnalysis;
	}
	
	/// <summary>
	/// Does nothing if Create was never called.
	/// </summary>
	public static void Close() {
		if (posMoeAnalysis != null) {
			posMoeAnalysis.Dismiss();
		}
	}
	
	/// <summary>
	/// Called from OnGUI whenever backgroundTexture is null, so that field doubles as the
	/// "resources loaded" marker.
	/// </summary>
	public void LoadResources() {
		// A 1x1 texture set to Repeat and stretched over the whole GUI rect gives a translucent
		// black backdrop (alpha 0.89).
		backgroundTexture = new Texture2D(1,1);
		backgroundTexture.SetPixel(0,0,new Color(0,0,0,0.89f));
		backgroundTexture.Apply();
		backgroundTexture.wrapMode = TextureWrapMode.Repeat;
		
		// Recoloured to backgroundColor on each DisplayLabel call that asks for a background.
		textBackgroundTexture = new Texture2D(1,1);
		textBackgroundTexture.SetPixel(0,0,Color.white);
		textBackgroundTexture.Apply();
		textBackgroundTexture.wrapMode = TextureWrapMode.Repeat;
		
		layer1Texture = LoadTexture("Layer1");
		layer2Texture = LoadTexture("Layer2");
		layer3Texture = LoadTexture("Layer3");
		layer4Texture = LoadTexture("Layer4");
		
		// Hotspots
		hotspotOff = LoadTexture("AnalyzeOff");
		hotspotOn = LoadTexture("AnalyzeOn");
		exitOff = LoadTexture("ExitOff");
		exitOn = LoadTexture("ExitOn");
		
		closeOff = LoadTexture("CloseOff");
		closeOn = LoadTexture("CloseOn");
		
		finishOff = LoadTexture("FinishOff");
		finishOn = LoadTexture("FinishOn");
		
		scrollBarTexture = LoadTexture("ScrollBar");
		scrollThumbTexture = LoadTexture("ScrollThumb");
		
		dataPointBorderTexture = LoadTexture("DataPointBorder");
		dataPointDividerTexture = LoadTexture("DataPointDivider");
		
		selectOff = LoadTexture("SelectOff");
		selectOn = LoadTexture("SelectOn");
		
		memoryBorderTexture = LoadTexture("MemoryBorder");
		closeupBorderTexture = LoadTexture("CloseupBorder");
		learnOff = LoadTexture("LearnOff");
		learnOn = LoadTexture("LearnOn");
		leftOff = LoadTexture("LeftOff");
		leftOn = LoadTexture("LeftOn");
		rightOff = LoadTexture("RightOff");
		rightOn = LoadTexture("RightOn");
		
		snippetLineTexture = LoadTexture("SnippetLine");
		
		buttonOff = LoadTexture("ButtonOff");
		buttonOn = LoadTexture("ButtonOn");
		
		// narrowFont is the default. OnGUI switches interfaceFont to another font only around
		// specific labels and then switches back.
		narrowFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
		wideFont = new UniversalFont("Fonts/MavenPro-Regular");
		wideMediumFont = new UniversalFont("Fonts/MavenPro-Medium");
		interfaceFont = narrowFont;
		
		generalClickSFX = Resources.Load("Audio/SFX/UI/ui-generalclick") as AudioClip;
		completeSFX = Resources.Load("Audio/SFX/UI/ui-person-itemanalysis-complete") as AudioClip;
		failSFX = Resources.Load("Audio/SFX/UI/ui-person-itemanalysis-fail") as AudioClip;
	}
	
	/// <summary>
	/// Returns early if nothing is loaded or the screen is open, so a low-memory callback never
	/// removes textures that OnGUI is still drawing.
	/// </summary>
	public void UnloadResources() {
		if (backgroundTexture == null) {
			return;
		}
		
		if (isOpen) {
			return;
		}
		
		// The two textures built in code are destroyed; the ones from Resources are unloaded
		// instead.
		Destroy(backgroundTexture);
		Destroy(textBackgroundTexture);
		
		Resources.UnloadAsset(layer1Texture);
		Resources.UnloadAsset(layer2Texture);
		Resources.UnloadAsset(layer3Texture);
		Resources.UnloadAsset(layer4Texture);
		
		// General Interface Components
		Resources.UnloadAsset(hotspotOff);
		Resources.UnloadAsset(hotspotOn);
		Resources.UnloadAsset(exitOff);
		Resources.UnloadAsset(exitOn);
		Resources.UnloadAsset(closeOff);
		Resources.UnloadAsset(closeOn);
		Resources.UnloadAsset(finishOff);
		Resources.UnloadAsset(finishOn);
		Resources.UnloadAsset(scrollBarTexture);
		Resources.UnloadAsset(scrollThumbTexture);
		Resources.UnloadAsset(dataPointBorderTexture);
		Resources.UnloadAsset(dataPointDividerTexture);
		Resources.UnloadAsset(selectOff);
		Resources.UnloadAsset(selectOn);
		Resources.UnloadAsset(memoryBorderTexture);
		Resources.UnloadAsset(closeupBorderTexture);
		Resources.UnloadAsset(learnOff);
		Resources.UnloadAsset(learnOn);
		Resources.UnloadAsset(leftOff);
		Resources.UnloadAsset(leftOn);
		Resources.UnloadAsset(rightOff);
		Resources.UnloadAsset(rightOn);
		Resources.UnloadAsset(buttonOff);
		Resources.UnloadAsset(buttonOn);
		Resources.UnloadAsset(snippetLineTexture);
		
		// Nulling backgroundTexture makes the next OnGUI call LoadResources again.
		backgroundTexture = null;
		textBackgroundTexture = null;
		layer1Texture = null;
		layer2Texture = null;
		layer3Texture = null;
		layer4Texture = null;
		
		hotspotOff = null;
		hotspotOn = null;
		exitOff = null;
		exitOn = null;
		closeOff = null;
		closeOn = null;
		finishOff = null;
		finishOn = null;
		scrollBarTexture = null;
		scrollThumbTexture = null;
		dataPointBorderTexture = null;
		dataPointDividerTexture = null;
		selectOff = null;
		selectOn = null;
		memoryBorderTexture = null;
		closeupBorderTexture = null;
		learnOff = null;
		learnOn = null;
		leftOff = null;
		leftOn = null;
		rightOff = null;
		rightOn = null;
		buttonOff = null;
		buttonOn = null;
		snippetLineTexture = null;
	}
	
	/// <summary>
	/// All interface art lives under one Resources folder. The `as` cast yields null if the asset
	/// is missing.
	/// </summary>
	private Texture2D LoadTexture(string textureName) {
		return Resources.Load("Interfaces/Analysis/ItemGUI/" + textureName, typeof(Texture2D)) as Texture2D;
	}
	
	private void PlayAudioClip(AudioClip audioClip) {
		// Volume is read from preferences on each play, so a settings change applies to the next
		// sound.
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	// ==================================
	// SHOW / DISMISS
	// ==================================
		
	public void Show(string puzzleName) {
		// The puzzle name is the name of the object that the center of the puzzle will be
		this.puzzleName = puzzleName;
		// The picture path is built from the puzzle name, and the same pattern is used for hotspot
		// and reference images in Reset.
		puzzleImage = Resources.Load("Interfaces/Analysis/Item/Analysis-"+puzzleName, typeof(Texture2D)) as Texture2D;
		
		// Must follow the puzzleName assignment, because Reset keys the save dictionaries and the
		// XML lookup by that name.
		Reset();
		isOpen = true;
		scrollbarPosition = new Vector2(0,0);
		
		// Each tutorial line appears at most once per save (see ShowTutorial).
		ShowTutorial("_ItemTutorial1");
	}

	/// <summary>
	/// Unloads only per-puzzle images and leaves the lists in place. Their Image fields stay null
	/// until the next Show runs Reset and rebuilds them.
	/// </summary>
	public void Dismiss() {
		if (isOpen) {
			isOpen = false;
			HideCurrentTutorial();
			Resources.UnloadAsset(puzzleImage);
			puzzleImage = null;
			
			foreach (AnalysisHotspot hotspot in analysisHotspots) {
				Resources.UnloadAsset(hotspot.Image);
				hotspot.Image = null;
			}
			
			// A reference listed under several data points is visited once per list.
			foreach (List<AnalysisReference> refs in analysisMap.Values) {
				foreach (AnalysisReference analysisRef in refs) {
					Resources.UnloadAsset(analysisRef.Image);
					analysisRef.Image = null;
				}
			}
		}
	}
	
	public void Start() {
		// Lets the memory manager release this screen's textures, which UnloadResources allows
		// only while closed.
		MemoryManager.OnMemoryLow += OnMemoryLow;
	}
	
	/// <summary>
	/// Unsubscribes from the low-memory event and releases the shared textures.
	/// </summary>
	public void Destroy() {
		MemoryManager.OnMemoryLow -= OnMemoryLow;
		UnloadResources();
	}
	
	public void OnMemoryLow() {
		UnloadResources();
	}
	
	/// <summary>
	/// Rebuilds all per-puzzle state: it clears the selection and snippet, recreates the hotspot
	/// and reference collections, and binds the save dictionaries.
	/// </summary>
	private void Reset() {
		currentHotspot = null;
		currentSnippet = null;
		analysisMap = new Dictionary<string, List<AnalysisReference> >();
		analysisHotspots = new List<AnalysisHotspot>();
		// Assumes the interface manager's custom save elements are the PosMoe types; the cast
		// chain has no fallback.
		PosMoeSaveElementsObject saveElements = ((LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements as PosMoeSaveElementsObject);
		// Creates empty per-puzzle dictionaries on first play so later lookups by puzzleName
		// succeed.
		if (!saveElements.itemAnalysisMap.ContainsKey(puzzleName)) {
			saveElements.itemAnalysisMap.Add(puzzleName, new Dictionary<string, int>());	// Create a new dictionary if we have to.
		}
		if (!saveElements.itemValidationMap.ContainsKey(puzzleName)) {
			saveElements.itemValidationMap.Add (puzzleName, new Dictionary<string, bool>());
		}
		// Bound by reference, so edits through currentMatchMap and currentValidationMap persist
		// with the save.
		currentMatchMap = saveElements.itemAnalysisMap[puzzleName];
		currentValidationMap = saveElements.itemValidationMap[puzzleName];
		
		// Filled by the matching Puzzle element and read by later Reference elements in the same
		// pass.
		List<string> useTags = new List<string>();
		
		XmlDocument xml = PosXml.LoadXmlDocument("Interfaces/Analysis/Analysis-Item-DataPoints");
		
		if (xml != null) {
			// Elements are handled in document order. A Reference is kept only if its tag was
			// collected from the matching Puzzle element earlier in the file.
			foreach (XmlNode node in xml.DocumentElement) {
				if (node is XmlElement) {
					XmlElement element = node as XmlElement;
					if (element.Name == "Puzzle") {
						string pName = PosXml.ReadParameter(element, "Name");
						if (pName.Equals(puzzleName)) {
							foreach (XmlNode pNode in element.ChildNodes) {
								if (pNode is XmlElement) {
									XmlElement pElement = pNode as XmlElement;
									// UsesTag entries choose which Reference elements belong to
									// this puzzle.
									if (pElement.Name == "UsesTag") {
										useTags.Add (pElement.InnerText);
									} else if (pElement.Name == "Hotspot") {
										AnalysisHotspot hotspot = new AnalysisHotspot();
										hotspot.DataPoint = PosXml.ReadParameter(pElement, "DataPoint");
										hotspot.CorrectMatch = PosXml.ReadParameter(pElement, "CorrectMatch");
										hotspot.Position = PosXml.ReadPoint(pElement, "Position");
										// Hotspot close-up images follow the pattern
										// Analysis-<puzzle>_<DataPoint>.
										string path = "Interfaces/Analysis/Item/Analysis-"+puzzleName+"_"+hotspot.DataPoint;
										hotspot.Image = Resources.Load(path, typeof(Texture2D)) as Texture2D;
										if (hotspot.Image == null) {
											Debug.LogError("Couldn't load: " + path);
										}
										// Defaults are added only when no key exists, so a saved
										// choice survives reopening the puzzle.
										if (!currentMatchMap.ContainsKey(hotspot.DataPoint)) {
											currentMatchMap.Add(hotspot.DataPoint, -1);
										}
										if (!currentValidationMap.ContainsKey (hotspot.DataPoint)) {
											currentValidationMap.Add(hotspot.DataPoint, false);
										}

										analysisHotspots.Add(hotspot);
									}
								}
							}
						}
					} else if (element.Name == "Reference") {
						// Reference elements are matched by tag, not by puzzle name. They are
						// skipped when no earlier UsesTag in the matching puzzle named that tag.
						string tag = PosXml.ReadParameter(element, "Tag");
						if (useTags.Contains(tag)) {
							AnalysisReference aRef = new AnalysisReference();
							aRef.Name = PosXml.ReadParameter(element, "Name");
							aRef.Image = Resources.Load("Interfaces/Analysis/Item/Analysis-"+aRef.Name, typeof(Texture2D)) as Texture2D;
							aRef.SubroutineName = PosXml.ReadParameter(element, "SubroutineName");
							// A reference can list several DataPoint children and joins each of
							// those lists. Example: one reference naming A and B is candidate
							// index 0 of A's list and, if B already had one entry, index 1 of B's
							// list.
							foreach (XmlNode refNode in element.ChildNodes) {
								if (refNode is XmlElement) {
									XmlElement refElement = refNode as XmlElement;
									if (refElement.Name == "DataPoint") {
										if (!analysisMap.ContainsKey(refElement.InnerText)) {
											analysisMap.Add (refElement.InnerText, new List<AnalysisReference>());
										}
										analysisMap[refElement.InnerText].Add (aRef);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	// ==================================
	// GUI
	// ==================================
	
	public void OnGUI() {
		// A lower depth draws above GUI layers with a higher depth.
		GUI.depth = -2;
		cursorManager = LogicManager.LogicManager.InterfaceManager.CursorManager;
		
		// While closed, the method still reports hover exit on every pass and then draws nothing.
		if (!isOpen) {
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		cursorManager.NotifyHoverGUIEntered(gameObject);
		
		// Reloads lazily after UnloadResources or on the very first open.
		if (backgroundTexture == null) {
			LoadResources();
		}
		
		// Inputs
		Event e = Event.current;
		usedEvent = false;
		
		mousePos = e.mousePosition;
		// Mouse state is sampled once per event, so every button in this pass sees the same down,
		// up and held values.
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		
		// Any actions that need to wait on another subroutine
		if (waitingOnSubroutine) {
			usedEvent = true;
		}
	
		scaleFactor = PosUiFitter.GetXScaleFactor();
				
		float buffer = 10.0f * scaleFactor;
		
		float evidenceLineSpacing = 40.0f * scaleFactor;
		float imageBorder = 7.0f * scaleFactor;
	
		Rect guiRect = PosUiFitter.GetGUIRect();
		GUI.DrawTexture(guiRect, backgroundTexture);
		
		// The layered frame is centred in the GUI rect. Every later offset is measured in the
		// frame's unscaled pixels and then multiplied by scaleFactor. Layers 1 and 2 sit
		// underneath, layer 3 appears only in the close-up view, and layer 4 is drawn over both
		// views.
		float layer1Width = layer1Texture.width*scaleFactor;
		float layer1Height = layer1Texture.height*scaleFactor;
		Rect layer1Rect = new Rect(guiRect.center.x - layer1Width/2.0f, guiRect.center.y - layer1Height/2.0f, layer1Width, layer1Height);
		GUI.DrawTexture(layer1Rect, layer1Texture);
		GUI.DrawTexture(layer1Rect, layer2Texture);
		
		// The scroll content is narrowed by the skin's thumb width plus 5, scaled, so wrapped text
		// does not run under the scrollbar.
		float tutorialMargin = (GUI.skin.verticalScrollbarThumb.fixedWidth + 5.0f)*scaleFactor;
		
		// Data point region
		float dataPointWidth = 370.0f*scaleFactor;
		float dataPointHeight = 724.0f*scaleFactor;
		// Example at scaleFactor 0.5: the panel is 185x362 and placed 710 right and 188 down from
		// the frame corner.
		Rect dataPointRect = new Rect(layer1Rect.x + 1420.0f*scaleFactor, layer1Rect.y + 376.0f*scaleFactor, dataPointWidth, dataPointHeight);
		interfaceFont = wideFont;
		// Both headings use LowerLeft anchors. The first sits just above the panel, and the second
		// is stacked above the first using the first heading's returned rect.
		Rect dataLabelRect = DisplayLabel(dataPointRect.x + evidenceLineSpacing, dataPointRect.y - evidenceLineSpacing, SpaceLabel("_DataPoints"), cyanColor, 26.0f, TextAnchor.LowerLeft, false, false);
		DisplayLabel(dataPointRect.x + evidenceLineSpacing, dataLabelRect.y - buffer, SpaceLabel("_Analysis"), cyanColorFaded, 24.0f, TextAnchor.LowerLeft, false, false);
		interfaceFont = narrowFont;
		
		// Keeps the content height at least the view height, so the scroll view never gets content
		// smaller than itself.
		if (dataPointsFullHeight < dataPointRect.height) {
			dataPointsFullHeight = dataPointRect.height;
		}
		SetScrollbarStyle();
		// Wheel or key scrolling from PosGuiLayers is applied first. The position BeginScrollView
		// returns is accepted only on a mouse event that no button or pending subroutine has
		// taken.
		scrollbarPosition = PosGuiLayers.ScrollFromInput(dataPointRect, scrollbarPosition, dataPointsFullHeight);
		Vector2 scrollPosition = GUI.BeginScrollView(dataPointRect, scrollbarPosition, new Rect(0.0f, 0.0f, dataPointRect.width - tutorialMargin, dataPointsFullHeight));
		
		if (!scrollbarPosition.Equals(scrollPosition) && !waitingOnSubroutine && !usedEvent) {
			if (isMouseUp || isMouseDown || isMouseHeldDown) {
				scrollbarPosition = scrollPosition;
			}
		}
		// The custom scrollbar skin is restored right after the scroll view is begun, so it does
		// not leak into the other GUI drawn this pass.
		UnsetScrollbarStyle();
		
		// Data points
		float xPosition = 10.0f*scaleFactor;
		float xPositionItem = xPosition;
		float yPosition = 10.0f*scaleFactor;
		float yPositionItem = yPosition;
		float dividerWidth = dataPointDividerTexture.width * scaleFactor;
		float dividerHeight = dataPointDividerTexture.height * scaleFactor;
		float pointBorderWidth = dataPointBorderTexture.width * scaleFactor;
		float pointBorderHeight = dataPointBorderTexture.height * scaleFactor;
		// Passed as wordWrapWidth, so it is used as a pixel width.
		float maxCharsPerLine = 287 * scaleFactor;
		
		// Once solved, a solution text block framed by two dividers leads the list.
		if (PosScript.GetGlobalBool("Analysis_"+puzzleName+"_IsSolved")) {
			// Show the solution explanation
			Rect solutionDividerRect = new Rect(xPositionItem, yPositionItem, dividerWidth, dividerHeight);
			GUI.DrawTexture(solutionDividerRect, dataPointDividerTexture);
			yPositionItem += solutionDividerRect.height + yPosition/2.0f;
			
			interfaceFont = wideMediumFont;
			Rect solutionLabelRect = DisplayLabel(xPositionItem, yPositionItem, puzzleName + "_Solution", cyanColor, 20.0f, TextAnchor.UpperLeft, false, false, true, maxCharsPerLine);
			yPositionItem += solutionLabelRect.height;
			interfaceFont = narrowFont;
			yPositionItem += yPosition/2.0f;
			
			Rect solutionDividerFinalRect = new Rect(xPositionItem, yPositionItem, dividerWidth, dividerHeight);
			GUI.DrawTexture(solutionDividerFinalRect, dataPointDividerTexture);
			yPositionItem += solutionDividerFinalRect.height;
			
			yPositionItem += yPosition;
		}
		
		// Only hotspots with a chosen index are listed, in hotspot order. The stored index selects
		// from that data point's analysisMap list.
		foreach (AnalysisHotspot hotspot in analysisHotspots) {
			int index = currentMatchMap[hotspot.DataPoint];
			if (index > -1) {
				AnalysisReference aRef = analysisMap[hotspot.DataPoint][index];
				// Draw the divider
				Rect dividerRect = new Rect(xPositionItem, yPositionItem, dividerWidth, dividerHeight);
				GUI.DrawTexture(dividerRect, dataPointDividerTexture);
				yPositionItem += dividerRect.height + yPosition/2.0f;
				
				Color oldColor = cyanColor;
				
				// Draw the data info
				Rect dataImageRect = new Rect(xPositionItem+imageBorder, yPositionItem+imageBorder, pointBorderWidth-imageBorder*2.0f, pointBorderHeight-imageBorder*2.0f);
				GUI.DrawTexture(dataImageRect, aRef.Image);
				Rect dataImageBorderRect = new Rect(xPositionItem, yPositionItem, pointBorderWidth, pointBorderHeight);
				GUI.DrawTexture(dataImageBorderRect, dataPointBorderTexture);
				// Vertically centred at 64% of the border height, to the right of the thumbnail.
				DisplayLabel(dataImageBorderRect.xMax + xPosition, dataImageBorderRect.y + dataImageBorderRect.height*0.64f, AllCaps(puzzleName+"_"+hotspot.DataPoint), cyanColor, 30.0f, TextAnchor.MiddleLeft, false, true);
				yPositionItem += dataImageBorderRect.height;
				
				interfaceFont = wideMediumFont;
				Rect dataNameRect = DisplayLabel(xPositionItem, yPositionItem, AllCaps(aRef.Name), oldColor, 20.0f, TextAnchor.UpperLeft, false, false, true, maxCharsPerLine);
				yPositionItem += dataNameRect.height + yPosition/2.0f;
				Rect dataInfoRect = DisplayLabel(xPositionItem, yPositionItem, aRef.Name+"_"+hotspot.DataPoint, cyanColor, 20.0f, TextAnchor.UpperLeft, false, false, true, maxCharsPerLine);
				yPositionItem += dataInfoRect.height;
				interfaceFont = narrowFont;
				yPositionItem += yPosition/2.0f;
				Rect dividerFinalRect = new Rect(xPositionItem, yPositionItem, dividerWidth, dividerHeight);
				GUI.DrawTexture(dividerFinalRect, dataPointDividerTexture);
				yPositionItem += dividerFinalRect.height;
				
				yPositionItem += yPosition;
			}
		}

		// Stored for the next pass's scroll view; see dataPointsFullHeight.
		dataPointsFullHeight = yPositionItem;
		
		GUI.EndScrollView();
		
		// The Main Display
		float puzzleImageWidth = puzzleImage.width*scaleFactor;
		float puzzleImageHeight = puzzleImage.height*scaleFactor;
		// The picture is drawn at its native size times scaleFactor, at a fixed offset inside the
		// frame.
		Rect puzzleRect = new Rect(layer1Rect.x + 120.0f*scaleFactor, layer1Rect.y + 230.0f*scaleFactor, puzzleImageWidth, puzzleImageHeight);
		if (currentHotspot == null) {
			GUI.DrawTexture (puzzleRect, puzzleImage);
			
			// Now draw the hotspots
			if (!PosScript.GetGlobalBool("Analysis_"+puzzleName+"_IsSolved") && !tryAgain) {
				float photoWidth = hotspotOff.width*scaleFactor;
				float photoHeight = hotspotOff.height*scaleFactor;
				int numSelections = 0;
				foreach (AnalysisHotspot hotspot in analysisHotspots) {
					int matchIndex = currentMatchMap[hotspot.DataPoint];
					Color oldColor = GUI.color;
					
					// Hotspots that already have a choice are drawn at 40% alpha and counted
					// toward enabling Finish.
					if (matchIndex != -1) {
						GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, 0.4f);
						numSelections++;
					}
					
					Vector2 scaledPosition = hotspot.Position*scaleFactor;
					// The icon rect is pulled 5 left and 23 up (scaled) from the hotspot's scaled
					// Position.
					Rect hotspotRect = new Rect(puzzleRect.x + scaledPosition.x - 5.0f*scaleFactor, puzzleRect.y + scaledPosition.y - 23.0f*scaleFactor, photoWidth, photoHeight);
					if (hotspotRect.Contains (mousePos)) {
						GUI.DrawTexture(hotspotRect, hotspotOn);
					} else {
						GUI.DrawTexture(hotspotRect, hotspotOff);
					}
					
					GUI.color = oldColor;
					
					// Opens the close-up view. An unchosen hotspot starts at index 0, so its data
					// point needs a non-empty list in analysisMap.
					if (InterpretButton(hotspotRect)) {
						ShowTutorial("_ItemTutorial2");
						currentHotspot = hotspot;
						if (matchIndex == -1) { // If we don't have a stored value in this memory slot yet, set the first value
							currentMatchMap[hotspot.DataPoint] = 0;
						}
						currentRefs = analysisMap[currentHotspot.DataPoint];
					}
				}
				
				// Is the analysis complete?
				if (!PosScript.GetGlobalBool("Analysis_"+puzzleName+"_IsSolved") && numSelections == analysisHotspots.Count) {
					ShowTutorial("_ItemTutorial4");
					float finishWidth = finishOn.width*scaleFactor;
					float finishHeight = finishOn.height*scaleFactor;
					Rect finishRect = new Rect(dataPointRect.x, dataPointRect.yMax + 20.0f * scaleFactor, finishWidth, finishHeight);
					if (finishRect.Contains (mousePos)) {
						GUI.DrawTexture(finishRect, finishOn);
					} else {
						GUI.DrawTexture(finishRect, finishOff);
					}
					DisplayLabel(finishRect.center.x, finishRect.y + finishHeight*0.65f, "_Finish", cyanColor, 32.0f, TextAnchor.MiddleCenter, true, true);
					if (InterpretButton(finishRect)) {
						bool failed = false;
						// First, verify the match list
						foreach (AnalysisHotspot hotspot in analysisHotspots) {
							int matchIndex = currentMatchMap[hotspot.DataPoint];
							if (analysisMap[hotspot.DataPoint][matchIndex].Name.Equals(hotspot.CorrectMatch)) {
								currentValidationMap[hotspot.DataPoint] = true;
							} else {
								currentValidationMap[hotspot.DataPoint] = false;
								failed = true;
							}
						}
						if (failed) {
							// Play an irritating sound
							PlayAudioClip(failSFX);
							ShowTutorial("_ItemTutorialError");
							// Blocks the hotspots, Finish and Exit until the retry button clears
							// this flag; the choices themselves are kept.
							tryAgain = true;
						} else {
							PlayAudioClip(completeSFX);
							// Mark as solved
							PosScript.SetGlobalBool("Analysis_"+puzzleName+"_IsSolved", true);
							CallSubroutine("Analysis_"+puzzleName+"_Solved");
						}
					}
				}
			}
		} else {
			// Close-up view: the hotspot's detail image sits on the left and the currently chosen
			// reference on the right.
			GUI.DrawTexture(layer1Rect, layer3Texture);
			// The Text
			
			// The attempted match
			int dataPointValue = currentMatchMap[currentHotspot.DataPoint];
			AnalysisReference selectedRef = currentRefs[dataPointValue];
			
			// Create borders for each image
			float borderSome = 7.0f*scaleFactor;
			float closeUpBorderWidth = closeupBorderTexture.width*scaleFactor;
			float closeUpBorderHeight = closeupBorderTexture.height*scaleFactor;
			Rect closeUpBorderRect = new Rect(puzzleRect.x + 110.0f*scaleFactor, puzzleRect.y + 460.0f*scaleFactor - closeUpBorderHeight/2.0f, closeUpBorderWidth, closeUpBorderHeight);
			Rect closeUpImageRect = new Rect(closeUpBorderRect.x + borderSome, closeUpBorderRect.y + borderSome, closeUpBorderRect.width - 2.0f*borderSome, closeUpBorderRect.height - 2.0f*borderSome); 
			GUI.DrawTexture(closeUpImageRect, currentHotspot.Image);
			GUI.DrawTexture(closeUpBorderRect, closeupBorderTexture);
			interfaceFont = wideFont;
			DisplayCenteredLabel(closeUpImageRect.center.x, closeUpImageRect.y + 27.0f*scaleFactor, SpaceLabel("_ObjectDetail"), cyanColor, 14.0f);
			interfaceFont = narrowFont;
			DisplayLabel(closeUpImageRect.center.x, closeUpImageRect.yMax + 15.0f*scaleFactor, AllCaps(currentHotspot.DataPoint), cyanColor, 36.0f, TextAnchor.UpperCenter, true, false);
			
			float memoryBorderWidth = memoryBorderTexture.width*scaleFactor;
			float memoryBorderHeight = memoryBorderTexture.height*scaleFactor;
			Rect memoryBorderRect = new Rect(puzzleRect.x + 780.0f*scaleFactor - memoryBorderWidth/2.0f, puzzleRect.y + 460.0f*scaleFactor - memoryBorderHeight/2.0f, memoryBorderWidth, memoryBorderHeight);
			// The reference image fills the memory frame rect, and the frame art is drawn over it.
			GUI.DrawTexture(memoryBorderRect, selectedRef.Image);
			GUI.DrawTexture(memoryBorderRect, memoryBorderTexture);
			interfaceFont = wideFont;
			DisplayCenteredLabel(memoryBorderRect.center.x, memoryBorderRect.y + 27.0f*scaleFactor, SpaceLabel("_MemoryBank"), cyanColor, 14.0f);
			interfaceFont = narrowFont;
			
			// Side buttons
			float arrowWidth = leftOn.width*scaleFactor;
			float arrowHeight = leftOn.height*scaleFactor;
			Rect leftRect = new Rect(memoryBorderRect.x - arrowWidth, memoryBorderRect.center.y - arrowHeight/2.0f, arrowWidth, arrowHeight);
			if (leftRect.Contains (mousePos)) {
				GUI.DrawTexture (leftRect, leftOn);
			} else {
				GUI.DrawTexture (leftRect, leftOff);
			}
			// The left arrow wraps around: with 3 candidates, index 0 goes to 2. Any change clears
			// validation and closes the snippet.
			if (InterpretButton(leftRect)) {
				currentMatchMap[currentHotspot.DataPoint]--;
				if (currentMatchMap[currentHotspot.DataPoint] < 0) {
					currentMatchMap[currentHotspot.DataPoint] = currentRefs.Count-1;
				}
				currentValidationMap[currentHotspot.DataPoint] = false;
				currentSnippet = null;
			}
			
			Rect rightRect = new Rect(memoryBorderRect.xMax, memoryBorderRect.center.y - arrowHeight/2.0f, arrowWidth, arrowHeight);
			if (rightRect.Contains (mousePos)) {
				GUI.DrawTexture (rightRect, rightOn);
			} else {
				GUI.DrawTexture (rightRect, rightOff);
			}
			// The right arrow wraps the other way: with 3 candidates, index 2 goes to 0.
			if (InterpretButton(rightRect)) {
				currentMatchMap[currentHotspot.DataPoint]++;
				if (currentMatchMap[currentHotspot.DataPoint] >= currentRefs.Count) {
					currentMatchMap[currentHotspot.DataPoint] = 0;
				}
				currentValidationMap[currentHotspot.DataPoint] = false;
				currentSnippet = null;
			}
			
			// Learn button
			float learnWidth = learnOn.width*scaleFactor;
			float learnHeight = learnOn.height*scaleFactor;
			Rect learnRect = new Rect(memoryBorderRect.x + 40.0f*scaleFactor, memoryBorderRect.yMax + 15.0f*scaleFactor, learnWidth, learnHeight);
			if (learnRect.Contains (mousePos)) {
				GUI.DrawTexture(learnRect, learnOn);
			} else {
				GUI.DrawTexture(learnRect, learnOff);
			}
			
			if (InterpretButton(learnRect)) {
				// Create an Info Snippet
				if (currentSnippet != null && currentSnippet.Header == selectedRef.Name && currentSnippet.Content == selectedRef.Name+"_"+currentHotspot.DataPoint) {
					currentSnippet = null;
				} else {
					currentSnippet = new InfoSnippet();
					currentSnippet.Header = selectedRef.Name;
					currentSnippet.Content = selectedRef.Name+"_"+currentHotspot.DataPoint;
					// The snippet is anchored at the left arrow's x, raised above the memory frame
					// by the arrow's width.
					currentSnippet.DrawPosition = new Vector2(leftRect.x, memoryBorderRect.y - leftRect.width);
				}
			}
			
			DisplayLabel(learnRect.xMax + buffer/2.0f, learnRect.y + 4.0f * scaleFactor, AllCaps(selectedRef.Name), cyanColor, 36.0f, TextAnchor.UpperLeft, false, false);
			
			// Select button
			float selectWidth = selectOn.width*scaleFactor;
			float selectHeight = selectOn.height*scaleFactor;
			Rect selectRect = new Rect(puzzleRect.xMax - selectWidth - buffer, memoryBorderRect.center.y - selectHeight/2.0f, selectWidth, selectHeight);
			if (selectRect.Contains (mousePos)) {
				GUI.DrawTexture(selectRect, selectOn);
			} else {
				GUI.DrawTexture(selectRect, selectOff);
			}
			DisplayCenteredLabel(selectRect.center.x, selectRect.center.y + buffer/2.0f, "_Match", cyanColor, 30.0f);
			
			// Match runs the reference's subroutine (an empty name is ignored) and returns to the
			// main view. The choice stays stored in currentMatchMap.
			if (InterpretButton(selectRect)) {
				ShowTutorial("_ItemTutorial3");
				CallSubroutine(selectedRef.SubroutineName);
				currentHotspot = null;
				currentSnippet = null;
			}
			
			// Info Snippet
			if (currentSnippet != null) {
				float snippetWidth = 500.0f*scaleFactor;
				Vector2 snippetPosition = currentSnippet.DrawPosition;
				float snippetLineWidth = snippetLineTexture.width * scaleFactor;
				float snippetLineHeight = snippetLineTexture.height * scaleFactor;
				
				// The first two labels are drawn in Color.clear only to measure their rects. The
				// background, divider and visible text are then drawn at those rects, so the
				// background sits behind the text.
				Rect snippetHeaderRect = DisplayLabel(snippetPosition.x, snippetPosition.y, AllCaps(currentSnippet.Header), Color.clear, 32.0f, TextAnchor.UpperLeft, false, false, true, snippetWidth);
				interfaceFont = wideMediumFont;
				Rect snippetContentRect = DisplayLabel(snippetPosition.x, snippetHeaderRect.yMax + snippetLineHeight, currentSnippet.Content, Color.clear, 20.0f, TextAnchor.UpperLeft, false, false, true, snippetWidth);
				interfaceFont = narrowFont;
				// Spans from the top of the header to the bottom of the content, using the
				// header's wrapped width.
				Rect snippetRect = new Rect(snippetHeaderRect.x, snippetHeaderRect.y, snippetHeaderRect.width, snippetContentRect.yMax - snippetHeaderRect.y);
				PosUiHotspots.DrawHotspotBackground(snippetRect, 0);
				Rect snippetLineRect = new Rect(snippetPosition.x, snippetHeaderRect.yMax - snippetLineHeight, snippetLineWidth, snippetLineHeight);
				GUI.DrawTexture (snippetLineRect, snippetLineTexture);
				DisplayLabel(snippetPosition.x, snippetPosition.y, currentSnippet.Header, cyanColor, 32.0f, TextAnchor.UpperLeft, false, false, true, snippetWidth);
				interfaceFont = wideMediumFont;
				DisplayLabel(snippetPosition.x, snippetHeaderRect.yMax + snippetLineHeight, currentSnippet.Content, cyanColor, 20.0f, TextAnchor.UpperLeft, false, false, true, snippetWidth);
				interfaceFont = narrowFont;
				float closeWidth = closeOn.width * scaleFactor;
				float closeHeight = closeOn.height * scaleFactor;
				
				// The close button sits in the snippet's top-right corner and is checked for a
				// click only while hovered.
				Rect closeRect = new Rect(snippetRect.xMax - closeWidth, snippetRect.y, closeWidth, closeHeight);
				if (closeRect.Contains(mousePos)) {
					GUI.DrawTexture(closeRect, closeOn);
					if (InterpretButton(closeRect)) {
						currentSnippet = null;
					}
				} else {
					GUI.DrawTexture(closeRect, closeOff);
				}
			}
		}
		
		// The top frame layer covers everything drawn so far; the title, retry panel and Exit are
		// drawn over it.
		GUI.DrawTexture(layer1Rect, layer4Texture);
		// The Static Top Text
		interfaceFont = wideFont;
		DisplayLabel(layer1Rect.x + 1000.0f*scaleFactor, layer1Rect.y + 1140.0f*scaleFactor, SpaceLabel(puzzleName), cyanColor, 26.0f, TextAnchor.MiddleCenter, true, true);
		interfaceFont = narrowFont;
		
		if (tryAgain) {
			float tryWidth = 300.0f * scaleFactor;
			float tryHeight = 300.0f * scaleFactor;
			// A 300x300 (scaled) panel centred on the puzzle picture.
			Rect tryRect = new Rect(puzzleRect.x + (puzzleImageWidth - tryWidth)/2.0f, puzzleRect.y + (puzzleImageHeight - tryHeight)/2.0f, tryWidth, tryHeight);
			PosUiHotspots.DrawHotspotBackground(tryRect, 0);
			
			interfaceFont = wideMediumFont;
			DisplayLabel(tryRect.x + buffer, tryRect.y + buffer, "_TryAgainMessage", cyanColor, 22.0f, TextAnchor.UpperLeft, false, false, true, tryWidth - buffer*2.0f);
			interfaceFont = narrowFont;
			
			float tryButtonWidth = buttonOn.width * scaleFactor;
			float tryButtonHeight = buttonOn.height * scaleFactor;
			Rect tryButtonRect = new Rect(tryRect.center.x - tryButtonWidth/2.0f, tryRect.yMax - evidenceLineSpacing - tryButtonHeight, tryButtonWidth, tryButtonHeight);
			if (tryButtonRect.Contains (mousePos)) {
				GUI.DrawTexture(tryButtonRect, buttonOn);
			} else {
				GUI.DrawTexture(tryButtonRect, buttonOff);
			}
			DisplayCenteredLabel(tryButtonRect.center.x, tryButtonRect.y + tryButtonRect.height * 0.65f, "_TryAgain", cyanColor, 32.0f);
			
			// Leaves the failed choices in place and hides the error tutorial caption.
			if (InterpretButton(tryButtonRect)) {
				tryAgain = false;
				HideCurrentTutorial();
			}
		}

		// Exit is offered only in the main view with no retry pending. It closes this screen and
		// opens the cellphone dossier for the same puzzle.
		if (currentHotspot == null && !tryAgain) {
			// Exit button
			float exitWidth = exitOn.width*scaleFactor;
			float exitHeight = exitOn.height*scaleFactor;
			Rect exitRect = new Rect(layer1Rect.x + 1710.0f*scaleFactor, layer1Rect.y + 1130.0f*scaleFactor, exitWidth, exitHeight);
			if (exitRect.Contains (mousePos)) {
				GUI.DrawTexture(exitRect, exitOn);
			} else {
				GUI.DrawTexture(exitRect, exitOff);
			}
			DisplayLabel(exitRect.xMax - 20.0f * scaleFactor, exitRect.yMax - 5.0f * scaleFactor, "_Exit", cyanColor, 32.0f, TextAnchor.LowerRight, false, false);
			
			// Check for input
			if (InterpretButton(exitRect)) {
				Dismiss();
				((LogicManager.LogicManager.InterfaceManager as Phoenix.Ui.Moe.InterfaceManager).Cellphone as PosMoeCellphone).ShowDossier(puzzleName);
			}
		}
		
		
		// Mouse down and up are consumed on every open pass, so GUI drawn beneath does not also
		// react to them.
		if (isMouseDown || isMouseUp) {
			e.Use();
		}
	}
	
	/// <summary>
	/// Translates the prefixed key and puts a space between characters, so "ABC" becomes "A B C".
	/// The translation must be non-empty, since the last step takes Length - 1 characters.
	/// </summary>
	private string SpaceLabel(string label) {
		string spacedLabel = string.Empty;
		string raw = PosTranslator.GetValue(translatorPrefix+label);
		foreach (char c in raw) {
			spacedLabel += c + " ";
		}
		spacedLabel = spacedLabel.Substring(0, spacedLabel.Length - 1); // Trim the last space
		return spacedLabel;
	}
	 
	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize) {
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
	}
	
	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize) {
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
	}
	
	/// <summary>
	/// Places text relative to (x, y) according to the anchor and returns the rect used, so callers
	/// can stack labels. The width is the wrap width when wrapping, or else the text's natural
	/// width. Centre flags move the rect back by half its size, right anchors by the full width,
	/// and lower anchors up by the full height. Example: LowerLeft at y=100 with height 30 gives a
	/// rect starting at y=70.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0.0f, bool showBackground = false, bool isBold = false) {
		// If no translation exists, the key itself is shown.
		string label = PosTranslator.GetValue(translatorPrefix+text, text);
		
		GUIContent content = new GUIContent(label);
		GUIStyle style = new GUIStyle();
		style.alignment = textAnchor;
		
		style.normal.textColor = color;
		// The scaled size is rounded up: 20 at scale 0.75 gives 15, and 26 at scale 0.52 gives 14.
		interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize*scaleFactor));
		style.wordWrap = wordWrap;
		
		if (showBackground) {
			int padding = Mathf.FloorToInt(5.0f*scaleFactor);
			style.padding = new RectOffset(padding, padding, padding, padding);
		}
		
		if (isBold) {
			style.fontStyle = FontStyle.Bold;
		}
		
		float minWidth = 0.0f;
		float maxWidth = 0.0f;
		
		if (wordWrap) {
			maxWidth = wordWrapWidth;
		} else {
			style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
		}
		
		// Height is measured at the chosen width, so wrapped text reports its full multi-line
		// height.
		float height = style.CalcHeight(content,maxWidth);
		if (xCentered) {
			x -= maxWidth/2.0f;
		}
		if (yCentered) {
			y -= height/2.0f;
		}
		
		if (textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.UpperRight) {
			x -= maxWidth;
		}
		
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight) {
			y -= height;
		}
		
		Rect textRect = new Rect(x, y, maxWidth, height);
		
		if (showBackground) {
			// Rewrites the shared 1x1 pixel on each call; the last colour set is the one the
			// texture holds.
			textBackgroundTexture.SetPixel(0,0,backgroundColor);
			textBackgroundTexture.Apply();
			GUI.DrawTexture(textRect, textBackgroundTexture);
		}
		
		GUI.Label(textRect, content, style);
		
		return textRect;
	}
	
	private string AddColon(string text) {
		return PosTranslator.GetValue(translatorPrefix+text, text) + ":";
	}
	
	private string AddBulletAndCaps(string text) {
		return "• " + PosTranslator.GetValue(translatorPrefix+text, text).ToUpper();
	}
	
	/// <summary>
	/// Translates with the prefix, falling back to the raw key, and upper-cases the result.
	/// </summary>
	private string AllCaps(string text) {
		return PosTranslator.GetValue(translatorPrefix+text, text).ToUpper();
	}
	
	// No offset
	private bool DisplayButton(Rect buttonRect, Texture2D button) {
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect);
	}
	
	// Offset
	private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset) {
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect, offset);
	}
	
	/// <summary>
	/// These overloads default the overlay flag to false and the offset to zero.
	/// </summary>
	private bool InterpretButton(Rect buttonRect) {
		return InterpretButton (buttonRect, false, new Vector2(0.0f,0.0f));
	}
	
	private bool InterpretButton(Rect buttonRect, bool isOverlay) {
		return InterpretButton (buttonRect, isOverlay, new Vector2(0.0f,0.0f));
	}
	
	private bool InterpretButton(Rect buttonRect, Vector2 offset) {
		return InterpretButton (buttonRect, false, offset);
	}
	
	/// <summary>
	/// A click registers on mouse-up inside the offset rect, only when no subroutine is pending and
	/// no earlier button took the event. Setting usedEvent means the first matching button in draw
	/// order wins. Hovering alone still sets the cursor hover flag. isOverlay is accepted but not
	/// read.
	/// </summary>
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset) {
		bool pressed = false;
		Rect offsetRect = new Rect(buttonRect.x+offset.x, buttonRect.y+offset.y, buttonRect.width, buttonRect.height);
		if (!waitingOnSubroutine && !usedEvent && offsetRect.Contains(mousePos)) {
			cursorManager.EnableHoverGUIFlag(gameObject);
			if (isMouseUp) {
				PlayAudioClip(generalClickSFX);
				pressed = true;				
				usedEvent = true;
			}
		}
		
		return pressed;
	}
	
	/// <summary>
	/// Same as InterpretButton, but it fires on mouse-down instead of mouse-up.
	/// </summary>
	private bool InterpretButtonDown(Rect buttonRect, Vector2 offset) {
		bool pressed = false;
		Rect offsetRect = new Rect(buttonRect.x+offset.x, buttonRect.y+offset.y, buttonRect.width, buttonRect.height);
		if (!waitingOnSubroutine && !usedEvent && offsetRect.Contains(mousePos)) {
			cursorManager.EnableHoverGUIFlag(gameObject);
			if (isMouseDown) {
				PlayAudioClip(generalClickSFX);
				pressed = true;				
				usedEvent = true;
			}
		}
		
		return pressed;
	}
	
	/// <summary>
	/// Each texture helper sizes the texture by scaleFactor. This one centres it on (x, y); the
	/// variants below centre horizontally only, vertically only, or place it at (x, y) as its
	/// top-left corner.
	/// </summary>
	private Rect DisplayCenteredTexture(Texture2D texture, float x, float y) {
		float width = texture.width*scaleFactor;
		float height = texture.height*scaleFactor;
		Rect textureRect = new Rect(x - width/2.0f, y - height/2.0f, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}
	
	private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y) {
		float width = texture.width*scaleFactor;
		float height = texture.height*scaleFactor;
		Rect textureRect = new Rect(x - width/2.0f, y, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}
	
	private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y) {
		float width = texture.width*scaleFactor;
		float height = texture.height*scaleFactor;
		Rect textureRect = new Rect(x, y - height/2.0f, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}
	
	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y) {
		float width = texture.width*scaleFactor;
		float height = texture.height*scaleFactor;
		Rect textureRect = new Rect(x, y, width, height);
		GUI.DrawTexture(textureRect, texture);
		return textureRect;
	}
	
	/// <summary>
	/// Null or empty names, or a missing interface manager, do nothing. The wait flag is set before
	/// dispatch so later buttons in the same pass are already blocked. ReturnAction clears it when
	/// the manager invokes it.
	/// </summary>
	private void CallSubroutine(string subroutineName) {
		IInterfaceManager manager = LogicManager.LogicManager.InterfaceManager;
		if (manager != null && subroutineName != null && subroutineName != string.Empty) {
			waitingOnSubroutine = true;
			usedEvent = true;
			manager.CallSubroutine(subroutineName, new ReturnAction(this));
		}
	}
	
	/// <summary>
	/// Copies of the skin's scrollbar styles, taken just before they are customised.
	/// </summary>
	GUIStyle oldVerticalScrollbarStyle;
	GUIStyle oldVerticalScrollbarThumbStyle;
	
	private void SetScrollbarStyle() {
		// Back up the old styles
		oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
		// Set the new ones
		GUI.skin.verticalScrollbar.normal.background = scrollBarTexture;
		GUI.skin.verticalScrollbar.fixedWidth = scrollBarTexture.width*scaleFactor;
		GUI.skin.verticalScrollbarThumb.normal.background = scrollThumbTexture;
		GUI.skin.verticalScrollbarThumb.fixedWidth = scrollThumbTexture.width*scaleFactor;
	}
	
	private void UnsetScrollbarStyle() {
		// Revert to the backup
		GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
	}
	
	/// <summary>
	/// Only the most recently shown tutorial is tracked, so HideCurrentTutorial can close just that
	/// one.
	/// </summary>
	private string currentTutorialLineID;
	/// <summary>
	/// Shows a prefixed tutorial line at most once per save, and only when tutorials are enabled in
	/// preferences. The key is recorded as viewed even if it has no translation.
	/// </summary>
	public void ShowTutorial(string lineID) {
		lineID = translatorPrefix + lineID;
		PosMoeSaveElementsObject saveElements = ((LogicManager.LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements as PosMoeSaveElementsObject);
		
		// Check to see whether this has already been played
		if (PosPrefsManager.GetGameplayTutorials() && !saveElements.viewedTutorials.Contains(lineID)) {
			saveElements.viewedTutorials.Add(lineID);
			if (PosTranslator.HasKey(lineID)) {
				currentTutorialLineID = lineID;
				LogicManager.LogicManager.InterfaceManager.Caption.Display(currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(currentTutorialLineID), Color.yellow, false, 0.0f, true);
			}
		}
	}
	
	/// <summary>
	/// Clears the tracked ID, so a repeated call does nothing.
	/// </summary>
	public void HideCurrentTutorial() {
		if (currentTutorialLineID != null) {
			LogicManager.LogicManager.InterfaceManager.Caption.Hide(currentTutorialLineID);
			currentTutorialLineID = null;
		}
	}
}
