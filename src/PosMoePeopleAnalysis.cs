#pragma warning disable 618

using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using Phoenix.Ui.Moe;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The analysis user interface for people.
/// </summary>
public class PosMoePeopleAnalysis : MonoBehaviour
{ 
	// A singleton instance of the people analysis.
	private static PosMoePeopleAnalysis posMoeAnalysis;
	
	// The cursor manager
	private ICursorManager cursorManager;
	
	// Our universal gaming fonts
	private UniversalFont interfaceFont;
	/// <summary>
	/// narrowFont is the default face: every block that switches interfaceFont to wideFont or
	/// wideMediumFont sets it back to narrowFont right afterwards, so later DisplayLabel calls in
	/// the frame use the expected font.
	/// </summary>
	private UniversalFont narrowFont;
	private UniversalFont wideFont;
	private UniversalFont wideMediumFont;
	
	// Colors
	private Color backgroundColor = Color.black;
	private Color cyanColor = new Color(0.5529f, 0.9216f, 0.96078f, 1f);
	private Color cyanSubHeaderColor = new Color(0.48f, 0.75f, 0.78f, 1f);
	private Color cyanInfoContentColor = new Color(0.29f, 0.68f, 0.73f, 1f);
	private Color dataPointColor = new Color(0.39f, 0.78f, 0.83f, 1f);
	
	// Booleans for open/close
	private bool isOpen;
	/// <summary>
	/// Content height of the scroll view from the previous frame. OnGUI raises it to at least the
	/// viewport height before BeginScrollView and stores the final y after drawing, so the
	/// scrollable size lags one frame behind what was drawn.
	/// </summary>
	private float dataPointsFullHeight;
	/// <summary>
	/// Scroll offset into the content area; Show and Reset zero it, and so does the elimination
	/// that leaves exactly three candidates with full data, so the final screen opens at the top.
	/// </summary>
	private Vector2 scrollbarPosition;
	/// <summary>
	/// Set once a click has been claimed this frame, by InterpretButton, CallSubroutine or a
	/// pending subroutine, so every later button in the same OnGUI pass ignores the same mouse-up;
	/// draw order decides which control wins.
	/// </summary>
	private bool usedEvent;
	private Vector2 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	private bool isMouseHeldDown;
	/// <summary>
	/// Horizontal UI scale refreshed on every OnGUI; all pixel offsets, texture sizes and font
	/// sizes are multiplied by it, e.g. a 30 point label at 0.5 renders at CeilToInt(15) = 15.
	/// </summary>
	private float scaleFactor;
	
	// Waiting bool
	private bool waitingOnSubroutine;
	
	// Textures
	private Texture2D backgroundTexture;
	private Texture2D textBackgroundTexture;
	private Texture2D wireframeTexture;
	private Texture2D malachiFaceTexture;
	private Texture2D selectOnTexture;
	private Texture2D selectOffTexture;
	private Texture2D matchOnTexture;
	private Texture2D matchOffTexture;
	private Texture2D exitOnTexture;
	private Texture2D exitOffTexture;
	private Texture2D headerBarTexture;
	private Texture2D portraitBoxTexture;
	private Texture2D portraitScanTexture;
	private Texture2D snippetLineTexture;
	private Texture2D closeOnTexture;
	private Texture2D closeOffTexture;
	private Texture2D dataPointsBGTexture;
	private Texture2D resetAllOnTexture;
	private Texture2D resetAllOffTexture;
	private Texture2D scrollBarTexture;
	private Texture2D scrollThumbTexture;
	private Texture2D hScrollBarTexture;
	private Texture2D hScrollThumbTexture;
	private Texture2D blockBGTexture;
	private Texture2D iconBorderActiveTexture;
	private Texture2D iconBorderInactiveTexture;
	private Texture2D iconBorderSelectedTexture;
	private Texture2D iconInfoOnTexture;
	private Texture2D iconInfoOffTexture;
	private Texture2D iconHideOnTexture;
	private Texture2D iconHideOffTexture;
	private Texture2D iconShowOnTexture;
	private Texture2D iconShowOffTexture;
	private Texture2D verticalLineTexture;
	private Texture2D radioOffTexture;
	private Texture2D radioOnTexture;
	
	// Puzzle fields
	private string puzzleName;
	private Texture2D puzzleImage;
	private float completionPercentage;
	/// <summary>
	/// Data points passed to Show; their Key values index analysisMap and, in special mode,
	/// currentChoices.
	/// </summary>
	private List<AnalysisDataPoint> dataPoints;
	private string correctMatch;
	/// <summary>
	/// Maps each data point key to the references whose XML lists that key as a DataPoint; rebuilt
	/// from scratch by InitPuzzle on each Show.
	/// </summary>
	private Dictionary<string, List<AnalysisReference>> analysisMap;
	private List<AnalysisReference> allRefs;
	/// <summary>
	/// hiddenRefs and finalRefs are the lists held in the save elements for this puzzle, not
	/// copies, so eliminations and restorations made here are written straight into save data.
	/// </summary>
	private IList<string> hiddenRefs;
	/// <summary>
	/// Names still counted as candidates; a name can be in hiddenRefs and still remain here,
	/// because hiding never takes the count below three.
	/// </summary>
	private IList<string> finalRefs;
	
	// Is the puzzle solved?
	private bool isSolved;
	private Texture2D solvedImage;
	private string solutionTextBlock;
	/// <summary>
	/// Seconds left to show the red error caption beside the match button; set to 5 after a wrong
	/// choice and counted down in Update.
	/// </summary>
	private float badMatchTime;
	
	// Tutorial fields
	private int tutorialNum = 0;
	
	// Special mode
	private bool isSpecial;
	private bool isActualMatch;
	/// <summary>
	/// Expected answer for each data point key, read from the XML: 1 for Yes, 0 for No, 2 for
	/// Maybe.
	/// </summary>
	private Dictionary<string, int> correctChoices;
	/// <summary>
	/// The player's saved answers per key, using the same encoding; a key seen for the first time
	/// starts at 2, which means no radio button is chosen yet.
	/// </summary>
	private IDictionary<string, int> currentChoices;
	
	// Audio Sources
	private AudioSource sfxAudioSource;
	private AudioClip generalClickSFX;
	private AudioClip addCandidateSFX;
	private AudioClip removeCandidateSFX;
	private AudioClip completeSFX;
	private AudioClip failSFX;
	
	// Fields for the info snippet
	private InfoSnippet currentSnippet;
	private MovingIcon currentIcon;
	/// <summary>
	/// Also serves as the alpha of the Added/Eliminated overlay: it starts at 1 and Update lowers
	/// it to 0 over one second, then clears miniOverlayText.
	/// </summary>
	private float miniOverlayTime;
	private string miniOverlayText = string.Empty;
	private Vector2 miniOverlayPosition = Vector2.zero;
	/// <summary>
	/// Counts down from 0.5 after a snippet opens; OnGUI draws the snippet at alpha 1 - 2 *
	/// snippetFadeTime, so it fades in from 0 to 1 over half a second.
	/// </summary>
	private float snippetFadeTime;
	
	// For fading the info snippet
	private Color guiColor;
	
	// For setting the scroll bar
	private GUIStyle oldVerticalScrollbarStyle;
	private GUIStyle oldVerticalScrollbarThumbStyle;
	private GUIStyle oldHorizontalScrollbarStyle;
	private GUIStyle oldHorizontalScrollbarThumbStyle;
	
	// For tutorial hints
	private string currentTutorialLineID;
	
	/// <summary>
	/// Prepended to every translation key this class looks up, including tutorial line IDs and the
	/// text passed to DisplayLabel.
	/// </summary>
	static string translatorPrefix = "GUI_Analysis_";
	
	/// <summary>
	/// Creates and returns a singleton instance of PosMoePeopleAnalysis.
	/// </summary>
	public static PosMoePeopleAnalysis Create()
	{
		// Only the first call builds the GUI layer and its AudioSource; later calls return the
		// same instance.
		if (posMoeAnalysis == null)
		{
			posMoeAnalysis = PosGuiLayers.CreateGUILayer<PosMoePeopleAnalysis>("Moe People Analysis");
			posMoeAnalysis.sfxAudioSource = posMoeAnalysis.gameObject.AddComponent<AudioSource>();
			posMoeAnalysis.sfxAudioSource.minDistance = 400;
			// A panLevel of 0 plays clips as flat 2D sound, whatever the position of the GUI
			// object.
			posMoeAnalysis.sfxAudioSource.panLevel = 0;
		}

		return posMoeAnalysis;
	}
	
	/// <summary>
	/// Closes the gui. Can be called wherever.
	/// </summary>
	public static void Close()
	{
		// Does nothing when Create has not run yet.
		if (posMoeAnalysis != null)
		{
			posMoeAnalysis.Dismiss();
		}
	}
	
	/// <summary>
	/// Gets all of the resources for this view
	/// </summary>
	public void LoadResources()
	{
		// Make proper textures
		backgroundTexture = new Texture2D(1, 1);
		// A 1x1 pixel stretched by DrawTexture over the whole GUI rect gives a nearly opaque black
		// backdrop; Clamp stops edge sampling from wrapping.
		backgroundTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.89f));
		backgroundTexture.Apply();
		backgroundTexture.wrapMode = TextureWrapMode.Clamp;
		
		textBackgroundTexture = new Texture2D(1, 1);
		// DisplayLabel rewrites this pixel with backgroundColor each time it draws a background,
		// so black here is only its starting value.
		textBackgroundTexture.SetPixel(0, 0, Color.black);
		textBackgroundTexture.Apply();
		textBackgroundTexture.wrapMode = TextureWrapMode.Clamp;
		
		// Every image asset comes from the PeopleGUI resources folder through LoadTexture; each
		// one loaded here has a matching UnloadAsset and null in UnloadResources.
		wireframeTexture = LoadTexture("Wireframe");
		malachiFaceTexture = LoadTexture("MalachiFace");
		selectOnTexture = LoadTexture("SelectOn");
		selectOffTexture = LoadTexture("SelectOff");
		matchOnTexture = LoadTexture("MatchOn");
		matchOffTexture = LoadTexture("MatchOff");
		exitOnTexture = LoadTexture("ExitOn");
		exitOffTexture = LoadTexture("ExitOff");
		headerBarTexture = LoadTexture("HeaderBar");
		portraitBoxTexture = LoadTexture("PortraitBox");
		portraitScanTexture = LoadTexture("PortraitBox_Scan");
		snippetLineTexture = LoadTexture("SnippetLine");
		closeOnTexture = LoadTexture("CloseOn");
		closeOffTexture = LoadTexture("CloseOff");
		dataPointsBGTexture = LoadTexture("DataPointsBG");
		resetAllOnTexture = LoadTexture("ResetAllOn");
		resetAllOffTexture = LoadTexture("ResetAllOff");
		scrollBarTexture = LoadTexture("ScrollBar");
		scrollThumbTexture = LoadTexture("ScrollThumb");
		hScrollBarTexture = LoadTexture("HScrollBar");
		hScrollThumbTexture = LoadTexture("HScrollThumb");
		blockBGTexture = LoadTexture("BlockBG");
		iconBorderActiveTexture = LoadTexture("IconBorderActive");
		iconBorderInactiveTexture = LoadTexture("IconBorderInactive");
		iconBorderSelectedTexture = LoadTexture("IconBorderSelected");
		iconInfoOnTexture = LoadTexture("IconInfoOn");
		iconInfoOffTexture = LoadTexture("IconInfoOff");
		iconHideOnTexture = LoadTexture("IconHideOn");
		iconHideOffTexture = LoadTexture("IconHideOff");
		iconShowOnTexture = LoadTexture("IconShowOn");
		iconShowOffTexture = LoadTexture("IconShowOff");
		verticalLineTexture = LoadTexture("VerticalLine");
		radioOffTexture = LoadTexture("RadioOff");
		radioOnTexture = LoadTexture("RadioOn");
		
		// Load fonts
		narrowFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
		wideFont = new UniversalFont("Fonts/MavenPro-Regular");
		wideMediumFont = new UniversalFont("Fonts/MavenPro-Medium");
		
		// interfaceFont is the face DisplayLabel draws with; drawing code swaps it temporarily and
		// then restores narrowFont.
		interfaceFont = narrowFont;
		
		// Audio sources
		generalClickSFX = Resources.Load("Audio/SFX/UI/ui-generalclick") as AudioClip;
		addCandidateSFX = Resources.Load("Audio/SFX/UI/ui-moebiusanalyze-addcandidate") as AudioClip;
		removeCandidateSFX = Resources.Load("Audio/SFX/UI/ui-moebiusanalyze-removecandidate") as AudioClip;
		completeSFX = Resources.Load("Audio/SFX/UI/ui-moebiusanalyze-complete") as AudioClip;
		failSFX = Resources.Load("Audio/SFX/UI/ui-moebiusanalyze-fail") as AudioClip;
	}
	
	/// <summary>
	/// Removes all the textures. Stops us from leaking memory!
	/// </summary>
	public void UnloadResources()
	{
		// backgroundTexture serves as the loaded flag: it is null before LoadResources and after
		// this method, and OnGUI reloads everything when it finds it null.
		if (backgroundTexture == null)
		{
			return;
		}
		//Don't unload if the interface is visible
		if (isOpen)
		{
			// Textures are kept while the view is open because OnGUI draws them every frame, so a
			// low-memory event during analysis frees nothing.
			return;
		}

		// The two textures built at runtime are destroyed, while those returned by Resources.Load
		// are released with UnloadAsset.
		Destroy(backgroundTexture);
		Destroy(textBackgroundTexture);
		Resources.UnloadAsset(wireframeTexture);
		Resources.UnloadAsset(malachiFaceTexture);
		Resources.UnloadAsset(selectOnTexture);
		Resources.UnloadAsset(selectOffTexture);
		Resources.UnloadAsset(matchOnTexture);
		Resources.UnloadAsset(matchOffTexture);
		Resources.UnloadAsset(exitOnTexture);
		Resources.UnloadAsset(exitOffTexture);
		Resources.UnloadAsset(headerBarTexture);
		Resources.UnloadAsset(portraitBoxTexture);
		Resources.UnloadAsset(portraitScanTexture);
		Resources.UnloadAsset(snippetLineTexture);
		Resources.UnloadAsset(closeOnTexture);
		Resources.UnloadAsset(closeOffTexture);
		Resources.UnloadAsset(dataPointsBGTexture);
		Resources.UnloadAsset(resetAllOnTexture);
		Resources.UnloadAsset(resetAllOffTexture);
		Resources.UnloadAsset(scrollBarTexture);
		Resources.UnloadAsset(scrollThumbTexture);
		Resources.UnloadAsset(hScrollBarTexture);
		Resources.UnloadAsset(hScrollThumbTexture);
		Resources.UnloadAsset(blockBGTexture);
		Resources.UnloadAsset(iconBorderActiveTexture);
		Resources.UnloadAsset(iconBorderInactiveTexture);
		Resources.UnloadAsset(iconBorderSelectedTexture);
		Resources.UnloadAsset(iconInfoOnTexture);
		Resources.UnloadAsset(iconInfoOffTexture);
		Resources.UnloadAsset(iconHideOnTexture);
		Resources.UnloadAsset(iconHideOffTexture);
		Resources.UnloadAsset(iconShowOnTexture);
		Resources.UnloadAsset(iconShowOffTexture);
		Resources.UnloadAsset(verticalLineTexture);
		Resources.UnloadAsset(radioOffTexture);
		Resources.UnloadAsset(radioOnTexture);
		
		// Nulling the fields, backgroundTexture in particular, lets the lazy check in OnGUI call
		// LoadResources again when the view is next drawn.
		backgroundTexture = null;
		textBackgroundTexture = null;
		wireframeTexture = null;
		malachiFaceTexture = null;
		selectOnTexture = null;
		selectOffTexture = null;
		matchOnTexture = null;
		matchOffTexture = null;
		exitOnTexture = null;
		exitOffTexture = null;
		headerBarTexture = null;
		portraitBoxTexture = null;
		portraitScanTexture = null;
		snippetLineTexture = null;
		closeOnTexture = null;
		closeOffTexture = null;
		dataPointsBGTexture = null;
		resetAllOnTexture = null;
		resetAllOffTexture = null;
		scrollBarTexture = null;
		scrollThumbTexture = null;
		hScrollBarTexture = null;
		hScrollThumbTexture = null;
		blockBGTexture = null;
		iconBorderActiveTexture = null;
		iconBorderInactiveTexture = null;
		iconBorderSelectedTexture = null;
		iconInfoOnTexture = null;
		iconInfoOffTexture = null;
		iconHideOnTexture = null;
		iconHideOffTexture = null;
		iconShowOnTexture = null;
		iconShowOffTexture = null;
		verticalLineTexture = null;
		radioOffTexture = null;
		radioOnTexture = null;
	}
	
	/// <summary>
	/// Plays an audio clip for this view, taking SFX settings into account.
	/// </summary>
	private void PlayAudioClip(AudioClip audioClip)
	{
		// Volume is read from preferences on each play, so a settings change applies to the next
		// sound; a new clip cuts off any clip still playing on this source.
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	private Texture2D LoadTexture(string textureName)
	{
		// Resources.Load yields null for a missing asset, and the as-cast also yields null for a
		// non-texture, so callers can receive null.
		return Resources.Load("Interfaces/Analysis/PeopleGUI/" + textureName, typeof(Texture2D)) as Texture2D;
	}
	
	/// <summary>
	/// Translates the label and puts a single space after each character, e.g. "ABC" becomes "A B C
	/// ", and the trailing space is then cut. With an empty translation, Substring would get length
	/// -1 and throw.
	/// </summary>
	private string SpaceLabel(string label)
	{
		string retVal = string.Empty;
		string allCaps = PosTranslator.GetValue(translatorPrefix + label);
		foreach (var c in allCaps)
		{
			retVal = retVal + c + " ";
		}
		
		retVal = retVal.Substring(0, retVal.Length - 1);
		
		return retVal;
	}
	
	/// <summary>
	/// Shows the people analysis for the given puzzle.
	/// </summary>
	public void Show(string puzzleName, List<AnalysisDataPoint> dataPoints, float completionPercentage)
	{
		// Show has to run before OnGUI can draw, because OnGUI reads puzzleImage, dataPoints and
		// the collections InitPuzzle builds.
		this.puzzleName = puzzleName;
		this.dataPoints = dataPoints;
		this.completionPercentage = completionPercentage;
		
		// Get the puzzle image
		puzzleImage = Resources.Load("Interfaces/Analysis/People/Analysis-" + puzzleName, typeof(Texture2D)) as Texture2D;
		
		// Init stuff
		InitPuzzle();
		
		// isSolved is cleared on every Show, so a solved puzzle reopens unsolved in this view; the
		// global _IsSolved flag set on success is not read back here.
		isOpen = true;
		scrollbarPosition = new Vector2(0, 0);
		isSolved = false;
		
		// Display tutorial
		ShowTutorial("_PeopleTutorial" + tutorialNum);
		// Shows the tutorial for the current step, then advances the counter, capped at 4; e.g.
		// the first Show displays _PeopleTutorial0 and leaves tutorialNum at 1 for the mouse-up
		// handler in OnGUI.
		tutorialNum = Mathf.Min(tutorialNum + 1, 4);
	}
	
	/// <summary>
	/// Dismisses the people analysis GUI.
	/// </summary>
	public void Dismiss()
	{
		// Set the state
		if (isOpen)
		{
			// Only the first Dismiss after a Show does any work; the puzzle and reference images
			// unloaded here are loaded again by the next Show.
			isOpen = false;
			HideCurrentTutorial();
			Resources.UnloadAsset(puzzleImage);
			puzzleImage = null;
			
			foreach (var refe in allRefs)
			{
				Resources.UnloadAsset(refe.Image);
				refe.Image = null;
			}
		}
	}
	
	public void Start()
	{
		// Subscribes so that low-memory events can free the interface textures while the view is
		// closed.
		MemoryManager.OnMemoryLow += OnMemoryLow;
	}
	
	public void Destroy()
	{
		// Unhooks the handler added in Start before releasing textures, so later low-memory events
		// no longer reach this object.
		MemoryManager.OnMemoryLow -= OnMemoryLow;
		UnloadResources();
	}
	
	/// <summary>
	/// Handles a memory low event.
	/// </summary>
	public void OnMemoryLow()
	{
		UnloadResources();
	}
	
	/// <summary>
	/// Builds the puzzle state from the data-point XML in two passes. The first pass finds this
	/// puzzle's Puzzle element and reads its settings, special choices and UsesTag tags. The second
	/// pass loads every Reference that carries one of those tags. The tags must all be known before
	/// references are scanned, which is why the document is walked twice.
	/// </summary>
	private void InitPuzzle()
	{
		currentSnippet = null;
		currentIcon = null;
		analysisMap = new Dictionary<string, List<AnalysisReference>>();
		allRefs = new List<AnalysisReference>();
		
		// Get save elements
		PosMoeSaveElementsObject saveElementsObj = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		
		// Add if necessary
		bool hasStarted = false;
		// With no saved entry this is the first visit: both save lists are created empty, and
		// hasStarted is set so that every qualifying reference starts as a candidate.
		if (!saveElementsObj.peopleAnalysisMap.ContainsKey(puzzleName))
		{
			saveElementsObj.peopleAnalysisMap.Add(puzzleName, new List<string>());
			saveElementsObj.peopleAnalysisFinalMap.Add(puzzleName, new List<string>());
			hasStarted = true;
		}
		// These are the save data's own lists, so every later Add, Remove or Clear on them changes
		// the save elements.
		hiddenRefs = saveElementsObj.peopleAnalysisMap[puzzleName];
		finalRefs = saveElementsObj.peopleAnalysisFinalMap[puzzleName];
		
		// Fill the analysis map
		foreach (AnalysisDataPoint datapoint in dataPoints)
		{
			// Dictionary.Add throws on a repeated key, so the data point keys passed to Show must
			// be unique.
			analysisMap.Add(datapoint.Key, new List<AnalysisReference>());
		}
		
		// Get special choices
		if (!saveElementsObj.peopleAnalysisSpecialMap.ContainsKey(puzzleName))
		{
			saveElementsObj.peopleAnalysisSpecialMap.Add(puzzleName, new Dictionary<string, int>());
		}
		List<string> tags = new List<string>();
		correctChoices = new Dictionary<string, int>();
		// Saved choices survive between visits; only keys missing from the saved dictionary are
		// given the starting value 2 below.
		currentChoices = saveElementsObj.peopleAnalysisSpecialMap[puzzleName];
		
		string subroutineName = null;
		
		// Read the XML
		XmlDocument doc = PosXml.LoadXmlDocument("Interfaces/Analysis/Analysis-People-DataPoints");
		if (doc != null)
		{
			foreach (XmlNode node in doc.DocumentElement)
			{
				if (node is XmlElement)
				{
					XmlElement elem = (XmlElement)node;
					if (elem.Name == "Puzzle")
					{
						// Check the name
						string name = PosXml.ReadParameter(elem, "Name");
						if (name.Equals(puzzleName))
						{
							// CorrectMatch names the expected reference; when it is null, Select
							// simply runs the solved subroutine. Special switches to the yes/no
							// screen, ActualMatch chooses the caption shown after a special solve,
							// and SubroutineName runs once loading finishes.
							correctMatch = PosXml.ReadParameter(elem, "CorrectMatch", null);
							isSpecial = PosXml.ReadBool(elem, "Special", false);
							isActualMatch = PosXml.ReadBool(elem, "ActualMatch", false);
							subroutineName = PosXml.ReadParameter(elem, "SubroutineName", null);
							
							foreach (XmlNode node2 in elem.ChildNodes)
							{
								if (node2 is XmlElement)
								{
									XmlElement elem2 = (XmlElement)node2;
									if (isSpecial)
									{
										if (elem2.Name == "Yes")
										{
											// Each Yes, No or Maybe child maps its inner text, a
											// data point key, to 1, 0 or 2; Add throws if the same
											// key appears twice in one puzzle.
											correctChoices.Add(elem2.InnerText, 1);
											if (!currentChoices.ContainsKey(elem2.InnerText))
											{
												currentChoices.Add(elem2.InnerText, 2);
											}
										}
										if (elem2.Name == "No")
										{
											correctChoices.Add(elem2.InnerText, 0);
											if (!currentChoices.ContainsKey(elem2.InnerText))
											{
												currentChoices.Add(elem2.InnerText, 2);
											}
										}
										if (elem2.Name == "Maybe")
										{
											correctChoices.Add(elem2.InnerText, 2);
											if (!currentChoices.ContainsKey(elem2.InnerText))
											{
												currentChoices.Add(elem2.InnerText, 2);
											}
										}
									}
									// UsesTag entries are collected whether or not the puzzle is
									// special.
									if (elem2.Name == "UsesTag")
									{
										tags.Add(elem2.InnerText);
									}
								}
							}
						}
					}
				}
			}
			
			// Read each reference that uses one of the tags
			foreach (XmlNode node in doc.DocumentElement)
			{
				if (node is XmlElement)
				{
					XmlElement elem = (XmlElement)node;
					if (elem.Name == "Reference")
					{
						bool tagExists = false;
						foreach (XmlNode node2 in elem.ChildNodes)
						{
							if (node2 is XmlElement)
							{
								XmlElement elem2 = (XmlElement)node2;
								if (elem2.Name == "Tag")
								{
									string text = elem2.InnerText;
									// A reference qualifies if any one of its Tag children matches
									// any tag collected for the puzzle.
									if (tags.Contains(text))
									{
										tagExists = true;
									}
								}
							}
						}
						if (tagExists)
						{
							// Check to see if this refernece is a
							// workable one
							string varibleName = PosXml.ReadParameter(elem, "VariableName", null);
							// A reference with a VariableName is skipped until that global script
							// bool is true; a reference without one is always included.
							if (varibleName != null && !PosScript.GetGlobalBool(varibleName))
							{
								continue;
							}
							
							// Create the new reference
							AnalysisReference reference = new AnalysisReference();
							reference.Name = PosXml.ReadParameter(elem, "Name");
							// Each reference image is loaded from the People folder by the
							// reference name, and Dismiss unloads it again.
							reference.Image = Resources.Load("Interfaces/Analysis/People/Analysis-" + reference.Name, typeof(Texture2D)) as Texture2D;
							allRefs.Add(reference);
							
							// Add references to collections
							if (hasStarted)
							{
								// On a first visit every qualifying reference becomes a candidate.
								// On later visits the else branch adds only names found in neither
								// saved list, which brings in newly qualifying references without
								// undoing earlier eliminations.
								finalRefs.Add(reference.Name);
							}
							else if (!hiddenRefs.Contains(reference.Name) && !finalRefs.Contains(reference.Name))
							{
								finalRefs.Add(reference.Name);
							}
							
							// Add
							foreach (XmlNode node2 in elem.ChildNodes)
							{
								if (node2 is XmlElement)
								{
									XmlElement elem2 = (XmlElement)node2;
									if (elem2.Name == "DataPoint")
									{
										// DataPoint keys that are absent from analysisMap are
										// dropped.
										if (analysisMap.ContainsKey(elem2.InnerText))
										{
											analysisMap[elem2.InnerText].Add(reference);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		// The puzzle's subroutine runs only after all state is built, and input stays blocked
		// until it returns.
		if (subroutineName != null)
		{
			CallSubroutine(subroutineName);
		}
	}
	
	/// <summary>
	/// In special mode every expected key goes back to 2, which clears all radio buttons. Otherwise
	/// every reference is shown again and becomes a candidate in allRefs order. Either way the
	/// edits land in the saved collections.
	/// </summary>
	public void Reset()
	{		
		if (isSpecial)
		{
			foreach (string key in correctChoices.Keys)
			{
				currentChoices[key] = 2;
			}
		}
		else
		{
			// Move all references back to the main portion
			hiddenRefs.Clear();
			finalRefs.Clear();
			foreach (AnalysisReference refe in allRefs)
			{
				finalRefs.Add(refe.Name);
			}
		}
		
		scrollbarPosition = Vector2.zero;
	}
	
	/// <summary>
	/// Draws the GUI.
	/// </summary>
	public void OnGUI()
	{
		// A lower GUI.depth draws above layers with a higher depth, so -2 keeps this view in front
		// of them.
		GUI.depth = -2;
		
		cursorManager = LogicManager.InterfaceManager.CursorManager;
		if (!isOpen)
		{
			// While the view is closed, the cursor manager is told each frame that the pointer is
			// outside this GUI, so it does not stay in hover state after Dismiss.
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		
		cursorManager.NotifyHoverGUIEntered(gameObject);
		
		// Resources released by UnloadResources or a low-memory event are loaded again here on the
		// next drawn frame.
		if (backgroundTexture == null)
		{
			LoadResources();
		}
		Event eventData = Event.current;
		
		// Reset each frame
		usedEvent = false;
		mousePos = eventData.mousePosition;
		// Mouse state is sampled once and cached, so every button drawn this frame tests the same
		// input.
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		// While a subroutine is running, the frame starts with the click already claimed, so no
		// button reacts.
		if (waitingOnSubroutine) {
			usedEvent = true;
		}
		
		// Check for mouse up
		if (isMouseUp)
		{
			if (tutorialNum <= 3)
			{
				ShowTutorial("_PeopleTutorial" + tutorialNum);
				tutorialNum = Mathf.Min(tutorialNum + 1, 4);
			}
			else
			{
				HideCurrentTutorial();
			}
		}
		
		// Calculate the scale factor
		scaleFactor = PosUiFitter.GetXScaleFactor();
		// The GUI rect and scale factor drive every position below, so the layout follows the
		// fitted screen area.
		Rect guiRect = PosUiFitter.GetGUIRect();
		
		// Draw the background
		GUI.DrawTexture(guiRect, backgroundTexture);
		
		// Draw the wireframe
		float width = wireframeTexture.width * scaleFactor;
		float height = wireframeTexture.height * scaleFactor;
		// The wireframe is centered on the GUI rect, and the face art and data point background
		// share its rect so they line up with it.
		Rect wireframeRect = new Rect(guiRect.center.x - width / 2, guiRect.center.y - height / 2, width, height);
		GUI.DrawTexture(wireframeRect, wireframeTexture);
		
		// Draw the background art
		GUI.DrawTexture(wireframeRect, malachiFaceTexture);
		GUI.DrawTexture(wireframeRect, dataPointsBGTexture);
		
		// Draw data point status under screen
		Rect rect = DisplayLabel(guiRect.x + 120 * scaleFactor, guiRect.center.y - 55 * scaleFactor,
			"_DataPoints", cyanColor, 30, TextAnchor.UpperLeft, false, false);
		// Dividing the count by completionPercentage gives the total shown, e.g. 6 points at 0.75
		// displays "6 / 8"; the check skips the division when nothing has been found.
		if (completionPercentage > 0)
		{
			DisplayLabel(rect.xMax, guiRect.center.y - 55 * scaleFactor, "  -  "
				+ dataPoints.Count + " / " + (dataPoints.Count / completionPercentage), cyanColor, 30, TextAnchor.UpperLeft, false, false);
		}
		
		// Show candidate count unless last screen is on.
		bool showMatches = (completionPercentage == 1 && finalRefs.Count == 3) && !isSpecial;
		// showMatches is true only when all data is in and exactly three candidates remain, and
		// never for special puzzles, which have their own screen; the candidate count is hidden in
		// both of those cases.
		if (!showMatches && !isSpecial)
		{
			Rect rect2 = DisplayLabel(rect.xMax + 300 * scaleFactor, guiRect.center.y - 55 * scaleFactor,
				"_NumCandidates", cyanColor, 30, TextAnchor.UpperLeft, false, false);
			DisplayLabel(rect2.xMax, guiRect.center.y - 55 * scaleFactor, "  -  "
				+ finalRefs.Count, cyanColor, 30, TextAnchor.UpperLeft, false, false);
		}
		
		// Draw the header bar, title and subheader
		width = headerBarTexture.width * scaleFactor;
		height = headerBarTexture.height * scaleFactor;
		Rect headerBarRect = new Rect(guiRect.x, guiRect.center.y - 460 * scaleFactor, width, height);
		GUI.DrawTexture(headerBarRect, headerBarTexture);
		DisplayLabel(headerBarRect.x + 410 * scaleFactor, headerBarRect.y + 40 * scaleFactor,
			puzzleName, cyanColor, 50, TextAnchor.UpperLeft, false, false);
		// Each temporary font switch is followed by a reset to narrowFont, which is the default
		// the rest of the frame assumes.
		interfaceFont = wideMediumFont;
		DisplayLabel(headerBarRect.x + 410 * scaleFactor, headerBarRect.y + 95 * scaleFactor,
			puzzleName + "_SubHeader", cyanSubHeaderColor, 16, TextAnchor.UpperLeft, false, false);
		interfaceFont = narrowFont;
		
		interfaceFont = wideFont;
		DisplayLabel(headerBarRect.x + 960 * scaleFactor, headerBarRect.y + 205 * scaleFactor,
			SpaceLabel("_AnalyzePerson"), cyanColor, 18, TextAnchor.UpperLeft, false, false);
		interfaceFont = narrowFont;
		
		// Draw the image box
		width = portraitBoxTexture.width * scaleFactor;
		height = portraitBoxTexture.height * scaleFactor;
		Rect portraitBoxRect = new Rect(guiRect.x + 12 * scaleFactor, guiRect.center.y - 461 * scaleFactor, width, height);
		
		// Draw the image first, so the box frames it
		width = puzzleImage.width * scaleFactor;
		// The subject image is drawn before the box, centered on it at its own scaled size, so the
		// box frame overlays it.
		height = puzzleImage.height * scaleFactor;
		Rect puzzleRect = new Rect(portraitBoxRect.center.x - width / 2, portraitBoxRect.center.y - height / 2, width, height);
		GUI.DrawTexture(puzzleRect, puzzleImage);
		
		GUI.DrawTexture(portraitBoxRect, portraitBoxTexture);
		
		// Draw the scan line
		width = portraitScanTexture.width * scaleFactor;
		height = portraitScanTexture.height * scaleFactor;
		Rect portraitScanRect = new Rect(portraitBoxRect.center.x - width / 2, portraitBoxRect.yMax - 105 * scaleFactor, width, height);
		GUI.DrawTexture(portraitScanRect, portraitScanTexture);
		
		interfaceFont = wideFont;
		DisplayLabel(portraitBoxRect.center.x, portraitBoxRect.yMax - 33 * scaleFactor,
			SpaceLabel("_Subject"), cyanColor, 14, TextAnchor.MiddleCenter, true, true);
		interfaceFont = narrowFont;
		
		// Reset All button, puzzle not complete and not special case.
		if (!isSolved && !showMatches || correctMatch == null)
		{
			// Because && binds tighter than ||, Reset All appears while the puzzle is unsolved and
			// not on the final screen, or at any time when there is no CorrectMatch.
			width = resetAllOnTexture.width * scaleFactor;
			height = resetAllOnTexture.height * scaleFactor;
			Rect resetAllRect = new Rect(guiRect.x + 995 * scaleFactor, guiRect.center.y - 170 * scaleFactor, width, height);
			if (resetAllRect.Contains(mousePos))
			{
				GUI.DrawTexture(resetAllRect, resetAllOnTexture);
				if (InterpretButton(resetAllRect))
				{
					Reset();
				}
			}
			else
			{
				GUI.DrawTexture(resetAllRect, resetAllOffTexture);
			}
			DisplayLabel(resetAllRect.center.x, resetAllRect.center.y + 7 * scaleFactor,
					"_ResetAll", cyanColor, 32, TextAnchor.MiddleCenter, true, true);
		}
		
		// Init vars for scroll bar
		SetScrollbarStyle();
		// Positions from here on are in scroll-content coordinates, with xPos and y starting near
		// the content's top-left corner.
		float padding = 10 * scaleFactor;
		float xPos = padding;
		float yPos = 13 * scaleFactor;
		float yInc = 90 * scaleFactor;
		float y = 0;
		width = iconBorderActiveTexture.width * scaleFactor;
		height = iconBorderActiveTexture.height * scaleFactor;
		// barWidth is the scrollbar thumb width plus 5, scaled; column widths below subtract
		// multiples of it to leave room for the scrollbar.
		float barWidth = (GUI.skin.verticalScrollbarThumb.fixedWidth + 5) * scaleFactor;
		// Viewport of the scroll area, in screen coordinates; the final and special screens move
		// its top down below their header row.
		Rect scrollGUIRect = new Rect(guiRect.x + 64 * scaleFactor, guiRect.center.y + 3 * scaleFactor, 1125 * scaleFactor, 455 * scaleFactor);
		
		// Draw final screen elements
		float candidatePadding = 0;
		float itemWidth = padding;
		float candidatePaddingY = 0;
		List<AnalysisReference> drawnIcons = new List<AnalysisReference>();
		// On the final screen, a CorrectMatch missing from the three remaining candidates fails at
		// once. It triggers the error tutorial, badMatchTime, the fail sound and a Reset that
		// restores every candidate; this turns showMatches off on the next frame, so the failure
		// fires only once.
		if (showMatches && !isSolved)
		{
			// Show message to the player
			if (correctMatch != null && !finalRefs.Contains(correctMatch))
			{
				// Bad match... pass back
				ShowTutorial("_PeopleTutorialError1");
				badMatchTime = 5;
				
				// Play SFX
				PlayAudioClip(failSFX);
				
				// Reset the puzzle
				Reset();
			}
			else
			{	
				ShowTutorial("_PeopleTutorial4");
				currentSnippet = null;
			}
			
			candidatePadding = 20 * scaleFactor;
			// Four equal columns share the viewport after three bar widths and four paddings, e.g.
			// a 1125 wide view with barWidth 15 and padding 20 gives (1125 - 45 - 80) / 4 = 250.
			itemWidth = (scrollGUIRect.width - barWidth * 3 - 4 * candidatePadding) / 4;
			candidatePaddingY = 8 * scaleFactor;
			xPos = scrollGUIRect.x + candidatePadding / 2;
			y = scrollGUIRect.y;
			Rect iconBorderRect = new Rect(xPos + (itemWidth - width) / 2, y, width, height);
			
			// Draw the center circle
			float faceWidth = 119 * scaleFactor;
			float faceHeight = 148 * scaleFactor;
			Rect puzzleFaceRect = new Rect(iconBorderRect.center.x - faceWidth / 2, iconBorderRect.center.y - faceHeight / 2,
				faceWidth, faceHeight);
			GUI.DrawTexture(puzzleFaceRect, puzzleImage);
			
			// Draw the center box
			GUI.DrawTexture(iconBorderRect, iconBorderActiveTexture);
			Rect centerRect = DisplayLabel(iconBorderRect.center.x, iconBorderRect.yMax + candidatePaddingY,
				CamelCase(puzzleName), cyanColor, 30, TextAnchor.UpperCenter, true, false);
			
			// Draw the references
			xPos += itemWidth + candidatePadding;
			// Remaining candidates are placed left to right in allRefs order, one column each
			// after the subject, and are collected in drawnIcons so the rows below follow the same
			// column order.
			foreach (AnalysisReference refe in allRefs)
			{
				if (finalRefs.Contains(refe.Name))
				{
					drawnIcons.Add(refe);
					
					// Draw the icon borders
					iconBorderRect = new Rect(xPos + (itemWidth - width) / 2, y, width, height);
					GUI.DrawTexture(iconBorderRect, refe.Image);
					GUI.DrawTexture(iconBorderRect, iconBorderActiveTexture);
					DisplayLabel(iconBorderRect.center.x, iconBorderRect.yMax + candidatePaddingY,
						refe.Name, cyanColor, 30, TextAnchor.UpperCenter, true, false);
					if (currentIcon != null && currentIcon.IconName == refe.Name)
					{
						Texture2D selectedTexture = iconBorderSelectedTexture;
						float selectionWidth = selectedTexture.width * scaleFactor;
						float selectionHeight = selectedTexture.height * scaleFactor;
						Rect selectionRect = new Rect(
							iconBorderRect.center.x - selectionWidth / 2,
							iconBorderRect.center.y - selectionHeight / 2,
							selectionWidth,
							selectionHeight);
						GUI.DrawTexture(selectionRect, selectedTexture);
					}
					// Clicking a candidate makes it currentIcon with a null Key; the Select button
					// later compares its IconName with CorrectMatch.
					if (InterpretButton(iconBorderRect))
					{
						currentIcon = new MovingIcon();
						currentIcon.Key = null;
						currentIcon.IconImage = refe.Image;
						currentIcon.IconName = refe.Name;
					}
					
					xPos += itemWidth + candidatePadding;
				}
			}
			
			// Set y values
			y = centerRect.yMax + candidatePaddingY;
			// The header row is taken out of the viewport: the scroll area now starts below the
			// captions and shrinks by the same amount, and xPos and y restart in content
			// coordinates.
			scrollGUIRect.height -= y - scrollGUIRect.y;
			scrollGUIRect.y = y;
			xPos = candidatePadding / 2;
			y = 0;
		}
		
		// Draw special case final screen
		if (isSpecial && !isSolved)
		{
			// Special puzzles show the subject beside only the reference named by CorrectMatch;
			// the loop stops at the first reference with that name.
			candidatePadding = 20 * scaleFactor;
			itemWidth = (scrollGUIRect.width - barWidth * 3 - 4 * candidatePadding) / 4;
			candidatePaddingY = 8 * scaleFactor;
			xPos = scrollGUIRect.x + candidatePadding / 2;
			y = scrollGUIRect.y;
			Rect iconBorderRect = new Rect(xPos + (itemWidth - width) / 2, y, width, height);
			
			// Draw the center circle
			float faceWidth = 119 * scaleFactor;
			float faceHeight = 148 * scaleFactor;
			Rect puzzleFaceRect = new Rect(iconBorderRect.center.x - faceWidth / 2, iconBorderRect.center.y - faceHeight / 2,
				faceWidth, faceHeight);
			GUI.DrawTexture(puzzleFaceRect, puzzleImage);
			
			// Draw the center box
			GUI.DrawTexture(iconBorderRect, iconBorderActiveTexture);
			Rect centerRect = DisplayLabel(iconBorderRect.center.x, iconBorderRect.yMax + candidatePaddingY,
				CamelCase(puzzleName), cyanColor, 30, TextAnchor.UpperCenter, true, false);
			
			// Draw the references
			xPos += itemWidth + candidatePadding;
			foreach (AnalysisReference refe in allRefs)
			{
				if (correctMatch != null && correctMatch.Equals(refe.Name))
				{
					// Draw the icon borders
					iconBorderRect = new Rect(xPos + (itemWidth - width) / 2, y, width, height);
					GUI.DrawTexture(iconBorderRect, refe.Image);
					GUI.DrawTexture(iconBorderRect, iconBorderActiveTexture);
					DisplayLabel(iconBorderRect.center.x, iconBorderRect.yMax + candidatePaddingY,
						refe.Name, cyanColor, 30, TextAnchor.UpperCenter, true, false);
					break;
				}
			}
			
			// Set y values
			y = centerRect.yMax + candidatePaddingY;
			scrollGUIRect.height -= y - scrollGUIRect.y;
			scrollGUIRect.y = y;
			xPos = candidatePadding / 2;
			y = 0;
		}
		
		// The content is never shorter than the viewport.
		if (dataPointsFullHeight < scrollGUIRect.height)
		{
			dataPointsFullHeight = scrollGUIRect.height;
		}
		// Input-driven scrolling is applied to the stored offset using last frame's content
		// height.
		scrollbarPosition = PosGuiLayers.ScrollFromInput(scrollGUIRect, scrollbarPosition, dataPointsFullHeight);
		
		Vector2 modifier = 
				GUI.BeginScrollView(scrollGUIRect, scrollbarPosition, new Rect(0, 0, scrollGUIRect.width - barWidth * 2, dataPointsFullHeight));
		// A new offset reported by the scroll view is kept only during an unclaimed mouse event,
		// so the stored offset does not drift on repaint frames or while a subroutine runs.
		if (!scrollbarPosition.Equals(modifier) && !waitingOnSubroutine && !usedEvent)
		{
			if (isMouseUp || isMouseDown || isMouseHeldDown) {
				scrollbarPosition = modifier;
			}
		}
		// difference converts content coordinates to screen coordinates: adding it to a rect in
		// the view gives the rect's screen position, and subtracting it from mousePos gives the
		// mouse position in the content. E.g. a view at y 543 scrolled by 100 puts content y 200
		// at screen y 643.
		Vector2 difference = new Vector2(scrollGUIRect.x, scrollGUIRect.y) - scrollbarPosition;
		
		// The solved view replaces the data rows with the solved caption and the text block chosen
		// on success, both wrapped to the column width.
		if (isSolved)
		{
			float solvedPadding = 30 * scaleFactor;
			
			interfaceFont = wideMediumFont;
			Rect pContent = DisplayLabel(solvedPadding + 30 * scaleFactor, y + 30 * scaleFactor,
				"_Solved", cyanColor, 40, TextAnchor.UpperLeft, false, false, true, scrollGUIRect.width - barWidth * 4 - solvedPadding);
			interfaceFont = wideFont;
			Rect pContent2 = DisplayLabel(solvedPadding, pContent.yMax + 30 * scaleFactor,
				solutionTextBlock, cyanColor, 18, TextAnchor.UpperLeft, false, false, true, scrollGUIRect.width - barWidth * 4 - solvedPadding);
			interfaceFont = narrowFont;
			y = pContent2.yMax;
		}
		else if (showMatches)
		{
			// Draw the line at the top
			Rect pTop = new Rect(0, y, scrollGUIRect.width - barWidth * 2, snippetLineTexture.height * scaleFactor);
			GUI.DrawTexture(pTop, snippetLineTexture);
			y += pTop.height + candidatePaddingY;
			
			// Final screen
			foreach (AnalysisDataPoint datapoint in dataPoints)
			{
				// Each row shows the data point text in the first column, then for each candidate
				// in drawnIcons order its name_key caption or _NoDataFound; the row takes the
				// height of its tallest cell.
				xPos = candidatePadding / 2;
				float localY = y;
				List<AnalysisReference> references = analysisMap[datapoint.Key];
				
				// Draw the data point
				interfaceFont = wideMediumFont;
				Rect pData = DisplayLabel(xPos, y, datapoint.Content,
					cyanInfoContentColor, 20, TextAnchor.UpperLeft, false, false, true, itemWidth);
				interfaceFont = narrowFont;
				localY = Mathf.Max(localY, pData.yMax);
				xPos += itemWidth + candidatePadding;
				
				// Draw the corresponding references
				foreach (AnalysisReference refe in drawnIcons)
				{
					string caption = "_NoDataFound";
					if (references.Contains(refe))
					{
						// Draw input
						caption = refe.Name + "_" + datapoint.Key;
					}
					interfaceFont = wideMediumFont;
					pData = DisplayLabel(xPos, y, caption,
						cyanInfoContentColor, 20, TextAnchor.UpperLeft, false, false, true, itemWidth);
					interfaceFont = narrowFont;
					localY = Mathf.Max(localY, pData.yMax);
					xPos += itemWidth + candidatePadding;
				}
				
				y = localY + candidatePaddingY;
				
				// Draw the line at the bottom
				pTop.y = y;
				GUI.DrawTexture(pTop, snippetLineTexture);
				y += pTop.height + candidatePaddingY;
			}
		}
		else if (isSpecial)
		{
			// Draw the line at the top
			Rect pTop = new Rect(0, y, scrollGUIRect.width - barWidth * 2, snippetLineTexture.height * scaleFactor);
			GUI.DrawTexture(pTop, snippetLineTexture);
			y += pTop.height + candidatePaddingY;
			
			// Final screen
			foreach (AnalysisDataPoint datapoint in dataPoints)
			{
				xPos = candidatePadding / 2;
				float localY = y;
				
				// Draw the data point
				interfaceFont = wideMediumFont;
				Rect pData = DisplayLabel(xPos, y, datapoint.Content,
					cyanInfoContentColor, 20, TextAnchor.UpperLeft, false, false, true, itemWidth);
				interfaceFont = narrowFont;
				localY = Mathf.Max(localY, pData.yMax);
				xPos += itemWidth + candidatePadding;
				
				// Draw the corresponding references
				foreach (AnalysisReference refe in allRefs)
				{
					// Only the CorrectMatch reference gets a column here, and its image is kept as
					// solvedImage for the solved view.
					if (correctMatch != null && correctMatch.Equals(refe.Name))
					{
						solvedImage = refe.Image;
						
						string caption = correctMatch + "_" + datapoint.Key;
						interfaceFont = wideMediumFont;
						pData = DisplayLabel(xPos, y, caption,
							cyanInfoContentColor, 20, TextAnchor.UpperLeft, false, false, true, itemWidth);
						interfaceFont = narrowFont;
						localY = Mathf.Max(localY, pData.yMax);
						xPos += itemWidth + candidatePadding;
						
						// Radio buttons
						Texture2D texture;
						float radioWidth = radioOnTexture.width * scaleFactor;
						float radioHeight = radioOnTexture.height * scaleFactor;
						float yOffset = 7 * scaleFactor;
						Rect yesRect = new Rect(xPos, y, radioWidth, radioHeight);
						DisplayLabel(yesRect.xMax + candidatePadding, yesRect.y + yOffset, "_Match",
							cyanColor, 30, TextAnchor.UpperLeft, false, false);
						texture = radioOffTexture;
						// Radio states are read from currentChoices, so every data point key must
						// appear among the puzzle's Yes, No or Maybe entries, or the indexer
						// throws KeyNotFoundException.
						if (currentChoices[datapoint.Key] == 1)
						{
							texture = radioOnTexture;
						}
						GUI.DrawTexture(yesRect, texture);
						// Clicks are tested with the scroll offset added, because these rects are
						// in content coordinates.
						if (InterpretButton(yesRect, difference))
						{
							currentChoices[datapoint.Key] = 1;
						}
						
						Rect noRect = new Rect(xPos, yesRect.yMax + candidatePaddingY, radioWidth, radioHeight);
						DisplayLabel(noRect.xMax + candidatePadding, noRect.y + yOffset, "_NotMatch",
							cyanColor, 30, TextAnchor.UpperLeft, false, false);
						texture = radioOffTexture;
						if (currentChoices[datapoint.Key] == 0)
						{
							texture = radioOnTexture;
						}
						GUI.DrawTexture(noRect, texture);
						if (InterpretButton(noRect, difference))
						{
							currentChoices[datapoint.Key] = 0;
						}
						// The No button can reach lower than the caption text, so its bottom also
						// counts toward the row height.
						localY = Mathf.Max(localY, noRect.yMax);
						
						break;
					}
				}
				
				y = localY + candidatePaddingY;
				
				// Draw the line at the bottom
				pTop.y = y;
				GUI.DrawTexture(pTop, snippetLineTexture);
				y += pTop.height + candidatePaddingY;
			}
			
		}
		else
		{	
			// Elimination grid, used while the puzzle is neither solved, on the final screen nor
			// special.
			Texture2D texture;
			
			// Get the block texture
			texture = blockBGTexture;
			float blockWidth = texture.width * scaleFactor;
			float blockHeight = texture.height * scaleFactor;
			Rect blockRect = new Rect(0, 0, blockWidth, blockHeight);
			float hideWidth = iconHideOnTexture.width * scaleFactor;
			float hideHeight = iconHideOnTexture.height * scaleFactor;
			float infoWidth = iconInfoOnTexture.width * scaleFactor;
			float infoHeight = iconInfoOnTexture.height * scaleFactor;
			
			// Each data point gets one fixed-height block stacked down the content. The references
			// listing that data point sit in a row inside the block, each followed by padding.
			foreach (AnalysisDataPoint datapoint in dataPoints)
			{
				// Draw the data point block
				GUI.DrawTexture(blockRect, blockBGTexture);
				blockRect.y += blockHeight;
				xPos = padding;
				
				interfaceFont = wideMediumFont;
				DisplayLabel(xPos, y + yPos,
					datapoint.Content, dataPointColor, 20, TextAnchor.UpperLeft, false, false, true, blockWidth - 2 * padding);
				interfaceFont = narrowFont;
				List<AnalysisReference> references = analysisMap[datapoint.Key];
				// A data point that no reference lists shows a red _NoMatchesFound instead of
				// icons.
				if (references.Count == 0)
				{
					DisplayLabel(xPos, y + yInc, "_NoMatchesFound",
						Color.red, 28, TextAnchor.UpperLeft, false, false);
				}
				else
				{
					foreach (AnalysisReference refe in references)
					{
						// Draw the reference
						Rect refRect = new Rect(xPos, y + yInc, width, height);
						// Hidden references are dimmed and offer only a show icon; visible ones
						// get hide and info icons and can show the selection frame.
						if (hiddenRefs.Contains(refe.Name))
						{
							// A hidden reference
							SetGUIAlpha(0.2f);
							GUI.DrawTexture(refRect, refe.Image);
							RestoreGUIAlpha();
							GUI.DrawTexture(refRect, iconBorderInactiveTexture);
							xPos = refRect.xMax + padding;
							
							SetGUIAlpha(0.8f);
							
							Rect refShowRect = new Rect(refRect.x, refRect.y, hideWidth, hideHeight);
							// Hover is tested in content coordinates, and the click also requires
							// the mouse to be inside the viewport, so icons scrolled out of view
							// cannot be clicked.
							if (refShowRect.Contains(mousePos - difference))
							{
								GUI.DrawTexture(refShowRect, iconShowOnTexture);
								if (scrollGUIRect.Contains(mousePos) && InterpretButton(refShowRect, difference))
								{
									// Restoring removes the name from hiddenRefs and makes it a
									// candidate again without duplicating it; since both lists
									// hold names, the reference reappears under every data point
									// at once.
									hiddenRefs.Remove(refe.Name);
									if (!finalRefs.Contains(refe.Name))
									{
										finalRefs.Add(refe.Name);
									}
									miniOverlayText = "_Added";
									miniOverlayTime = 1;
									miniOverlayPosition = refRect.center;
									
									// Play the SFX
									PlayAudioClip(addCandidateSFX);
								}
							}
							else
							{
								GUI.DrawTexture(refShowRect, iconShowOffTexture);
							}
							
							RestoreGUIAlpha();
							
						}
						else
						{
							// A normal reference
							GUI.DrawTexture(refRect, refe.Image);
							GUI.DrawTexture(refRect, iconBorderActiveTexture);
							
							if (currentIcon != null && currentIcon.IconName == refe.Name && currentIcon.Key == datapoint.Key)
							{
								Texture2D selectedTexture = iconBorderSelectedTexture;
								float selectionWidth = selectedTexture.width * scaleFactor;
								float selectionHeight = selectedTexture.height * scaleFactor;
								Rect selectionRect = new Rect(
									refRect.center.x - selectionWidth / 2,
									refRect.center.y - selectionHeight / 2,
									selectionWidth,
									selectionHeight);
								GUI.DrawTexture(selectionRect, selectedTexture);
							}
							
							Rect refHideRect = new Rect(refRect.x, refRect.y, hideWidth, hideHeight);
							if (refHideRect.Contains(mousePos - difference))
							{
								GUI.DrawTexture(refHideRect, iconHideOnTexture);
								if (scrollGUIRect.Contains(mousePos) && InterpretButton(refHideRect, difference))
								{
									// The name is always marked hidden, but finalRefs loses it
									// only while more than three candidates remain, so the count
									// never falls below three. The removal that reaches exactly
									// three with full data also resets the scroll for the final
									// screen.
									hiddenRefs.Add(refe.Name);
									// Can't hide everyone
									if (finalRefs.Count > 3)
									{
										finalRefs.Remove(refe.Name);
										if (completionPercentage == 1 && finalRefs.Count == 3)
										{
											scrollbarPosition = Vector2.zero;
										}
									}
									miniOverlayText = "_Eliminated";
									miniOverlayTime = 1;
									miniOverlayPosition = refRect.center;
									
									// Play the SFX
									PlayAudioClip(removeCandidateSFX);
								}
							}
							else
							{
								GUI.DrawTexture(refHideRect, iconHideOffTexture);
							}
							
							Rect refInfoRect = new Rect(refRect.xMax - infoWidth, refRect.yMax - infoHeight, infoWidth, infoHeight);
							if (refInfoRect.Contains(mousePos - difference))
							{
								GUI.DrawTexture(refInfoRect, iconInfoOnTexture);
								if (scrollGUIRect.Contains(mousePos) && InterpretButton(refInfoRect, difference))
								{
									// Clicking the info icon for the snippet already shown closes
									// it; any other info icon opens a snippet of translation keys
									// for that reference and data point and restarts the fade.
									if (currentSnippet != null && currentSnippet.Header == refe.Name &&
										currentSnippet.Content == refe.Name + "_" + datapoint.Key)
									{
										currentSnippet = null;
									}
									else
									{
										currentSnippet = new InfoSnippet();
										currentSnippet.Header = refe.Name;
										currentSnippet.SubHeader = refe.Name + "_SubHeader";
										currentSnippet.Content = refe.Name + "_" + datapoint.Key;
										snippetFadeTime = 0.5f;
									}
								}
							}
							else
							{
								GUI.DrawTexture(refInfoRect, iconInfoOffTexture);
							}
							
							xPos = refRect.xMax + padding;
						}
					}
				}
				
				y += blockHeight;
			}
		}
		
		// The content height measured in this frame is used by next frame's scroll view.
		dataPointsFullHeight = y;
		
		// Draw the overlay text
		if (miniOverlayText != string.Empty)
		{
			// The Added or Eliminated overlay is drawn inside the scroll view because its position
			// is the clicked icon's center in content coordinates; its alpha is the overlay time
			// left.
			SetGUIAlpha(miniOverlayTime);
			DisplayLabel(miniOverlayPosition.x, miniOverlayPosition.y, miniOverlayText, cyanColor, 32, TextAnchor.MiddleCenter, true, true);
			RestoreGUIAlpha();
		}
		
		// Everything between BeginScrollView and here is clipped to the viewport and offset by the
		// scroll position.
		GUI.EndScrollView();
		
		// Puts back the skin styles copied by SetScrollbarStyle, now that the scroll view is
		// closed.
		UnsetScrollbarStyle();
		
		// Draw the dividing line
		if (showMatches || isSpecial)
		{
			// The divider sits after the first column, one padding plus one itemWidth from the
			// viewport's left edge.
			Rect lineRect = new Rect(scrollGUIRect.x + candidatePadding + itemWidth,
				guiRect.center.y + 3 * scaleFactor,
				verticalLineTexture.width * scaleFactor, 455 * scaleFactor);
			GUI.DrawTexture(lineRect, verticalLineTexture);
		}
		
		// Draw the snippet
		if (currentSnippet != null)
		{
			// Alpha follows snippetFadeTime, e.g. with 0.25 seconds left it is 1 - 0.5 = 0.5.
			SetGUIAlpha(1 - 2 * snippetFadeTime);
			float width2 = 500 * scaleFactor;
			Vector2 snippetPos = new Vector2(portraitBoxRect.xMax - 15 * scaleFactor, guiRect.center.y - 255 * scaleFactor);
			
			float lineWidth = snippetLineTexture.width * scaleFactor;
			float lineHeight = snippetLineTexture.height * scaleFactor;
			
			// The three labels are first drawn in Color.clear only to measure them. The background
			// can then be sized and drawn before the visible text goes on top at the same
			// positions.
			Rect dummyHeaderRect = DisplayLabel(snippetPos.x, snippetPos.y,
				currentSnippet.Header, Color.clear, 32, TextAnchor.UpperLeft, false, false, true, width2);
			interfaceFont = wideMediumFont;
			Rect dummySubHeaderRect = DisplayLabel(snippetPos.x, dummyHeaderRect.yMax - 10 * scaleFactor,
				currentSnippet.SubHeader, Color.clear, 18, TextAnchor.UpperLeft, false, false, true, width2);
			Rect dummyContentRect = DisplayLabel(snippetPos.x, dummySubHeaderRect.yMax + lineHeight * 2,
				currentSnippet.Content, Color.clear, 20, TextAnchor.UpperLeft, false, false, true, width2);
			interfaceFont = narrowFont;
			Rect realBackground = new Rect(
				dummyHeaderRect.x,
				dummyHeaderRect.y,
				dummyHeaderRect.width,
				dummyContentRect.yMax - dummyHeaderRect.y);
			PosUiHotspots.DrawHotspotBackground(realBackground, 0);
			
			Rect dummyLineRect = new Rect(snippetPos.x, dummySubHeaderRect.yMax, lineWidth, lineHeight);
			GUI.DrawTexture(dummyLineRect, snippetLineTexture);
			
			DisplayLabel(snippetPos.x, snippetPos.y,
				currentSnippet.Header, cyanColor, 32, TextAnchor.UpperLeft, false, false, true, width2);
			interfaceFont = wideMediumFont;
			DisplayLabel(snippetPos.x, dummyHeaderRect.yMax - 10 * scaleFactor,
				currentSnippet.SubHeader, cyanSubHeaderColor, 18, TextAnchor.UpperLeft, false, false, true, width2);
			DisplayLabel(snippetPos.x, dummySubHeaderRect.yMax + lineHeight * 2,
				currentSnippet.Content, cyanInfoContentColor, 20, TextAnchor.UpperLeft, false, false, true, width2);
			interfaceFont = narrowFont;
			
			width = closeOnTexture.width * scaleFactor;
			height = closeOnTexture.height * scaleFactor;
			// The close button is pinned to the top-right corner of the measured background.
			Rect closeRect = new Rect(realBackground.xMax - width, realBackground.y, width, height);
			if (closeRect.Contains(mousePos))
			{
				GUI.DrawTexture(closeRect, closeOnTexture);
				if (InterpretButton(closeRect))
				{
					currentSnippet = null;
				}
			}
			else
			{
				GUI.DrawTexture(closeRect, closeOffTexture);
			}
			
			RestoreGUIAlpha();
		}
		
		// Draw the match button
		width = matchOnTexture.width * scaleFactor;
		height = matchOnTexture.height * scaleFactor;
		// The match panel is placed vertically centered on the GUI rect, 30 scaled pixels above
		// center, and the exit button and solved image are positioned relative to it.
		Rect matchRect = new Rect(guiRect.x + 1340 * scaleFactor, guiRect.center.y - height / 2 - 30 * scaleFactor, width, height);
		
		if (isSolved)
		{
			float pImageWidth = 270 * scaleFactor;
			float pImageHeight = 360 * scaleFactor;
			Rect pImageRect = new Rect(matchRect.x + 142 * scaleFactor, matchRect.y + 30 * scaleFactor,
				pImageWidth, pImageHeight);
			// solvedImage is the chosen candidate's image, or in special mode the CorrectMatch
			// image recorded while drawing the rows.
			GUI.DrawTexture(pImageRect, solvedImage);
		}
		
		// With full data the panel is lit and shows a prompt: a red error while badMatchTime runs,
		// otherwise a yellow hint chosen by mode, with special taking priority over showMatches.
		if (completionPercentage == 1)
		{
			GUI.DrawTexture(matchRect, matchOnTexture);
			if (!isSolved)
			{
				if (badMatchTime > 0)
				{
					string captionKey = "_IncorrectMatch";
					if (isSpecial)
					{
						captionKey = "_BadChoices";
					}
					DisplayLabel(matchRect.x + 270 * scaleFactor, matchRect.center.y, captionKey,
						Color.red, 34, TextAnchor.MiddleCenter, true, true);
				}
				else
				{
					string captionKey = "_NarrowToThree";
					if (showMatches)
					{
						captionKey = "_ChooseMatch";
					}
					if (isSpecial)
					{
						captionKey = "_ChooseWhatMatches";
					}
					DisplayLabel(matchRect.x + 270 * scaleFactor, matchRect.center.y, captionKey,
						Color.yellow, 34, TextAnchor.MiddleCenter, true, true);
				}
			}
			if (showMatches)
			{
				interfaceFont = wideFont;
				DisplayLabel(matchRect.x + 270 * scaleFactor, matchRect.yMax - 35 * scaleFactor,
					SpaceLabel("_CandidateMatch"), cyanColor, 12, TextAnchor.MiddleCenter, true, true);
				interfaceFont = narrowFont;
			}
			// After a special solve, the caption tells whether the reference really matches, as
			// set by the puzzle's ActualMatch attribute.
			if (isSolved && isSpecial)
			{
				string captionKey = "_CandidateMatch";
				if (!isActualMatch)
				{
					captionKey = "_CandidateNotMatch";
				}
				interfaceFont = wideFont;
				DisplayLabel(matchRect.x + 270 * scaleFactor, matchRect.yMax - 35 * scaleFactor,
					SpaceLabel(captionKey), cyanColor, 12, TextAnchor.MiddleCenter, true, true);
				interfaceFont = narrowFont;
			}
		}
		else
		{
			GUI.DrawTexture(matchRect, matchOffTexture);
			DisplayLabel(matchRect.x + 270 * scaleFactor, matchRect.center.y, "_InsufficientData",
				Color.yellow, 34, TextAnchor.MiddleCenter, true, true);
		}
		
		// Draw the exit button
		width = exitOnTexture.width * scaleFactor;
		height = exitOnTexture.height * scaleFactor;
		// The exit button sits directly below the match panel.
		Rect exitRect = new Rect(matchRect.x + 142 * scaleFactor, matchRect.yMax, width, height);
		if (exitRect.Contains(mousePos))
		{
			GUI.DrawTexture(exitRect, exitOnTexture);
			// Exit closes the analysis and opens the cellphone dossier for the same puzzle name.
			if (InterpretButton(exitRect))
			{
				Dismiss();
				(LogicManager.InterfaceManager as InterfaceManager).Cellphone.ShowDossier(puzzleName);
			}
		}
		else
		{
			GUI.DrawTexture(exitRect, exitOffTexture);
		}
		DisplayLabel(exitRect.x + 68 * scaleFactor, exitRect.y + 56 * scaleFactor,
				"_Exit", cyanColor, 32, TextAnchor.UpperLeft, false, false);
				
		// Select, labelled Finish in special mode, is offered on the final screen or, for special
		// puzzles, once all data is in; clicking it sets shouldMatch.
		bool shouldMatch = false;
		// Match/Ok button
		if (showMatches || (isSpecial && completionPercentage == 1))
		{
			// Select Button
			if (!isSolved)
			{
				width = selectOnTexture.width * scaleFactor;
				height = selectOnTexture.height * scaleFactor;
				Rect selectRect = new Rect(guiRect.x + 1250 * scaleFactor, guiRect.center.y - height / 2 - 30 * scaleFactor, width, height);
				if (selectRect.Contains(mousePos))
				{
					GUI.DrawTexture(selectRect, selectOnTexture);
					shouldMatch = InterpretButton(selectRect);
				}
				else
				{
					GUI.DrawTexture(selectRect, selectOffTexture);
				}
				string captionKey = "_Select";
				if (isSpecial)
				{
					captionKey = "_Finish";
				}
				DisplayLabel(selectRect.center.x, selectRect.center.y + 5 * scaleFactor,
						captionKey, cyanColor, 32, TextAnchor.MiddleCenter, true, true);
			}
		}
		
		if (shouldMatch && !isSolved)
		{
			// Without a CorrectMatch the selection is not checked and isSolved stays false; the
			// solved subroutine runs and blocks input until it returns.
			if (correctMatch == null)
			{
				// Job well done!
				// Call subroutine
				CallSubroutine("Analysis_" + puzzleName + "_Solved");
			}
			else if (currentIcon != null && currentIcon.IconName.Equals(correctMatch))
			{
				// A correct pick marks the puzzle solved, closes any snippet, sets the persistent
				// global flag, plays the success sound and runs the solved subroutine.
				isSolved = true;
				solvedImage = currentIcon.IconImage;
				
				// Snippet machine breakdown
				currentSnippet = null;
				
				// Success!
				solutionTextBlock = puzzleName + "_ClosestMatch";
				
				// Perm flag
				PosScript.SetGlobalBool("Analysis_" + puzzleName + "_IsSolved", true);
				
				// Play SFX
				PlayAudioClip(completeSFX);
				
				// Call subroutine
				CallSubroutine("Analysis_" + puzzleName + "_Solved");
			}
			else if (isSpecial)
			{
				// A key expected as 1 or 0 needs that exact answer, while a Maybe key passes with
				// 1 or 0 but fails if left at 2. E.g. expected {A:1, B:2} with answers {A:1, B:0}
				// passes, but {A:1, B:2} fails.
				isSolved = true;
				foreach (string key in correctChoices.Keys)
				{
					if ((correctChoices[key] == 2 && currentChoices[key] == 2) ||
						(correctChoices[key] != 2 && currentChoices[key] != correctChoices[key]))
					{
						isSolved = false;
					}
				}
				if (isSolved)
				{	
					// Success!
					solutionTextBlock = puzzleName + "_ClosestMatch";
					
					// Perm flag
					PosScript.SetGlobalBool("Analysis_" + puzzleName + "_IsSolved", true);
					
					// Play SFX
					PlayAudioClip(completeSFX);
					
					// Call subroutine
					CallSubroutine("Analysis_" + puzzleName + "_Solved");
				}
				else
				{
					PlayAudioClip(failSFX);
					ShowTutorial("_PeopleTutorialError2");
					badMatchTime = 5;
				}
			}
			else
			{
				// Bad match... pass back
				PlayAudioClip(failSFX);
				
				ShowTutorial("_PeopleTutorialError2");
				// Any other Select fails, such as a wrong candidate or no candidate chosen on the
				// final screen.
				badMatchTime = 5;
			}
		}
		
		if (isMouseDown || isMouseUp)
		{
			// Consuming the mouse events stops them from also reaching GUI layers handled after
			// this one.
			eventData.Use();
		}
	}
	
	/// <summary>
	/// Translates the name and title-cases each space-separated word; pieces left empty by repeated
	/// spaces are skipped, e.g. "HELLO  WORLD" becomes "Hello World". If the translation is empty
	/// or only spaces, ret stays empty and the final Substring throws.
	/// </summary>
	private static string CamelCase(string name)
	{
		// Get translatoed name
		name = PosTranslator.GetValue(translatorPrefix + name);
		
		// Now camel case it
		string ret = string.Empty;
		string[] split = name.Split(' ');
		foreach (string piece in split)
		{
			if (piece == string.Empty)
			{
				continue;
			}
			string first = piece[0] + string.Empty;
			string other = piece.Substring(1);
			ret = ret + first.ToUpper() + other.ToLower() + " ";
		}
		
		// Get rid of last space
		return ret.Substring(0, ret.Length - 1);
	}
	
	/// <summary>
	/// Updates the gui object.
	/// </summary>
	public void Update()
	{
		// Timers tick here while OnGUI only reads them, and each stops at 0.
		if (badMatchTime > 0)
		{
			badMatchTime = Mathf.Max(badMatchTime - Time.deltaTime, 0);
		}
		if (miniOverlayTime > 0)
		{
			miniOverlayTime = Mathf.Max(miniOverlayTime - Time.deltaTime, 0);
		}
		else
		{
			// Clearing the overlay text once its time runs out stops OnGUI from drawing it.
			miniOverlayText = string.Empty;
		}
		if (snippetFadeTime > 0)
		{
			snippetFadeTime = Mathf.Max(snippetFadeTime - Time.deltaTime, 0);
		}
	}	
	
	/// <summary>
	/// Only one color is saved, so each SetGUIAlpha must be followed by RestoreGUIAlpha before the
	/// next one; the hidden-icon and snippet code pair them that way.
	/// </summary>
	private void SetGUIAlpha(float alpha)
	{
		guiColor = GUI.color;
		GUI.color = new Color(guiColor.r, guiColor.g, guiColor.b, alpha);
	}
	
	private void RestoreGUIAlpha()
	{
		GUI.color = guiColor;
	}
	
	/// <summary>
	/// Oscillates between 0 and 1 in real time, with a period of pi seconds.
	/// </summary>
	private float GetSinAlpha()
	{
		return Mathf.Clamp01(Mathf.Sin(Time.realtimeSinceStartup * 2) * 0.5f + 0.5f);
	}
	
	/// <summary>
	/// Displays a centered label of the given size and color, then returns the rect of the label.
	/// </summary>
	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
	}

	/// <summary>
	/// Displays a left-aligned label of the given size and color, then returns the rect of the label.
	/// </summary>
	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
	}
	
	/// <summary>
	/// Displays a label of the given size and color, then returns the rect of the label.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor,
		bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0, bool showBackground = false, bool isBold = false)
	{
		// All text goes through the translator with the prefix, with the raw text given as the
		// second argument, so callers pass either a key suffix or literal text such as counts.
		string finalText = PosTranslator.GetValue(translatorPrefix + text, text);
		
		// Create
		GUIContent content = new GUIContent(finalText);
		GUIStyle style = new GUIStyle();
		style.alignment = textAnchor;
		style.normal.textColor = color;
		// The font size is scaled and rounded up to whole points.
		interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize * scaleFactor));
		style.wordWrap = wordWrap;
		if (showBackground)
		{
			int o = Mathf.FloorToInt(5 * scaleFactor);
			style.padding = new RectOffset(o, o, o, o);
		}
		if (isBold)
		{
			style.fontStyle = FontStyle.Bold;
		}
		
		// Get the sizes
		float wordWidth = 0;
		float wordHeight = 0;
		if (wordWrap)
		{
			// When wrapping, the rect width is wordWrapWidth. Otherwise CalcMinMaxWidth writes the
			// unwrapped maximum width into wordHeight, which this method then uses as the width.
			wordHeight = wordWrapWidth;
		}
		else
		{
			style.CalcMinMaxWidth(content, out wordWidth, out wordHeight);
		}
		// Height is computed for that width, so wrapped text grows downward.
		float labelHeight = style.CalcHeight(content, wordHeight);
		
		// Centering flags shift the rect by half its width or height, making x and y its center.
		// UpperRight and the Lower anchors then shift it by the full width or height, independent
		// of the flags.
		if (xCentered)
		{
			x -= wordHeight / 2;
		}
		if (yCentered)
		{
			y -= labelHeight / 2;
		}
		
		if (textAnchor == TextAnchor.UpperRight)
		{
			x -= wordHeight;
		}
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter)
		{
			y -= labelHeight;
		}
		
		// Callers chain further layout from the returned rect, e.g. its xMax or yMax.
		Rect returnRect = new Rect(x, y, wordHeight, labelHeight);
		if (showBackground)
		{
			// The shared 1x1 background texture is recolored and uploaded on each call that asks
			// for a background.
			textBackgroundTexture.SetPixel(0, 0, backgroundColor);
			textBackgroundTexture.Apply();
			GUI.DrawTexture(returnRect, textBackgroundTexture);
		}
		GUI.Label(returnRect, content, style);
		
		return returnRect;
	}
	
	/// <summary>
	/// Draws the texture and then reports a click through InterpretButton; the overload below adds
	/// a scroll offset.
	/// </summary>
	private bool DisplayButton(Rect buttonRect, Texture2D button)
	{
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect);
	}
	
	private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
	{
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect, offset);
	}
	
	/// <summary>
	/// Returns true if the given rect equates to the mouse position with a click.
	/// </summary>
	private bool InterpretButton(Rect buttonRect)
	{
		// The shorter overloads pass a zero offset and false for isOverlay.
		return InterpretButton(buttonRect, false, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, bool isOverlay)
	{
		return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, Vector2 offset)
	{
		return InterpretButton(buttonRect, false, offset);
	}
	
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
	{
		bool retVal = false;
		// Reports a click only on mouse-up inside the offset rect, when no other control has
		// claimed this frame's click and no subroutine is running. Hovering alone only sets the
		// cursor's hover flag. A click plays the general click sound and sets usedEvent, so later
		// buttons in the frame ignore it.
		Rect offsetRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
		if (!waitingOnSubroutine && !usedEvent && offsetRect.Contains(mousePos))
		{
			cursorManager.EnableHoverGUIFlag(gameObject);
			if (isMouseUp)
			{
				// Play SFX
				PlayAudioClip(generalClickSFX);
				
				retVal = true;
				usedEvent = true;
			}
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Returns true if the given rect equates to the mouse position with a mouse press.
	/// </summary>
	private bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
	{
		// Same gating as InterpretButton, but it fires on the press instead of the release and
		// plays no sound.
		bool retVal = false;
		Rect offsetRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
		if (!waitingOnSubroutine && !usedEvent && offsetRect.Contains(mousePos))
		{
			cursorManager.EnableHoverGUIFlag(gameObject);
			if (isMouseDown)
			{
				retVal = true;
				usedEvent = true;
			}
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Draws the texture at its scaled size centered on x and y and returns the rect used.
	/// </summary>
	private Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
	{
		float iconWidth = texture.width * scaleFactor;
		float iconHeight = texture.height * scaleFactor;
		Rect iconRect = new Rect(x - iconWidth /2, y - iconHeight / 2, iconWidth, iconHeight);
		GUI.DrawTexture(iconRect, texture);
		return iconRect;
	}
	
	/// <summary>
	/// Centers horizontally on x; y is the top edge.
	/// </summary>
	private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float iconWidth = texture.width * scaleFactor;
		float iconHeight = texture.height * scaleFactor;
		Rect iconRect = new Rect(x - iconWidth /2, y, iconWidth, iconHeight);
		GUI.DrawTexture(iconRect, texture);
		return iconRect;
	}
	
	/// <summary>
	/// Centers vertically on y; x is the left edge.
	/// </summary>
	private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float iconWidth = texture.width * scaleFactor;
		float iconHeight = texture.height * scaleFactor;
		Rect iconRect = new Rect(x, y - iconHeight / 2, iconWidth, iconHeight);
		GUI.DrawTexture(iconRect, texture);
		return iconRect;
	}
	
	/// <summary>
	/// x and y are the top-left corner.
	/// </summary>
	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
	{
		float iconWidth = texture.width * scaleFactor;
		float iconHeight = texture.height * scaleFactor;
		Rect iconRect = new Rect(x, y, iconWidth, iconHeight);
		GUI.DrawTexture(iconRect, texture);
		return iconRect;
	}
	
	/// <summary>
	/// Calls the given subroutine
	/// </summary>
	private void CallSubroutine(string subroutineName)
	{
		// Input stays blocked from this call until the ReturnAction's Trigger clears
		// waitingOnSubroutine; a null manager or name makes the call do nothing.
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null && subroutineName != null)
		{
			waitingOnSubroutine = true;
			usedEvent = true;
			interfaceManager.CallSubroutine(subroutineName, new ReturnAction(this));
		}
	}
	
	/// <summary>
	/// Copies of the current skin styles are saved before the shared styles are edited in place.
	/// UnsetScrollbarStyle puts the copies back, so the two must be called as a pair within one
	/// OnGUI.
	/// </summary>
	private void SetScrollbarStyle()
	{
		// Init scrollbar graphics
		oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
		oldHorizontalScrollbarStyle = new GUIStyle(GUI.skin.horizontalScrollbar);
		oldHorizontalScrollbarThumbStyle = new GUIStyle(GUI.skin.horizontalScrollbarThumb);

		GUI.skin.verticalScrollbar.normal.background = scrollBarTexture;
		GUI.skin.verticalScrollbar.fixedWidth = scrollBarTexture.width * scaleFactor;
		GUI.skin.verticalScrollbarThumb.normal.background = scrollThumbTexture;
		GUI.skin.verticalScrollbarThumb.fixedWidth = scrollThumbTexture.width * scaleFactor;
		
		GUI.skin.horizontalScrollbar.normal.background = hScrollBarTexture;
		GUI.skin.horizontalScrollbar.fixedHeight = hScrollBarTexture.height * scaleFactor;
		GUI.skin.horizontalScrollbarThumb.normal.background = hScrollThumbTexture;
		GUI.skin.horizontalScrollbarThumb.fixedHeight = hScrollThumbTexture.height * scaleFactor;
	}
	
	private void UnsetScrollbarStyle()
	{
		GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
		GUI.skin.horizontalScrollbar = oldHorizontalScrollbarStyle;
		GUI.skin.horizontalScrollbarThumb = oldHorizontalScrollbarThumbStyle;
	}
	
	/// <summary>
	/// Shows the tutorial with the given line ID.
	/// </summary>
	public void ShowTutorial(string lineID)
	{
		// Check preferences
		lineID = translatorPrefix + lineID;
		// Each tutorial line shows at most once per save: with tutorials enabled it is recorded as
		// viewed before the key check, so a line with no translation also counts as viewed.
		PosMoeSaveElementsObject saveElementsObj = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		if (PosPrefsManager.GetGameplayTutorials() && !saveElementsObj.viewedTutorials.Contains(lineID))
		{
			saveElementsObj.viewedTutorials.Add(lineID);
		
			if (PosTranslator.HasKey(lineID))	
			{
				// Show the tutorial
				currentTutorialLineID = lineID;
				// The line ID is kept so that HideCurrentTutorial can remove this caption later.
				LogicManager.InterfaceManager.Caption.Display(currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(currentTutorialLineID), Color.yellow, false, 0f, true);
			}
		}
	}
	
	/// <summary>
	/// Hides the current tutorial.
	/// </summary>
	public void HideCurrentTutorial()
	{
		// Hiding happens only when a tutorial was actually shown, and clearing the ID makes
		// repeated calls do nothing.
		if (currentTutorialLineID != null)
		{
			LogicManager.InterfaceManager.Caption.Hide(currentTutorialLineID);
			currentTutorialLineID = null;
		}
	}
	
	/// <summary>
	/// A reference entry: its name keys translations and the saved lists, and its image is loaded
	/// by InitPuzzle and unloaded by Dismiss.
	/// </summary>
	private class AnalysisReference
	{
		public string Name;
		public Texture2D Image;
	}
	
	/// <summary>
	/// Translation keys for the info popup: the reference name, its _SubHeader key, and a
	/// name_dataKey content key.
	/// </summary>
	private class InfoSnippet
	{
		public string Header;
		public string SubHeader;
		public string Content;
	}
	
	/// <summary>
	/// Candidate picked on the final screen; Key is null there, while the grid's selection frame
	/// compares Key with the data point key.
	/// </summary>
	private class MovingIcon
	{
		public string Key;
		public Texture2D IconImage;
		public string IconName;
	}
	
	/// <summary>
	/// Passed to the interface manager with each subroutine call; Trigger clears the parent's wait
	/// flag so that input works again.
	/// </summary>
	private class ReturnAction : IAction
	{
		private PosMoePeopleAnalysis parent;

		public ReturnAction(PosMoePeopleAnalysis parent)
		{
			this.parent = parent;
		}
		
		/// <summary>
		/// Name and ScriptName are plain storage required by IAction; this class never reads them.
		/// </summary>
		public string Name { get; set; }
		public string ScriptName { get; set; }
		
		public void Trigger()
		{
			parent.waitingOnSubroutine = false;
		}
	}
}
