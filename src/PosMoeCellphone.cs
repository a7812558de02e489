/*
 * Runs an in-game phone overlay drawn with Unity's immediate-mode GUI, with a home screen and
 * screens for a keypad, contacts, message threads, dossiers, a topic browser, hints and music.
 * Start builds contacts, screen gates, dossier metadata, topics and songs from interface XML,
 * while screen textures load lazily in OnGUI and are released on low memory while closed. Each
 * OnGUI pass snapshots mouse state, draws the shared frame, the current screen and any warning
 * box, and lets at most one button take the mouse-up. Buttons start script subroutines and block
 * input until the ReturnAction fires. Alerts, viewed items and messages live in the save-elements
 * object.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Ui.Moe;
using Phoenix.Utilities;
using UnityEngine;

/// <summary>
/// The expected lifecycle is Create, then Unity's Start (which runs LoadResources), then OnGUI
/// frames that call LoadTextures on demand. Update and OnGUI both read browserTopics and
/// cellphoneContacts, so neither does anything useful until Start has run.
/// </summary>
public class PosMoeCellphone : MonoBehaviour, ICellphone {
	/// <summary>
	/// Single shared instance handed out by Create; every later Create call returns this same
	/// object instead of making a new GUI layer.
	/// </summary>
	private static PosMoeCellphone posMoeCellphone;
	
	// LAYOUT STUFF
	private CellphoneScreen currentScreen;
	/// <summary>
	/// Gates both drawing and the background alert scan: OnGUI draws only while true, and Update
	/// looks for new topics and contacts only while false.
	/// </summary>
	private bool isOpen;
	
	/// <summary>
	/// Mouse position and button states are captured once at the top of each OnGUI pass and read by
	/// every button test in that pass, so all controls see the same input.
	/// </summary>
	private Vector2 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	private bool isMouseHeldDown;
	/// <summary>
	/// Set once a control has claimed the current mouse event, or while a subroutine runs; every
	/// later InterpretButton call, scroll update and the click-outside dismiss check it, so the
	/// first control to match wins.
	/// </summary>
	private bool usedEvent;
	
	/// <summary>
	/// Horizontal UI scale read from PosUiFitter each frame; every layout offset and texture size
	/// in this class is written in reference pixels and multiplied by this value.
	/// </summary>
	private float scaleFactor;
	/// <summary>
	/// Center of the phone skin, with middleY moved below the top bar on every screen except MAIN;
	/// the warning boxes are centered on this point.
	/// </summary>
	private float middleX;
	private float middleY;
	
	private string externalUrl = "http://www.google.com/";
	/// <summary>
	/// True from CallSubroutine until ReturnAction.Trigger or Clear; while set, OnGUI marks the
	/// event as used so no button or scroll bar reacts.
	/// </summary>
	private bool waitingOnSubroutine;
	/// <summary>
	/// True while a modal warning box is up; InterpretButton then accepts only calls flagged as
	/// overlay buttons, and scroll bars ignore drags.
	/// </summary>
	private bool overlayVisible;
	private bool externalWarningVisible;
	private bool hintsWarningVisible;
	
	/// <summary>
	/// Fetched again at the start of each OnGUI pass; buttons and scroll views use it to flag that
	/// the pointer is over this GUI.
	/// </summary>
	private ICursorManager cursorManager;
	
	/// <summary>
	/// When true, Show blanks the culling masks of cameras tagged MainCamera and Dismiss restores
	/// them from disabledCameras.
	/// </summary>
	private bool isMobile;
	
	/// <summary>
	/// Screen rectangle of the phone skin, recomputed each frame; all screen layouts are positioned
	/// relative to it, and a mouse-up outside it closes the phone.
	/// </summary>
	private Rect backgroundRect;
	private Rect topBarRect;
	/// <summary>
	/// Font used by DisplayLabel; callers swap in another font before a label and set it back to
	/// oldFont afterwards, so a missing reset changes every label drawn later in the frame.
	/// </summary>
	private UniversalFont interfaceFont;
	private UniversalFont oldFont;
	private UniversalFont narrowFont;
	private UniversalFont wideFont;
	private UniversalFont wideMediumFont;
	private UniversalFont ledFont;
	private Color veryPaleBlueColor = new Color(0.77f, 0.93f, 0.95f, 1f);
	private Color headerColor = new Color(0.69f, 0.76f, 0.76f, 1f);
	private Color darkBlueColor = new Color(0.36f, 0.40f, 0.40f, 1f);
	private Color numberColor = new Color(0.79f, 0.91f, 0.92f, 0.25f);
	private Color greenColor = new Color(0.76f, 1f, 0.55f, 1f);
	private Color greyColor = new Color(0.58f, 0.62f, 0.62f, 1f);
	private Color lightColor = new Color(0.82f, 0.89f, 0.89f, 1f);
	
	// BASICS
	private Texture2D tint;
	private Texture2D skin;
	private Texture2D screenFX;
	private Texture2D topBar;
	private Texture2D topicSelect;
	private Texture2D exitOff;
	private Texture2D exitOn;
	private Texture2D homeBar;
	private Texture2D homeBar_HomeOn;
	private Texture2D homeBar_BackOn;
	private Texture2D alert;
	private Texture2D scrollDown;
	private Texture2D scrollUp;
	private Texture2D horizontalScrollbar;
	private Texture2D horizontalScrollbarThumb;
	private Texture2D verticalScrollbar;
	private Texture2D verticalScrollbarThumb;
	private Texture2D externalWarningBG;
	private Texture2D externalWarningButtonBG;
	private Texture2D blackUnderlineTexture;
	private Texture2D whiteUnderlineTexture;
	private Texture2D searchBar;
	private Texture2D searchIcon;
	
	// MAIN BUTTONS
	private Texture2D mainBG;
	private Texture2D mainControlBar;
	private Texture2D mainButtonGlow;
	private Texture2D mainX;
	
	// KEYPAD SCREEN
	private Texture2D keypadHeaderIcon;
	private Texture2D keypadButtons;
	private Texture2D keypadSmallOn;
	private Texture2D keypadBigOn;
	private Texture2D keypadDivider;
	/// <summary>
	/// Digits typed on the keypad, kept in step with dialingDigitString (one character per digit)
	/// and capped at 15 entries by AddDigit.
	/// </summary>
	private List<int> dialingDigits = new List<int>();
	private string dialingDigitString = string.Empty;
	
	// CONTACTS SCREEN
	private Texture2D contactsHeaderIcon;
	private Texture2D contactsBackground;
	private Texture2D contactsTextBox;
	private Texture2D contactsSelection;
	private Texture2D contactsIconPlaceholder;
	private Texture2D contactsDivider;
	private Texture2D contactsButtonsOff;
	private Texture2D contactsButtonsCall;
	private Texture2D contactsButtonsText;
	/// <summary>
	/// Scroll offset and measured content height for the contacts list; the height is written at
	/// the end of each draw and used as the scroll content size on the next frame.
	/// </summary>
	private Vector2 contactsScrollbarPosition;
	private float contactsFullHeight;
	
	// MESSAGES SCREEN
	private Texture2D messagesHeaderIcon;
	private Texture2D messagesBG;
	private Texture2D messagesDivider;
	private Texture2D messagesFrom;
	private Texture2D messagesTo;
	/// <summary>
	/// Name of the open message thread; the empty string means the thread list is shown instead.
	/// </summary>
	private string currentMessageContact = string.Empty;
	
	//BROWSER SCREEN
	private Texture2D browserHeaderIcon;
	private Texture2D browserBackground;
	/// <summary>
	/// Every SearchResult read from the browser XML, in document order; the browser screen filters
	/// them by availability at draw time.
	/// </summary>
	private List<SearchResult> browserTopics;
	private SearchResult currentBrowserTopic;
	
	//DOSSIER SCREEN
	private Texture2D dossierBG;
	private Texture2D dossierDetailBG;
	private Texture2D dossierAnalyzeComplete;
	private Texture2D dossierHeaderBar;
	private Texture2D dossierHorizontalDivider;
	private Texture2D dossierImageBorder;
	private Texture2D dossierVerticalDivider;
	private Texture2D dossierHeaderIcon;
	private Texture2D dossierFolder;
	private Texture2D dossierArrow;
	private Texture2D dossierAnalyzeOff;
	private Texture2D dossierAnalyzeOn;
	
	//HINTS SCREEN
	private Texture2D hintsHeaderIcon;
	private Texture2D hintsBackground;
	
	//MUSIC SCREEN
	private Texture2D musicHeaderIcon;
	private Texture2D musicBackground;
	private Texture2D musicPlayOn;
	private Texture2D musicPlayOff;
	private Texture2D musicPauseOn;
	private Texture2D musicPauseOff;
	/// <summary>
	/// All songs flattened across artists and albums in XML order; currentSong indexes into this
	/// list.
	/// </summary>
	private List<MusicSong> musicSongs;
	private int currentSong;
	private bool isPlaying;
	
	// SAVE ELEMENTS
	private PosMoeSaveElementsObject saveElements;
	/// <summary>
	/// Subroutine started once when the external-link warning is cancelled or clicked away, then
	/// cleared.
	/// </summary>
	private string externalWarningCancelSubroutine;
	
	// STORE SOME SPECIFIC INFORMATION
	private Dictionary<string, DossierMetadata> dossierMetadataDict;
	/// <summary>
	/// Rebuilt by InitHints whenever the hints screen is opened from the home screen.
	/// </summary>
	private List<HintCategory> hintCategories = new List<HintCategory>();
	/// <summary>
	/// Rebuilt by SetupDossier from hint book 9; one entry per distinct hint category title.
	/// </summary>
	private List<DossierPage> dossierPages = new List<DossierPage>();
	/// <summary>
	/// Seconds left for the analyze button to pulse; CheckDossier sets it to 9 and Update counts it
	/// down only while the phone is open.
	/// </summary>
	private float blinkDossierTime;
	/// <summary>
	/// Null shows the folder grid; non-null shows the detail page for that dossier.
	/// </summary>
	private DossierPage currentDossierPage;
	
	// CONFIGURED FROM INTERFACE XML
	private Dictionary<CellphoneScreen, ScreenStatus> screenStatusMap;
	/// <summary>
	/// Contact whose digits exactly match what has been typed, or null; UpdateContact recomputes it
	/// after each change.
	/// </summary>
	private CellphoneContact currentContact;
	private List<CellphoneContact> cellphoneContacts;
	
	// SCROLLBARS (USED BY DOSSIERS AND MESSAGES)
	private float leftFullHeight;
	private float rightFullHeight;
	private Vector2 leftScrollPosition = new Vector2(0f, 0f);
	private Vector2 rightScrollPosition = new Vector2(0f, 0f);
	/// <summary>
	/// Copies of the skin's scrollbar styles taken by SetScrollbarStyle and put back by
	/// UnsetScrollbarStyle.
	/// </summary>
	private GUIStyle oldHorizontalScrollbarStyle;
	private GUIStyle oldHorizontalScrollbarThumbStyle;
	private GUIStyle oldVerticalScrollbarStyle;
	private GUIStyle oldVerticalScrollbarThumbStyle;
	
	// SOUND
	private AudioSource sfxAudioSource;
	private AudioClip cellphoneOpenSFX;
	private AudioClip cellphoneCloseSFX;
	private AudioClip cellphoneWarningSFX;
	private AudioClip cellphoneTextAlertSFX;
	private AudioClip cellphoneSearchAlertSFX;
	private AudioClip dataPointSFX;
	private AudioClip scoreSFX;
	/// <summary>
	/// Ten clips indexed by the digit they belong to, so AddDigit can play dialTones[digit]
	/// directly.
	/// </summary>
	private AudioClip[] dialTones;
	
	/// <summary>
	/// Remembers a camera and its culling mask before Show set the mask to zero, so Dismiss can put
	/// it back.
	/// </summary>
	public struct DisabledCamera {
		public Camera camera;
		public int originalMask;
	}
	protected IList<DisabledCamera> disabledCameras;
	
	// TUTORIALS
	private string currentTutorialLineID;
	
	/// <summary>
	/// Element names in the main-screen XML are parsed into this enum with Enum.Parse, so they must
	/// match these member names exactly.
	/// </summary>
	private enum CellphoneScreen {
		MAIN,
		KEYPAD,
		CONTACTS,
		MESSAGES,
		DOSSIER,
		BROWSER,
		HINTS,
		MUSIC,
	}
	
	/// <summary>
	/// Filled from the dossier XML Type attribute, with Generic when absent; Person and Item unlock
	/// the analyze button, and Person also lists data points.
	/// </summary>
	private enum DossierType {
		Generic,
		Person,
		Item,
	}
	
	/// <summary>
	/// Availability rule for one home-screen app, read from the IsVisible, True and False
	/// attributes of its XML element.
	/// </summary>
	private class ScreenStatus {
		public string variableName;
		public string availableSubroutine;
		public string unavailableSubroutine;
		private PosMoeCellphone parent;
		
		public ScreenStatus(PosMoeCellphone parent) {
			this.parent = parent;
		}
		
		/// <summary>
		/// With no variable the screen is simply available and no script runs. Otherwise the global
		/// bool decides, and the matching subroutine is started, so each check also blocks input
		/// until that script returns; a null subroutine name is ignored by CallSubroutine.
		/// </summary>
		public bool IsAvailable() {
			if(variableName == null) {
				return true;
			}
			
			bool isAvailable = PosScript.GetGlobalBool(variableName);
			if(isAvailable) {
				parent.CallSubroutine(availableSubroutine);
			} else {
				parent.CallSubroutine(unavailableSubroutine);
			}
			return isAvailable;
		}
	}
	
	/// <summary>
	/// A dialable contact from the contacts XML; digits holds only the numeric characters of number
	/// for matching against keypad input.
	/// </summary>
	private class CellphoneContact {
		public string name;
		public string number;
		public List<int> digits;
		public string variableName;
		public string callSubroutineName;
		public string lookSubroutineName;
		public string textSubroutineName;
		public Texture2D icon;
		
		public CellphoneContact() {
		}
		
		/// <summary>
		/// A contact with no variable is always listed; otherwise it appears only while the named
		/// global bool is true.
		/// </summary>
		public bool IsAvailable() {
			return (variableName == null || PosScript.GetGlobalBool(variableName));
		}
	}
	
	/// <summary>
	/// A browser topic; isDummy topics show a fixed too-many-results message instead of an image
	/// and caption.
	/// </summary>
	private class SearchResult {
		public string name;
		public string variableName;
		public string subroutineName;
		public Texture2D image;
		public string caption;
		public bool isDummy;
		public string alternateVariableName;
		public string alternateCaption;
	
		public SearchResult() {
		}
		
		public bool IsAvailable() {
			return (variableName == null || PosScript.GetGlobalBool(variableName));
		}
		
		/// <summary>
		/// Returns alternateCaption while the alternate variable is set and true, otherwise the
		/// normal caption, which the XML loader defaults to the empty string.
		/// </summary>
		public string GetCaption() {
			if(alternateVariableName != null && PosScript.GetGlobalBool(alternateVariableName)) {
				return alternateCaption;
			}
			return caption;
		}
	}
	
	private class MusicArtist {
		public string name;
		public MusicArtist() {
		}
	}

	private class MusicAlbum {
		public string name;
		public Texture2D image;
		public MusicAlbum() {
		}
	}

	/// <summary>
	/// Holds references to its artist and album objects, which are shared by every song read from
	/// the same XML element.
	/// </summary>
	private class MusicSong {
		public MusicArtist artist;
		public MusicAlbum album;
		public string name;
		public string description;
		public MusicSong() {
		}
	}

	/// <summary>
	/// Per-dossier settings copied into each DossierPage that SetupDossier builds for that key.
	/// </summary>
	private class DossierMetadata {
		public string subroutineName;
		public Texture2D image;
		public Texture2D folderOn;
		public Texture2D folderOff;
		public int maxDataPoints;
		public DossierType dossierType;
		public List<string> unlockVariables = new List<string>();
		public DossierMetadata() {
		}
	}

	/// <summary>
	/// One hints-screen topic: titles keeps first-seen order and answerMap maps each title to its
	/// lines, which InitHints fills with each page's question text.
	/// </summary>
	private class HintCategory {
		public string category;
		public List<string> titles = new List<string>();
		public Dictionary<string, List<string>> answerMap = new Dictionary<string, List<string>>();
		public HintCategory() {
		}
	}

	/// <summary>
	/// A dossier assembled from several hint pages: Abstract pages set UnderTitle, Section pages
	/// add title/summary pairs, and DataPoint pages add data points.
	/// </summary>
	private class DossierPage {
		public string Title;
		public string UnderTitle;
		public Texture2D Image;
		public Texture2D FolderOn;
		public Texture2D FolderOff;
		public int MaxDataPoints;
		public string PuzzleName;
		public DossierType dossierType;
		public List<string> SectionTitles = new List<string>();
		public List<string> SectionSummaries = new List<string>();
		public List<AnalysisDataPoint> DataPoints = new List<AnalysisDataPoint>();
		public List<string> UnlockVariables = new List<string>();
		public string SubroutineName;
		public DossierPage() {
		}
	}
	
	/// <summary>
	/// Creates the GUI layer and its audio source on first call and reuses it afterwards. The
	/// panLevel of 0 keeps interface sounds unpositioned, so they play at the same level regardless
	/// of where the listener is.
	/// </summary>
	public static PosMoeCellphone Create() {
		if(posMoeCellphone == null) {
			posMoeCellphone = PosGuiLayers.CreateGUILayer<PosMoeCellphone>("Moe Cellphone");
			posMoeCellphone.sfxAudioSource = posMoeCellphone.gameObject.AddComponent<AudioSource>();
			posMoeCellphone.sfxAudioSource.minDistance = 400f;
			posMoeCellphone.sfxAudioSource.panLevel = 0f;
		}
		return posMoeCellphone;
	}
	
	/// <summary>
	/// Key prefix for translator lookups made directly in this class; DisplayLabel builds the same
	/// prefix from a literal.
	/// </summary>
	private static string cellphoneTranslatorPrefix = "GUI_Cellphone_";
	
	/// <summary>
	/// Reads the five interface XML files and the audio clips. Each XML file is optional: a null
	/// document leaves its collection empty rather than failing.
	/// </summary>
	protected void LoadResources() {
		oldFont = new UniversalFont("Fonts/Nunito-Regular");
		narrowFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
		wideFont = new UniversalFont("Fonts/MavenPro-Regular");
		wideMediumFont = new UniversalFont("Fonts/MavenPro-Medium");
		ledFont = new UniversalFont("Fonts/LEDFont");
		interfaceFont = oldFont;
		
		screenStatusMap = new Dictionary<CellphoneScreen, ScreenStatus>();
		XmlDocument xmlDocument = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-MainScreen");
		if(xmlDocument != null) {
			// Non-element children such as comments are skipped; each element becomes one
			// ScreenStatus.
			foreach(XmlNode childNode in xmlDocument.DocumentElement) {
				if(childNode is XmlElement) {
					XmlElement childElement = (childNode as XmlElement);
					
					// An element name that is not a CellphoneScreen member makes Enum.Parse throw
					// ArgumentException, and a repeated name makes Dictionary.Add throw.
					CellphoneScreen screenKey = (CellphoneScreen)Enum.Parse(typeof(CellphoneScreen), childElement.Name);
					ScreenStatus screenStatus = new ScreenStatus(this);
					screenStatus.variableName = PosXml.ReadParameter(childElement, "IsVisible", null);
					screenStatus.availableSubroutine = PosXml.ReadParameter(childElement, "True", null);
					screenStatus.unavailableSubroutine = PosXml.ReadParameter(childElement, "False", null);
					screenStatusMap.Add(screenKey, screenStatus);
				}
			}
		}
		
		cellphoneContacts = new List<CellphoneContact>();
		xmlDocument = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Contacts");
		if(xmlDocument != null) {
			foreach(XmlNode childNode in xmlDocument.DocumentElement) {
				if(childNode is XmlElement) {
					XmlElement childElement = (childNode as XmlElement);
					
					CellphoneContact cellphoneContact = new CellphoneContact();
					cellphoneContact.name = PosXml.ReadParameter(childElement, "Name");
					cellphoneContact.number = PosXml.ReadParameter(childElement, "Number");
					cellphoneContact.digits = new List<int>();
					// Keeps only the characters 0 to 9, so a number written as 12-34 becomes the
					// digit list 1, 2, 3, 4 that UpdateContact compares against.
					foreach(char c in cellphoneContact.number) {
						if(c >= '0' && c <= '9') {
							cellphoneContact.digits.Add(c - '0');
						}
					}
					cellphoneContact.variableName = PosXml.ReadParameter(childElement, "VariableName");
					cellphoneContact.callSubroutineName = PosXml.ReadParameter(childElement, "CallSubroutineName");
					cellphoneContact.lookSubroutineName = PosXml.ReadParameter(childElement, "LookSubroutineName");
					cellphoneContact.textSubroutineName = PosXml.ReadParameter(childElement, "TextSubroutineName");
					// Contacts without an Icon attribute get the placeholder icon; otherwise the
					// texture name is built from the attribute.
					string iconName = PosXml.ReadParameter(childElement, "Icon");
					if(iconName == null) {
						cellphoneContact.icon = LoadTexture("Contacts_ContactIcon_Placeholder");
					} else {
						cellphoneContact.icon = LoadTexture("Contacts_ContactIcon_" + iconName);
					}
					cellphoneContacts.Add(cellphoneContact);
				}
			}
		}
		
		dossierMetadataDict = new Dictionary<string, DossierMetadata>();
		xmlDocument = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Dossier");
		if(xmlDocument != null) {
			foreach(XmlNode childNode in xmlDocument.DocumentElement) {
				if(childNode is XmlElement) {
					XmlElement childElement = (childNode as XmlElement);
					
					DossierMetadata dossierMetadata = new DossierMetadata();
					string dossierKey = PosXml.ReadParameter(childElement, "Name");
					// An empty Image leaves image and both folder textures null; the draw code
					// checks these for null before drawing them.
					string image = PosXml.ReadParameter(childElement, "Image", string.Empty);
					if(image != string.Empty) {
						dossierMetadata.image = LoadTexture("Dossier_" + image);
						dossierMetadata.folderOn = LoadTexture("Dossier_" + image + "_FolderOn");
						dossierMetadata.folderOff = LoadTexture("Dossier_" + image + "_FolderOff");
					}
					dossierMetadata.maxDataPoints = PosXml.ReadInt(childElement, "MaxDataPoints", 0);
					// Type defaults to Generic; any other value must be a DossierType name or
					// Enum.Parse throws.
					dossierMetadata.dossierType = (DossierType)Enum.Parse(typeof(DossierType), PosXml.ReadParameter(childElement, "Type", "Generic"));
					dossierMetadata.subroutineName = PosXml.ReadParameter(childElement, "SubroutineName");
					// Every child element named Unlock contributes its text as a global variable
					// that is set to true when the folder is opened.
					foreach(XmlNode childChildNode in childElement.ChildNodes) {
						XmlElement childChildElement = (childChildNode as XmlElement);
						if(childChildElement != null && childChildElement.Name == "Unlock") {
							dossierMetadata.unlockVariables.Add(childChildElement.InnerText);
						}
					}
					// Dictionary.Add throws if two dossier elements share the same Name.
					dossierMetadataDict.Add(dossierKey, dossierMetadata);
				}
			}
		}
		
		browserTopics = new List<SearchResult>();
		xmlDocument = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Browser");
		if(xmlDocument != null) {
			foreach(XmlNode childNode in xmlDocument.DocumentElement) {
				if(childNode is XmlElement) {
					XmlElement childElement = (childNode as XmlElement);
					// Only elements named SearchResult become topics; other element names in this
					// file are ignored.
					if(childElement.Name == "SearchResult") {
						SearchResult searchResult = new SearchResult();
						searchResult.name = PosXml.ReadParameter(childElement, "Name");
						searchResult.subroutineName = PosXml.ReadParameter(childElement, "SubroutineName");
						searchResult.variableName = PosXml.ReadParameter(childElement, "VariableName");
						string iconName = PosXml.ReadParameter(childElement, "Image");
						if(iconName != null) {
							// Unlike the other images, this name is passed to LoadTexture as
							// written, with no screen-specific prefix added.
							searchResult.image = LoadTexture(iconName);
						}
						searchResult.caption = PosXml.ReadParameter(childElement, "Caption", string.Empty);
						searchResult.isDummy = PosXml.ReadBool(childElement, "Dummy", false);
						searchResult.alternateVariableName = PosXml.ReadParameter(childElement, "AlternateVariableName");
						searchResult.alternateCaption = PosXml.ReadParameter(childElement, "AlternateCaption");
						browserTopics.Add(searchResult);
					}
				}
			}
		}
		
		musicSongs = new List<MusicSong>();
		xmlDocument = PosXml.LoadXmlDocument("Interfaces/Cellphone/Phone_Interface-Music");
		if(xmlDocument != null) {
			// Expected layout is artist elements containing Album elements containing Song
			// elements; names and descriptions are stored as MusicScreen_ translator keys.
			foreach(XmlNode childNode in xmlDocument.DocumentElement) {
				
				XmlElement artistElement = (childNode as XmlElement);
				if(artistElement != null) {
					MusicArtist musicArtist = new MusicArtist();
					musicArtist.name = "MusicScreen_" + PosXml.ReadParameter(artistElement, "Name");
					
					// GetElementsByTagName searches all descendants, not only direct children, so
					// Album elements nested deeper are also found.
					foreach(XmlNode albumNode in artistElement.GetElementsByTagName("Album")) {
						XmlElement albumElement = (albumNode as XmlElement);
						if(albumElement != null) {
							MusicAlbum musicAlbum = new MusicAlbum();
							musicAlbum.name = "MusicScreen_" + PosXml.ReadParameter(albumElement, "Name");
							string image = PosXml.ReadParameter(albumElement, "Image");
							if(image != null) {
								musicAlbum.image = LoadTexture("Music_" + image);
							}
							
							foreach(XmlNode songNode in albumElement.GetElementsByTagName("Song")) {
								XmlElement songElement = (songNode as XmlElement);
								if(songElement != null) {
									MusicSong musicSong = new MusicSong();
									musicSong.artist = musicArtist;
									musicSong.album = musicAlbum;
									musicSong.name = "MusicScreen_" + PosXml.ReadParameter(songElement, "Name");
									musicSong.description = "MusicScreen_" + PosXml.ReadParameter(songElement, "Description");
									musicSongs.Add(musicSong);
								}
							}
						}
					}
				}
			}
		}
		
		cellphoneOpenSFX = Resources.Load("Audio/SFX/Common/cellphoneinterfaceopen") as AudioClip;
		cellphoneCloseSFX = Resources.Load("Audio/SFX/Common/cellphoneinterfaceclose") as AudioClip;
		cellphoneWarningSFX = Resources.Load("Audio/SFX/Common/cellphoneinterfacewarning") as AudioClip;
		cellphoneTextAlertSFX = Resources.Load("Audio/SFX/Common/phone-textalert") as AudioClip;
		cellphoneSearchAlertSFX = Resources.Load("Audio/SFX/UI/ui-newsearch") as AudioClip;
		dataPointSFX = Resources.Load("Audio/SFX/UI/ui-datapointadded") as AudioClip;
		scoreSFX = Resources.Load("Audio/SFX/UI/ui-scorepoints") as AudioClip;
		
		// One clip per digit 0 to 9, loaded by a name ending in that digit.
		dialTones = new AudioClip[10];
		for(int i=0; i<10; i++) {
			dialTones[i] = Resources.Load("Audio/SFX/Common/dial" + i) as AudioClip;
		}
	}
	
	/// <summary>
	/// Loads every screen texture; OnGUI calls this whenever skin is null, so it runs on first open
	/// and again after UnloadTextures.
	/// </summary>
	private void LoadTextures() {
		// A 1x1 black pixel at alpha 201/255 (about 79 percent); repeat wrapping lets it be
		// stretched over the whole GUI rect as a dimming layer.
		tint = new Texture2D(1, 1);
		tint.wrapMode = TextureWrapMode.Repeat;
		tint.SetPixel(0, 0, new Color(0f, 0f, 0f, 201f/255f));
		tint.Apply();
		
		skin = LoadTexture("Skin");
		screenFX = LoadTexture("All_ScreenFX");
		exitOff = LoadTexture("All_ExitOff");
		exitOn = LoadTexture("All_ExitOn");
		topBar = LoadTexture("All_TopBar");
		topicSelect = LoadTexture("All_TopicSelect");
		homeBar = LoadTexture("All_HomeBar");
		homeBar_HomeOn = LoadTexture("All_HomeBar_HomeOn");
		homeBar_BackOn = LoadTexture("All_HomeBar_BackOn");
		alert = LoadTexture("All_CellphoneAlert");
		scrollDown = LoadTexture("All_ScrollDown");
		scrollUp = LoadTexture("All_ScrollUp");
		horizontalScrollbar = LoadTexture("All_HorizontalScrollbar");
		horizontalScrollbarThumb = LoadTexture("All_HorizontalScrollbarThumb");
		verticalScrollbar = LoadTexture("All_VerticalScrollbar");
		verticalScrollbarThumb = LoadTexture("All_VerticalScrollbarThumb");
		externalWarningBG = LoadTexture("All_ExternalWarningBG");
		externalWarningButtonBG = LoadTexture("All_ExternalWarningButtonBG");
		
		// Underlines are built in code as 1x2 solid textures, which is why the unload path
		// destroys them instead of unloading them as assets.
		blackUnderlineTexture = new Texture2D(1, 2);
		blackUnderlineTexture.wrapMode = TextureWrapMode.Repeat;
		blackUnderlineTexture.SetPixel(0, 0, Color.black);
		blackUnderlineTexture.SetPixel(0, 1, Color.black);
		blackUnderlineTexture.Apply();
		
		whiteUnderlineTexture = new Texture2D(1, 2);
		whiteUnderlineTexture.wrapMode = TextureWrapMode.Repeat;
		whiteUnderlineTexture.SetPixel(0, 0, Color.white);
		whiteUnderlineTexture.SetPixel(0, 1, Color.white);
		whiteUnderlineTexture.Apply();
		
		searchBar = LoadTexture("All_SearchBar");
		searchIcon = LoadTexture("All_SearchIcon");
		
		mainBG = LoadTexture("Main_BG");
		mainControlBar = LoadTexture("Main_ControlBar");
		mainButtonGlow = LoadTexture("Main_ButtonGlow");
		mainX = LoadTexture("Main_X");
		
		keypadHeaderIcon = LoadTexture("Keypad_HeaderIcon");
		keypadButtons = LoadTexture("Keypad_Buttons");
		keypadSmallOn = LoadTexture("Keypad_SmallOn");
		keypadBigOn = LoadTexture("Keypad_BigOn");
		keypadDivider = LoadTexture("Keypad_Divider");
		
		contactsHeaderIcon = LoadTexture("Contacts_HeaderIcon");
		contactsBackground = LoadTexture("Contacts_BG");
		contactsTextBox = LoadTexture("Contacts_TextBox");
		contactsSelection = LoadTexture("Contacts_Selection");
		contactsIconPlaceholder = LoadTexture("Contacts_ContactIcon_Placeholder");
		contactsDivider = LoadTexture("Contacts_Divider");
		contactsButtonsOff = LoadTexture("Contacts_ButtonsOff");
		contactsButtonsCall = LoadTexture("Contacts_ButtonsCall");
		contactsButtonsText = LoadTexture("Contacts_ButtonsText");
		
		messagesHeaderIcon = LoadTexture("Messages_HeaderIcon");
		messagesBG = LoadTexture("Messages_BG");
		messagesDivider = LoadTexture("Messages_Divider");
		messagesFrom = LoadTexture("Messages_From");
		messagesTo = LoadTexture("Messages_To");
		
		dossierBG = LoadTexture("Dossier_BG");
		dossierDetailBG = LoadTexture("DossierDetail_BG");
		dossierHeaderIcon = LoadTexture("Dossier_HeaderIcon");
		dossierFolder = LoadTexture("Dossier_Folder");
		dossierArrow = LoadTexture("Dossier_Arrow");
		dossierAnalyzeOff = LoadTexture("Dossier_AnalyzeOff");
		dossierAnalyzeOn = LoadTexture("Dossier_AnalyzeOn");
		dossierAnalyzeComplete = LoadTexture("Dossier_AnalyzeComplete");
		dossierHeaderBar = LoadTexture("Dossier_HeaderBar");
		dossierHorizontalDivider = LoadTexture("Dossier_HorizontalDivider");
		dossierImageBorder = LoadTexture("Dossier_ImageBorder");
		dossierVerticalDivider = LoadTexture("Dossier_VerticalDivider");
		
		browserHeaderIcon = LoadTexture("Browser_HeaderIcon");
		browserBackground = LoadTexture("Browser_BG");
		
		hintsHeaderIcon = LoadTexture("Hints_HeaderIcon");
		hintsBackground = LoadTexture("Hints_BG");
		
		musicHeaderIcon = LoadTexture("Music_HeaderIcon");
		musicBackground = LoadTexture("Music_BG");
		musicPlayOn = LoadTexture("Music_PlayOn");
		musicPlayOff = LoadTexture("Music_PlayOff");
		musicPauseOn = LoadTexture("Music_PauseOn");
		musicPauseOff = LoadTexture("Music_PauseOff");
	}
	
	/// <summary>
	/// Releases what LoadTextures loaded, then nulls the fields so the next OnGUI reloads them. It
	/// does nothing if already unloaded (skin is null) or if the phone is open and the textures are
	/// still being drawn.
	/// </summary>
	private void UnloadTextures() {
		if(skin == null) {
			return;
		}
		
		if(isOpen) {
			return;
		}
		
		// tint and the two underlines were created at runtime rather than loaded from Resources,
		// so they are destroyed instead of unloaded.
		Destroy(tint);
		
		Resources.UnloadAsset(skin);
		Resources.UnloadAsset(screenFX);
		Resources.UnloadAsset(topBar);
		Resources.UnloadAsset(topicSelect);
		Resources.UnloadAsset(exitOff);
		Resources.UnloadAsset(exitOn);
		Resources.UnloadAsset(homeBar);
		Resources.UnloadAsset(homeBar_HomeOn);
		Resources.UnloadAsset(homeBar_BackOn);
		Resources.UnloadAsset(alert);
		Resources.UnloadAsset(scrollDown);
		Resources.UnloadAsset(scrollUp);
		Resources.UnloadAsset(horizontalScrollbar);
		Resources.UnloadAsset(horizontalScrollbarThumb);
		Resources.UnloadAsset(verticalScrollbar);
		Resources.UnloadAsset(verticalScrollbarThumb);
		Resources.UnloadAsset(externalWarningBG);
		Resources.UnloadAsset(externalWarningButtonBG);
		Destroy(blackUnderlineTexture);
		Destroy(whiteUnderlineTexture);
		Resources.UnloadAsset(searchBar);
		Resources.UnloadAsset(searchIcon);
		
		Resources.UnloadAsset(mainBG);
		Resources.UnloadAsset(mainControlBar);
		Resources.UnloadAsset(mainButtonGlow);
		Resources.UnloadAsset(mainX);
		
		Resources.UnloadAsset(keypadHeaderIcon);
		Resources.UnloadAsset(keypadButtons);
		Resources.UnloadAsset(keypadSmallOn);
		Resources.UnloadAsset(keypadBigOn);
		Resources.UnloadAsset(keypadDivider);
		
		Resources.UnloadAsset(contactsHeaderIcon);
		Resources.UnloadAsset(contactsBackground);
		Resources.UnloadAsset(contactsTextBox);
		Resources.UnloadAsset(contactsSelection);
		Resources.UnloadAsset(contactsIconPlaceholder);
		Resources.UnloadAsset(contactsDivider);
		Resources.UnloadAsset(contactsButtonsOff);
		Resources.UnloadAsset(contactsButtonsCall);
		Resources.UnloadAsset(contactsButtonsText);
		
		Resources.UnloadAsset(messagesHeaderIcon);
		Resources.UnloadAsset(messagesBG);
		Resources.UnloadAsset(messagesDivider);
		Resources.UnloadAsset(messagesFrom);
		Resources.UnloadAsset(messagesTo);
		
		Resources.UnloadAsset(dossierBG);
		Resources.UnloadAsset(dossierDetailBG);
		Resources.UnloadAsset(dossierAnalyzeComplete);
		Resources.UnloadAsset(dossierHeaderBar);
		Resources.UnloadAsset(dossierHorizontalDivider);
		Resources.UnloadAsset(dossierImageBorder);
		Resources.UnloadAsset(dossierVerticalDivider);
		Resources.UnloadAsset(dossierHeaderIcon);
		Resources.UnloadAsset(dossierFolder);
		Resources.UnloadAsset(dossierArrow);
		Resources.UnloadAsset(dossierAnalyzeOff);
		Resources.UnloadAsset(dossierAnalyzeOn);
		
		Resources.UnloadAsset(browserHeaderIcon);
		Resources.UnloadAsset(browserBackground);
		
		Resources.UnloadAsset(hintsHeaderIcon);
		Resources.UnloadAsset(hintsBackground);
		
		Resources.UnloadAsset(musicHeaderIcon);
		Resources.UnloadAsset(musicBackground);
		Resources.UnloadAsset(musicPlayOn);
		Resources.UnloadAsset(musicPlayOff);
		Resources.UnloadAsset(musicPauseOn);
		Resources.UnloadAsset(musicPauseOff);
		
		// Ensures UnloadTextures knows there are no textures left loaded.
		tint = null;
		skin = null;
		screenFX = null;
		topBar = null;
		topicSelect = null;
		exitOff = null;
		exitOn = null;
		homeBar = null;
		homeBar_HomeOn = null;
		homeBar_BackOn = null;
		alert = null;
		scrollDown = null;
		scrollUp = null;
		horizontalScrollbar = null;
		horizontalScrollbarThumb = null;
		verticalScrollbar = null;
		verticalScrollbarThumb = null;
		externalWarningBG = null;
		externalWarningButtonBG = null;
		blackUnderlineTexture = null;
		whiteUnderlineTexture = null;
		searchBar = null;
		searchIcon = null;
		
		mainBG = null;
		mainControlBar = null;
		mainButtonGlow = null;
		mainX = null;
		
		keypadHeaderIcon = null;
		keypadButtons = null;
		keypadSmallOn = null;
		keypadBigOn = null;
		keypadDivider = null;
		
		contactsHeaderIcon = null;
		contactsBackground = null;
		contactsTextBox = null;
		contactsSelection = null;
		contactsIconPlaceholder = null;
		contactsDivider = null;
		contactsButtonsOff = null;
		contactsButtonsCall = null;
		contactsButtonsText = null;
		
		messagesHeaderIcon = null;
		messagesBG = null;
		messagesDivider = null;
		messagesFrom = null;
		messagesTo = null;
		
		dossierBG = null;
		dossierDetailBG = null;
		dossierAnalyzeComplete = null;
		dossierHeaderBar = null;
		dossierHorizontalDivider = null;
		dossierImageBorder = null;
		dossierVerticalDivider = null;
		dossierHeaderIcon = null;
		dossierFolder = null;
		dossierArrow = null;
		dossierAnalyzeOff = null;
		dossierAnalyzeOn = null;
		
		browserHeaderIcon = null;
		browserBackground = null;
		
		hintsHeaderIcon = null;
		hintsBackground = null;
		
		musicHeaderIcon = null;
		musicBackground = null;
		musicPlayOn = null;
		musicPlayOff = null;
		musicPauseOn = null;
		musicPauseOff = null;
	}
	
	/// <summary>
	/// Loads the XML-driven data, subscribes to low-memory notices and starts on the home screen;
	/// textures are left for OnGUI.
	/// </summary>
	public void Start() {
		LoadResources();
		MemoryManager.OnMemoryLow += OnMemoryLow;
		currentScreen = CellphoneScreen.MAIN;
	}
	
	/// <summary>
	/// Unsubscribes from low-memory notices and releases textures; UnloadTextures skips the release
	/// if the phone is still open.
	/// </summary>
	public void Destroy() {
		MemoryManager.OnMemoryLow -= OnMemoryLow;
		UnloadTextures();
	}
	
	/// <summary>
	/// Drops the screen textures when memory runs low, unless the phone is open.
	/// </summary>
	public void OnMemoryLow() {
		UnloadTextures();
	}
	
	/// <summary>
	/// All cellphone textures share one resource folder and file-name prefix; a missing resource
	/// yields null through the as-cast.
	/// </summary>
	private Texture2D LoadTexture(string textureName) {
		return (Resources.Load("Interfaces/Cellphone/Phone_Interface-" + textureName, typeof(Texture2D)) as Texture2D);
	}
	
	/// <summary>
	/// Translates the label and puts a space after every character, then removes the final space: a
	/// value of ABC becomes A B C. The translated value must be non-empty, since with an empty one
	/// Substring receives a length of -1 and throws.
	/// </summary>
	private string SpaceLabel(string label) {
		string result = string.Empty;
		foreach(char c in PosTranslator.GetValue(cellphoneTranslatorPrefix + label, label)) {
			result += c + " ";
		}
		result = result.Substring(0, result.Length - 1);
		return result;
	}
	
	/// <summary>
	/// Translates and upper-cases; DisplayLabel then looks up the upper-cased text again and falls
	/// back to it.
	/// </summary>
	private string AllCaps(string text) {
		return PosTranslator.GetValue(cellphoneTranslatorPrefix + text, text).ToUpper();
	}
	
	public bool IsOpen() {
		return isOpen;
	}
	
	public void PlayTextAlert() {
		PlayAudioClip(cellphoneTextAlertSFX);
	}
	
	public void PlayScoreAlert() {
		PlayAudioClip(scoreSFX);
	}

	/// <summary>
	/// Volume is read from the preferences on every play, so a volume change applies to the next
	/// sound; assigning a new clip and playing replaces whatever was playing.
	/// </summary>
	private void PlayAudioClip(AudioClip audioClip) {
		sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
		sfxAudioSource.clip = audioClip;
		sfxAudioSource.Play();
	}
	
	/// <summary>
	/// Saves copies of the four scrollbar styles and then reskins them with the phone textures,
	/// sized by scaleFactor. Each call must be followed by UnsetScrollbarStyle, which puts these
	/// copies back.
	/// </summary>
	private void SetScrollbarStyle() {
		oldHorizontalScrollbarStyle = new GUIStyle(GUI.skin.horizontalScrollbar);
		oldHorizontalScrollbarThumbStyle = new GUIStyle(GUI.skin.horizontalScrollbarThumb);
		oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);
		
		GUI.skin.horizontalScrollbar.normal.background = horizontalScrollbar;
		GUI.skin.horizontalScrollbar.fixedHeight = horizontalScrollbar.height * scaleFactor;
		GUI.skin.horizontalScrollbarThumb.normal.background = horizontalScrollbarThumb;
		GUI.skin.horizontalScrollbarThumb.fixedHeight = horizontalScrollbarThumb.height * scaleFactor;
		
		GUI.skin.verticalScrollbar.normal.background = verticalScrollbar;
		GUI.skin.verticalScrollbar.fixedWidth = verticalScrollbar.width * scaleFactor;
		GUI.skin.verticalScrollbarThumb.normal.background = verticalScrollbarThumb;
		GUI.skin.verticalScrollbarThumb.fixedWidth = verticalScrollbarThumb.width * scaleFactor;
	}
	
	/// <summary>
	/// Restores the styles saved by the last SetScrollbarStyle; callers invoke it right after
	/// BeginScrollView so the phone look is applied only to the scroll view opened between the two
	/// calls.
	/// </summary>
	private void UnsetScrollbarStyle() {
		GUI.skin.horizontalScrollbar = oldHorizontalScrollbarStyle;
		GUI.skin.horizontalScrollbarThumb = oldHorizontalScrollbarThumbStyle;
		GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
	}
	
	/// <summary>
	/// Reads the game-specific save object from the interface manager; if CustomSaveElements is not
	/// a PosMoeSaveElements the as-cast gives null and the member access throws
	/// NullReferenceException.
	/// </summary>
	private PosMoeSaveElementsObject GetSaveElements() {
		return (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
	}
	
	/// <summary>
	/// Counts the analyze-button pulse down while open, and while closed watches for topics and
	/// contacts that have become available so it can raise alerts.
	/// </summary>
	public void Update() {
		if(isOpen && blinkDossierTime > 0f) {
			blinkDossierTime = Mathf.Max(0f, blinkDossierTime - Time.deltaTime);
		}
		
		// Runs only when closed, no other GUI layer is busy and LoadResources has filled both
		// lists.
		if(!isOpen && !PosGuiLayers.IsBusy && browserTopics != null && cellphoneContacts != null) {
			PosMoeSaveElementsObject saveElements = GetSaveElements();
			foreach(SearchResult searchResult in browserTopics) {
				// A topic alerts once per save: its name is recorded in allBrowserTopics the first
				// time it is available, so later frames skip it.
				if(searchResult.IsAvailable() && !saveElements.allBrowserTopics.Contains(searchResult.name)) {
					saveElements.allBrowserTopics.Add(searchResult.name);
					saveElements.browserAlert = true;
					PlayAudioClip(cellphoneSearchAlertSFX);
					(LogicManager.InterfaceManager.MenuBar as PosMoeMenuBar).BlinkCellphone("BrowserAlert");
				}
			}
			
			// Same once-per-save rule for contacts, recorded in allContacts; no sound is played
			// for new contacts.
			foreach(CellphoneContact cellphoneContact in cellphoneContacts) {
				if(cellphoneContact.IsAvailable() && !saveElements.allContacts.Contains(cellphoneContact.name)) {
					saveElements.allContacts.Add(cellphoneContact.name);
					saveElements.contactAlert = true;
					(LogicManager.InterfaceManager.MenuBar as PosMoeMenuBar).BlinkCellphone("ContactAlert");
				}
			}
		}
	}
	
	/// <summary>
	/// Draws one frame of the open phone. The order matters: the current screen's buttons are
	/// tested before the home bar and exit button, the warning boxes last, and the click-outside
	/// dismiss only if nothing earlier used the event.
	/// </summary>
	public void OnGUI() {
		GUI.depth = 1;
		
		//Super jank weirdness to make it so that, even if the user is in a text box, the application thinks they aren't.
		GUI.SetNextControlName("FixScroll");
		
		// When closed, the hover notice is cleared and nothing is drawn.
		cursorManager = LogicManager.InterfaceManager.CursorManager;
		if(!isOpen) {
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		cursorManager.NotifyHoverGUIEntered(gameObject);
		
		if(PosGuiLayers.IsBusy) {
			//Do not display the cellphone interface if the pause menu (or other hospitalized interface) is open.
			Dismiss();
			return;
		}
		
		// skin doubles as the loaded flag for all screen textures, because UnloadTextures nulls it
		// along with the rest.
		if(skin == null) {
			LoadTextures();
		}
		
		// Opening the phone clears the general alert flag every frame it is shown.
		saveElements = GetSaveElements();
		saveElements.cellphoneAlert = false;
		
		// usedEvent starts each pass cleared; the first button that takes the mouse-up sets it
		// again.
		Event e = Event.current;
		usedEvent = false;
		mousePos = e.mousePosition;
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		
		// Any click releases a visible tutorial caption.
		if(isMouseUp) {
			HideCurrentTutorial();
		}
		
		// While a subroutine is running every control sees the event as already used, so the whole
		// phone ignores input.
		if(waitingOnSubroutine) {
			usedEvent = true;
		}
		
		// Must be set before any layout below, since every rectangle and font size is multiplied
		// by it.
		scaleFactor = PosUiFitter.GetXScaleFactor();
		
		DrawPreCommonElements();
		switch(currentScreen) {
			case CellphoneScreen.MAIN:  DrawMainScreen();  break;
			case CellphoneScreen.KEYPAD: DrawKeypadScreen(); break;
			case CellphoneScreen.CONTACTS: DrawContactsScreen(); break;
			case CellphoneScreen.MESSAGES: DrawMessagesScreen(); break;
			case CellphoneScreen.DOSSIER:
				if(currentDossierPage == null) {
					DrawDossierScreen();
				} else {
					DrawDossierDetailScreen();
				}
				break;
			case CellphoneScreen.BROWSER: DrawBrowserScreen(); break;
			case CellphoneScreen.HINTS: DrawHintsScreen(); break;
			case CellphoneScreen.MUSIC: DrawMusicScreen(); break;
		}
		
		// Drawn after the screen so the top bar, home bar, exit button and screen overlay sit on
		// top of scrolled content.
		DrawPostCommonElements();
		
		// Drawn last so these boxes appear above everything; their buttons pass isOverlay and so
		// still respond while overlayVisible blocks the rest.
		DrawExternalWarning();
		DrawHintsWarning();
		
		// A mouse-up that no control used and that falls outside the phone skin closes the phone.
		if(!waitingOnSubroutine && !usedEvent && isMouseUp && !backgroundRect.Contains(mousePos)) {
			Dismiss();
			usedEvent = true;
		}
		
		// Consuming mouse events stops GUI layers drawn later from reacting to the same click.
		if(isMouseDown || isMouseUp) {
			e.Use();
		}
	}
	
	/// <summary>
	/// Modal box for leaving the game to an external page. OK opens externalUrl; Cancel or a click
	/// outside the box runs externalWarningCancelSubroutine once and clears it.
	/// </summary>
	private void DrawExternalWarning() {
		if(externalWarningVisible) {
			Rect outsideRect = DisplayCenteredTexture(externalWarningBG, middleX, middleY);
			Rect warningRect = DisplayCenteredLabel(middleX, outsideRect.y + 40*scaleFactor, "External_Warning_Title", Color.black, 20);
			
			Rect lineRect = new Rect(warningRect.x, warningRect.y + warningRect.height + 1f, warningRect.width, 2f * scaleFactor);
			GUI.DrawTexture(lineRect, blackUnderlineTexture);
			
			Rect subtitleRect = DisplayLabel(middleX, lineRect.y + 22*scaleFactor, "External_Warning_Body", Color.black, 16, TextAnchor.UpperCenter, true, false);
			
			// Places the two buttons at middleX plus and minus half a button width plus 10,
			// leaving a 20-unit gap: with a 200-wide button and scale 1, centers sit at 110 either
			// side and inner edges at 10 either side.
			float startX = (externalWarningButtonBG.width/2f + 10) * scaleFactor;
			// Vertical midpoint between the bottom of the body text and the bottom of the box.
			float startY = (subtitleRect.y+subtitleRect.height+outsideRect.y+outsideRect.height)/2;
			
			Rect okRect = DisplayCenteredTexture(externalWarningButtonBG, middleX - startX, startY);
			DisplayCenteredLabel(okRect.x + okRect.width / 2, okRect.y + okRect.height / 2, "External_Warning_Okay", Color.white, 14);
			
			Rect cancelRect = DisplayCenteredTexture(externalWarningButtonBG, middleX + startX, startY);
			DisplayCenteredLabel(cancelRect.x + cancelRect.width / 2, cancelRect.y + cancelRect.height / 2, "External_Warning_Cancel", Color.white, 14);
			
			if(InterpretButton(okRect, true)) {
				Application.OpenURL(externalUrl);
				externalWarningVisible = false;
				overlayVisible = false;
			}
			if(InterpretButton(cancelRect, true)) {
				externalWarningVisible = false;
				overlayVisible = false;
				
				if(externalWarningCancelSubroutine != null) {
					CallSubroutine(externalWarningCancelSubroutine);
					externalWarningCancelSubroutine = null;
				}
			}
			
			// Same click-outside rule as the phone itself, but measured against the warning box,
			// so clicking elsewhere on the phone also closes the box.
			if(!waitingOnSubroutine && !usedEvent && isMouseUp && !outsideRect.Contains(mousePos)) {
				externalWarningVisible = false;
				overlayVisible = false;
				usedEvent = true;
				
				if(externalWarningCancelSubroutine != null) {
					CallSubroutine(externalWarningCancelSubroutine);
					externalWarningCancelSubroutine = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Modal box shown when the hints screen is opened before hints are enabled; it reuses the
	/// external-warning textures, title and button labels.
	/// </summary>
	private void DrawHintsWarning() {
		if(hintsWarningVisible) {
			Rect outsideRect = DisplayCenteredTexture(externalWarningBG, middleX, middleY);
			Rect warningRect = DisplayCenteredLabel(middleX, outsideRect.y + 40*scaleFactor, "External_Warning_Title", Color.black, 20);
			
			Rect lineRect = new Rect(warningRect.x, warningRect.y + warningRect.height + 1f, warningRect.width, 2f * scaleFactor);
			GUI.DrawTexture(lineRect, blackUnderlineTexture);
			
			Rect subtitleRect = DisplayLabel(middleX, lineRect.y + 22*scaleFactor, "Hints_Warning_Body", Color.black, 16, TextAnchor.UpperCenter, true, false);
			
			float startX = (externalWarningButtonBG.width/2f + 10) * scaleFactor;
			float startY = (subtitleRect.y+subtitleRect.height+outsideRect.y+outsideRect.height)/2;
			
			Rect okRect = DisplayCenteredTexture(externalWarningButtonBG, middleX - startX, startY);
			DisplayCenteredLabel(okRect.x + okRect.width / 2, okRect.y + okRect.height / 2, "External_Warning_Okay", Color.white, 14);
			
			Rect cancelRect = DisplayCenteredTexture(externalWarningButtonBG, middleX + startX, startY);
			DisplayCenteredLabel(cancelRect.x + cancelRect.width / 2, cancelRect.y + cancelRect.height / 2, "External_Warning_Cancel", Color.white, 14);
			
			// Accepting stores hintsEnabled in the save, so this box is not shown again and the
			// hints list starts drawing.
			if(InterpretButton(okRect, true)) {
				saveElements.hintsEnabled = true;
				hintsWarningVisible = false;
				overlayVisible = false;
			}
			// Declining, or clicking outside the box, returns to the home screen.
			if(InterpretButton(cancelRect, true)) {
				currentScreen = CellphoneScreen.MAIN;
				hintsWarningVisible = false;
				overlayVisible = false;
			}
			
			if(!waitingOnSubroutine && !usedEvent && isMouseUp && !outsideRect.Contains(mousePos)) {
				currentScreen = CellphoneScreen.MAIN;
				hintsWarningVisible = false;
				overlayVisible = false;
				usedEvent = true;
			}
		}
	}
	
	/// <summary>
	/// Dims the whole game view, draws the phone skin centered on the screen and derives the center
	/// point used by warnings.
	/// </summary>
	private void DrawPreCommonElements() {
		GUI.DrawTexture(PosUiFitter.GetGUIRect(), tint);
		
		backgroundRect = DisplayCenteredTexture(skin, Screen.width/2f, Screen.height/2f);
		
		middleX = backgroundRect.center.x;
		middleY = backgroundRect.center.y;
		
		if(currentScreen != CellphoneScreen.MAIN) {//offset middleY so that text isn't obscured behind top bar during page display
			// Midpoint between 186 scaled units from the top of the screen and the skin's bottom
			// edge: with scale 0.5 and a skin bottom at 600, middleY becomes (93 + 600) / 2 =
			// 346.5.
			float middleOfContent = (186 * scaleFactor + backgroundRect.yMax) / 2;
			middleY = middleOfContent;
		}
	}
	
	/// <summary>
	/// Shared chrome for every screen: the top bar with header and the home/back bar (on every
	/// screen except MAIN), the exit button, and finally the glass effect stretched over the whole
	/// skin.
	/// </summary>
	private void DrawPostCommonElements() {
		bool usedHomeBarButton = false;
		if(currentScreen != CellphoneScreen.MAIN) {
			float topBarWidth = topBar.width * scaleFactor;
			float topBarHeight = topBar.height * scaleFactor;
			// Offsets are reference-pixel positions inside the skin texture, scaled like
			// everything else.
			topBarRect = new Rect(backgroundRect.x + 172*scaleFactor, backgroundRect.y + 90*scaleFactor, topBarWidth, topBarHeight);
			GUI.DrawTexture(topBarRect, topBar);
			
			Texture2D screenHeaderIcon = null;
			string screenHeaderKey = string.Empty;
			switch(currentScreen) {
				case CellphoneScreen.KEYPAD: screenHeaderIcon = keypadHeaderIcon;  screenHeaderKey = "KeypadScreen_Header";   break;
				case CellphoneScreen.CONTACTS: screenHeaderIcon = contactsHeaderIcon; screenHeaderKey = "ContactsScreen_Header"; break;
				case CellphoneScreen.MESSAGES: screenHeaderIcon = messagesHeaderIcon; screenHeaderKey = "MessagesScreen_Header"; break;
				case CellphoneScreen.DOSSIER: screenHeaderIcon = dossierHeaderIcon; screenHeaderKey = (currentDossierPage == null) ? "DossierScreen_Header" : "DossierDetailScreen_Header"; break;
				case CellphoneScreen.BROWSER: screenHeaderIcon = browserHeaderIcon; screenHeaderKey = "BrowserScreen_Header";  break;
				case CellphoneScreen.HINTS: screenHeaderIcon = hintsHeaderIcon;    screenHeaderKey = "HintsScreen_Header";   break;
				case CellphoneScreen.MUSIC: screenHeaderIcon = musicHeaderIcon;    screenHeaderKey = "MusicScreen_Header";   break;
			}
			// Headers use the wide font with letter spacing from SpaceLabel; the font is reset
			// immediately afterwards.
			if(screenHeaderIcon != null) {
				Rect iconRect = DisplayCenteredTexture(screenHeaderIcon, topBarRect.x+52*scaleFactor, topBarRect.center.y);
				interfaceFont = wideFont;
				DisplayLabel(iconRect.xMax+30*scaleFactor, iconRect.center.y, SpaceLabel(screenHeaderKey), headerColor, 22, TextAnchor.MiddleLeft, false, true);
				interfaceFont = oldFont;
			}
			
			float homeWidth = homeBar.width * scaleFactor;
			float homeHeight = homeBar.height * scaleFactor;
			// The home bar texture holds both buttons: home covers its first 114 units and back
			// the next 163.
			Rect homeBarRect = new Rect(backgroundRect.x + 1117*scaleFactor, backgroundRect.y + 90*scaleFactor, homeWidth, homeHeight);
			Rect homeRect = new Rect(homeBarRect.x, homeBarRect.y, 114*scaleFactor, 96*scaleFactor);
			Rect backRect = new Rect(homeRect.xMax, homeRect.y, 163*scaleFactor, homeRect.height);
			
			// The last 96 units of the back button form a square whose upper-right triangle does
			// not count as back.
			bool checkBack = true;
			Rect bumpLandRect = new Rect(homeBarRect.x + 181*scaleFactor, homeBarRect.y, 96*scaleFactor, 96*scaleFactor);
			if(bumpLandRect.Contains(mousePos)) {
				// Relative coordinates inside that square; with y/x below 1 the point lies above
				// the diagonal and back is disabled. At (0.8, 0.2) the ratio is 0.25 and back is
				// off; at (0.2, 0.8) it is 4 and back stays active.
				float bumpLandRelativeX = (mousePos.x - bumpLandRect.x) / bumpLandRect.width;
				float bumpLandRelativeY = (mousePos.y - bumpLandRect.y) / bumpLandRect.height;
				//Between (0, 0) = TL and (0, 1) = BL inverse slope of (1, 1) = TR
				if(bumpLandRelativeX > 0 && bumpLandRelativeY / bumpLandRelativeX < 1) {
					checkBack = false;
				}
			}
			
			// Home is tested before back, and either one being hovered stops the exit button from
			// highlighting or reacting this frame.
			if(homeRect.Contains(mousePos)) {
				usedHomeBarButton = true;
				GUI.DrawTexture(homeBarRect, homeBar_HomeOn);
				if(InterpretButton(homeRect)) {
					currentScreen = CellphoneScreen.MAIN;
				}
			} else if(backRect.Contains(mousePos) && checkBack) {
				usedHomeBarButton = true;
				GUI.DrawTexture(homeBarRect, homeBar_BackOn);
				if(InterpretButton(backRect)) {
					// Special cases for dossier screen and messages screen.
					if(currentScreen == CellphoneScreen.DOSSIER && currentDossierPage != null) {
						// Back first leaves a dossier detail page or an open message thread,
						// resetting the left scroll, and only goes home from a screen's top level.
						leftScrollPosition = Vector2.zero;
						currentDossierPage = null;
					} else if(currentScreen == CellphoneScreen.MESSAGES && currentMessageContact != string.Empty) {
						leftScrollPosition = Vector2.zero;
						currentMessageContact = string.Empty;
					} else {
						currentScreen = CellphoneScreen.MAIN;
					}
				}
			} else {
				GUI.DrawTexture(homeBarRect, homeBar);
			}
		}
		
		Color exitColor = veryPaleBlueColor;
		float exitWidth = exitOn.width * scaleFactor;
		float exitHeight = exitOn.height * scaleFactor;
		Rect exitRect = new Rect(backgroundRect.x + 1324 * scaleFactor, backgroundRect.y + 90 * scaleFactor, exitWidth, exitHeight);
		// The exit button is skipped while the pointer is over home or back, since their hit areas
		// are tested first.
		if(!usedHomeBarButton && exitRect.Contains(mousePos)) {
			exitColor = Color.white;
			GUI.DrawTexture(exitRect, exitOn);
			if(InterpretButton(exitRect)) {
				Dismiss();
			}
		} else {
			GUI.DrawTexture(exitRect, exitOff);
		}
		interfaceFont = narrowFont;
		DisplayLabel(exitRect.x + 94*scaleFactor, exitRect.y + 23*scaleFactor, "HomeBar_Exit", exitColor, 32, TextAnchor.UpperLeft, false, false);
		interfaceFont = oldFont;
		
		// The glass effect covers the whole skin and is drawn last, so it also lies over the exit
		// label.
		GUI.DrawTexture(backgroundRect, screenFX);
	}
	
	/// <summary>
	/// Home screen: one row of app buttons on the control bar, alert badges, and the current
	/// location marker and labels.
	/// </summary>
	private void DrawMainScreen() {
		GUI.DrawTexture(backgroundRect, mainBG);
		
		float controlBarWidth = mainControlBar.width * scaleFactor;
		float controlBarHeight = mainControlBar.height * scaleFactor;
		Rect controlBarRect = new Rect(backgroundRect.center.x - controlBarWidth / 2, backgroundRect.y + 647 * scaleFactor, controlBarWidth, controlBarHeight);
		GUI.DrawTexture(controlBarRect, mainControlBar);
		
		// Button centers start 73, 43 into the control bar and step 146 units to the right in the
		// order phone, contacts, messages, hints, dossier, browser.
		Vector2 offset = new Vector2(146 * scaleFactor, 0);
		Vector2 phoneIconPos = new Vector2(73, 43) * scaleFactor + new Vector2(controlBarRect.x, controlBarRect.y);
		Vector2 contactsIconPos = phoneIconPos + offset;
		Vector2 messagesIconPos = contactsIconPos + offset;
		Vector2 hintsIconPos = messagesIconPos + offset;
		Vector2 dossierIconPos = hintsIconPos + offset;
		Vector2 browserIconPos = dossierIconPos + offset;
		Vector2 musicIconPos = browserIconPos + offset;
		
		float buttonGlowRefWidth = mainButtonGlow.width*scaleFactor;
		float buttonGlowRefHeight = mainButtonGlow.height*scaleFactor;
		
		// Ensures only one app button glows and is tested per frame even if hit areas overlap;
		// earlier buttons in the row win.
		bool usedButtonFrame = false;
		
		Rect keypadRect = new Rect(phoneIconPos.x - buttonGlowRefWidth/2, phoneIconPos.y - buttonGlowRefHeight/2, buttonGlowRefWidth, buttonGlowRefHeight);
		if(!usedButtonFrame && keypadRect.Contains(mousePos)) {
			usedButtonFrame = true;
			GUI.DrawTexture(keypadRect, mainButtonGlow);
			// Opening the keypad starts from an empty number with no matched contact.
			if(InterpretButton(keypadRect)) {
				dialingDigits.Clear();
				dialingDigitString = string.Empty;
				currentContact = null;
				currentScreen = CellphoneScreen.KEYPAD;
			}
		}
		
		Rect contactsRect = new Rect(contactsIconPos.x - buttonGlowRefWidth/2, contactsIconPos.y - buttonGlowRefHeight/2, buttonGlowRefWidth, buttonGlowRefHeight);
		if(!usedButtonFrame && contactsRect.Contains(mousePos)) {
			usedButtonFrame = true;
			GUI.DrawTexture(contactsRect, mainButtonGlow);
			if(InterpretButton(contactsRect)) {
				// An app with no XML rule always opens; with a rule, IsAvailable decides and also
				// starts that rule's script.
				if(!screenStatusMap.ContainsKey(CellphoneScreen.CONTACTS) || screenStatusMap[CellphoneScreen.CONTACTS].IsAvailable()) {
					contactsScrollbarPosition = new Vector2(0f, 0f);
					saveElements.contactAlert = false;
					currentScreen = CellphoneScreen.CONTACTS;
				}
			}
		}
		
		Rect messagesRect = new Rect(messagesIconPos.x - buttonGlowRefWidth/2, messagesIconPos.y - buttonGlowRefHeight/2, buttonGlowRefWidth, buttonGlowRefHeight);
		if(!usedButtonFrame && messagesRect.Contains(mousePos)) {
			usedButtonFrame = true;
			GUI.DrawTexture(messagesRect, mainButtonGlow);
			if(InterpretButton(messagesRect)) {
				leftScrollPosition = new Vector2(0f, 0f);
				currentMessageContact = string.Empty;
				saveElements.messageAlert = false;
				currentScreen = CellphoneScreen.MESSAGES;
			}
		}
		
		Rect hintsRect = new Rect(hintsIconPos.x - buttonGlowRefWidth/2, hintsIconPos.y - buttonGlowRefHeight/2, buttonGlowRefWidth, buttonGlowRefHeight);
		// The hints button exists only while hint preferences are on; it is neither highlighted
		// nor clickable otherwise.
		if(PosPrefsManager.GetGameplayHints() && !usedButtonFrame && hintsRect.Contains(mousePos)) {
			usedButtonFrame = true;
			GUI.DrawTexture(hintsRect, mainButtonGlow);
			if(InterpretButton(hintsRect)) {
				if(!screenStatusMap.ContainsKey(CellphoneScreen.HINTS) || screenStatusMap[CellphoneScreen.HINTS].IsAvailable()) {
					// Without earlier consent the warning box is raised over the hints screen; the
					// screen still opens behind it.
					if(!saveElements.hintsEnabled) {
						hintsWarningVisible = true;
						overlayVisible = true;
						PlayAudioClip(cellphoneWarningSFX);
					}
					InitHints();
					leftScrollPosition = new Vector2(0f, 0f);
					rightScrollPosition = new Vector2(0f, 0f);
					saveElements.hintAlert = false;
					currentScreen = CellphoneScreen.HINTS;
				}
			}
		}
		
		Rect dossierRect = new Rect(dossierIconPos.x - buttonGlowRefWidth/2, dossierIconPos.y - buttonGlowRefHeight/2, buttonGlowRefWidth, buttonGlowRefHeight);
		if(!usedButtonFrame && dossierRect.Contains(mousePos)) {
			usedButtonFrame = true;
			GUI.DrawTexture(dossierRect, mainButtonGlow);
			if(InterpretButton(dossierRect)) {
				// Rebuilding the dossier pages also clears currentDossierPage, so this always
				// opens on the folder grid.
				if(!screenStatusMap.ContainsKey(CellphoneScreen.DOSSIER) || screenStatusMap[CellphoneScreen.DOSSIER].IsAvailable()) {
					SetupDossier();
					leftScrollPosition = new Vector2(0f, 0f);
					saveElements.dossierAlert = false;
					currentScreen = CellphoneScreen.DOSSIER;
				}
			}
		}
		
		Rect browserRect = new Rect(browserIconPos.x - buttonGlowRefWidth/2, browserIconPos.y - buttonGlowRefHeight/2, buttonGlowRefWidth, buttonGlowRefHeight);
		if(!usedButtonFrame && browserRect.Contains(mousePos)) {
			usedButtonFrame = true;
			GUI.DrawTexture(browserRect, mainButtonGlow);
			if(InterpretButton(browserRect)) {
				if(!screenStatusMap.ContainsKey(CellphoneScreen.BROWSER) || screenStatusMap[CellphoneScreen.BROWSER].IsAvailable()) {
					// The browser opens only if at least one topic is available; otherwise the
					// Phone_NoSearchOptions subroutine runs and the screen stays on home.
					bool checkAvailable = false;
					foreach(SearchResult searchResult in browserTopics) {
						if(searchResult.IsAvailable()) {
							checkAvailable = true;
							break;
						}
					}
					if(checkAvailable) {
						currentBrowserTopic = null;
						leftScrollPosition = new Vector2(0f, 0f);
						rightScrollPosition = new Vector2(0f, 0f);
						saveElements.browserAlert = false;
						currentScreen = CellphoneScreen.BROWSER;
					} else {
						CallSubroutine("Phone_NoSearchOptions");
					}
				}
			}
		}
		
		// Badges are drawn after all buttons so they sit on top of the glow.
		if(saveElements.contactAlert) {
			DrawAlert(contactsRect);
		}
		
		if(saveElements.messageAlert) {
			DrawAlert(messagesRect);
		}
		
		if(saveElements.hintAlert) {
			DrawAlert(hintsRect);
		}
		
		if(saveElements.dossierAlert) {
			DrawAlert(dossierRect);
		}
		
		if(saveElements.browserAlert) {
			DrawAlert(browserRect);
		}
		
		// Marker position comes from the CurrentMapScene global, defaulting to the first listed
		// scene. Six known scene names have hand-placed positions; any other name keeps offset (0,
		// 0), which puts the marker at the skin's top-left corner.
		Vector2 locationOffset = new Vector2(0, 0);
		string curAreaName = PosScript.GetGlobalString("CurrentMapScene", "Venice_Map");
		if(curAreaName == "Venice_Map") locationOffset = new Vector2(896, 281);
		if(curAreaName == "Manhattan_Map") locationOffset = new Vector2(603, 282);
		if(curAreaName == "Cairo_Street" || curAreaName == "Cairo_Street_Day") locationOffset = new Vector2(952, 319);
		if(curAreaName == "Paris_Map") locationOffset = new Vector2(854, 256);
		if(curAreaName == "Zurich_FoyerAndStairs") locationOffset = new Vector2(868, 259);
		if(curAreaName == "WashingtonDC_Map") locationOffset = new Vector2(596, 291);
		
		// Converts the reference position to screen space: scale first, then add the skin origin.
		locationOffset *= scaleFactor;
		locationOffset += new Vector2(backgroundRect.x, backgroundRect.y);
		
		Rect mainXRect = DisplayCenteredTexture(mainX, locationOffset.x, locationOffset.y);
		interfaceFont = narrowFont;
		DisplayLabel(mainXRect.xMax + 10*scaleFactor, mainXRect.y + 5*scaleFactor, "Location_Name_" + curAreaName, veryPaleBlueColor, 36, TextAnchor.UpperLeft, false, false);
		
		// The same location name is drawn a second time in a fixed spot on the home screen,
		// independent of the marker.
		DisplayLabel(backgroundRect.x + 200*scaleFactor, backgroundRect.y + 511*scaleFactor, "Location_Name_" + curAreaName, veryPaleBlueColor, 36, TextAnchor.UpperLeft, false, false);
		interfaceFont = wideFont;
		// Temperature text is looked up per scene under the same Location prefix, after a
		// spaced-out label.
		string tempString = SpaceLabel("MainScreen_Temperature") + " : " + PosTranslator.GetValue(cellphoneTranslatorPrefix + "Location_Temp_" + curAreaName);
		DisplayLabel(backgroundRect.x + 200*scaleFactor, backgroundRect.y + 574*scaleFactor, tempString, greyColor, 14, TextAnchor.UpperLeft, false, false);
		interfaceFont = oldFont;
	}
	
	/// <summary>
	/// Places the alert badge 15 scaled units inside the top-left of the given button or folder
	/// rect.
	/// </summary>
	private void DrawAlert(Rect refRect) {
		float textureWidth = alert.width * scaleFactor;
		float textureHeight = alert.height * scaleFactor;
		float offset = 15 * scaleFactor;
		
		Rect alertRect = new Rect(refRect.x + offset, refRect.y + offset, textureWidth, textureHeight);
		GUI.DrawTexture(alertRect, alert);
	}
	
	/// <summary>
	/// Keypad: a 3x4 grid of hit areas over one button texture, a call button below, and the typed
	/// or matched number on the right.
	/// </summary>
	private void DrawKeypadScreen() {
		Rect keypadButtonsRect = DisplayOffsetTexture(keypadButtons, backgroundRect.x + 180*scaleFactor, backgroundRect.y + 230*scaleFactor);
		
		float keypadSmallWidth = keypadSmallOn.width * scaleFactor;
		float keypadSmallHeight = keypadSmallOn.height * scaleFactor;
		
		// Columns start 15, 144 and 274 units into the keypad texture and rows 15, 108, 201 and
		// 294, all sharing one small highlight size.
		Rect keypad1Rect = new Rect(keypadButtonsRect.x + 15*scaleFactor, keypadButtonsRect.y + 15*scaleFactor, keypadSmallWidth, keypadSmallHeight);
		if(keypad1Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad1Rect, keypadSmallOn);
			if(InterpretButton(keypad1Rect)) {
				AddDigit(1);
			}
		}
		
		Rect keypad2Rect = new Rect(keypadButtonsRect.x + 144*scaleFactor, keypad1Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad2Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad2Rect, keypadSmallOn);
			if(InterpretButton(keypad2Rect)) {
				AddDigit(2);
			}
		}
		
		Rect keypad3Rect = new Rect(keypadButtonsRect.x + 274*scaleFactor, keypad1Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad3Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad3Rect, keypadSmallOn);
			if(InterpretButton(keypad3Rect)) {
				AddDigit(3);
			}
		}
		
		Rect keypad4Rect = new Rect(keypad1Rect.x, keypadButtonsRect.y + 108*scaleFactor, keypadSmallWidth, keypadSmallHeight);
		if(keypad4Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad4Rect, keypadSmallOn);
			if(InterpretButton(keypad4Rect)) {
				AddDigit(4);
			}
		}
		
		Rect keypad5Rect = new Rect(keypad2Rect.x, keypad4Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad5Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad5Rect, keypadSmallOn);
			if(InterpretButton(keypad5Rect)) {
				AddDigit(5);
			}
		}
		
		Rect keypad6Rect = new Rect(keypad3Rect.x, keypad4Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad6Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad6Rect, keypadSmallOn);
			if(InterpretButton(keypad6Rect)) {
				AddDigit(6);
			}
		}
		
		Rect keypad7Rect = new Rect(keypad1Rect.x, keypadButtonsRect.y + 201*scaleFactor, keypadSmallWidth, keypadSmallHeight);
		if(keypad7Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad7Rect, keypadSmallOn);
			if(InterpretButton(keypad7Rect)) {
				AddDigit(7);
			}
		}
		
		Rect keypad8Rect = new Rect(keypad2Rect.x, keypad7Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad8Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad8Rect, keypadSmallOn);
			if(InterpretButton(keypad8Rect)) {
				AddDigit(8);
			}
		}
		
		Rect keypad9Rect = new Rect(keypad3Rect.x, keypad7Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad9Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad9Rect, keypadSmallOn);
			if(InterpretButton(keypad9Rect)) {
				AddDigit(9);
			}
		}
		
		Rect keypad10Rect = new Rect(keypad1Rect.x, keypadButtonsRect.y + 294*scaleFactor, keypadSmallWidth, keypadSmallHeight);
		if(keypad10Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad10Rect, keypadSmallOn);
			if(InterpretButton(keypad10Rect)) {
			}
		}
		
		Rect keypad0Rect = new Rect(keypad2Rect.x, keypad10Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad0Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad0Rect, keypadSmallOn);
			if(InterpretButton(keypad0Rect)) {
				AddDigit(0);
			}
		}
		
		Rect keypad11Rect = new Rect(keypad3Rect.x, keypad10Rect.y, keypadSmallWidth, keypadSmallHeight);
		if(keypad11Rect.Contains(mousePos)) {
			GUI.DrawTexture(keypad11Rect, keypadSmallOn);
			// The bottom-right key deletes the last digit and only acts when at least one digit
			// exists.
			if(InterpretButton(keypad11Rect) && dialingDigits.Count > 0) {
				dialingDigits.RemoveAt(dialingDigits.Count - 1);
				// Works because each digit is one character, so the string's length always equals
				// dialingDigits.Count.
				dialingDigitString = dialingDigitString.Substring(0, dialingDigits.Count);
				UpdateContact();
			}
		}
		
		// Calling requires an exact contact match; a number that matches no available contact does
		// nothing.
		Rect keypadBigRect = new Rect(keypadButtonsRect.x + 16*scaleFactor, keypadButtonsRect.y + 392*scaleFactor, keypadBigOn.width * scaleFactor, keypadBigOn.height * scaleFactor);
		if(keypadBigRect.Contains(mousePos)) {
			GUI.DrawTexture(keypadBigRect, keypadBigOn);
			if(InterpretButton(keypadBigRect) && currentContact != null) {
				CallSubroutine(currentContact.callSubroutineName);
			}
		}
		
		// A matched contact shows its number as written in the XML, including any separators,
		// instead of the raw digits.
		string displayString = dialingDigitString;
		if(currentContact != null) {
			displayString = currentContact.number;
		}
		
		if(displayString.Length > 0) {
			interfaceFont = ledFont;
			Rect dialingNumberRect = DisplayLabel(backgroundRect.x + 700*scaleFactor, backgroundRect.y + 310*scaleFactor, displayString, veryPaleBlueColor, 80, TextAnchor.UpperLeft, false, false);
			
			if(currentContact != null) {
				interfaceFont = narrowFont;
				Rect contactNameRect = DisplayLabel(dialingNumberRect.x, dialingNumberRect.yMax, PosTranslator.GetValue(cellphoneTranslatorPrefix + currentContact.name), veryPaleBlueColor, 40, TextAnchor.UpperLeft, false, false);
				
				interfaceFont = wideMediumFont;
				Rect contactLocationRect = DisplayLabel(dialingNumberRect.x, contactNameRect.yMax, PosTranslator.GetValue(cellphoneTranslatorPrefix + currentContact.name + "_Location"), darkBlueColor, 14, TextAnchor.UpperLeft, false, false);
				
				DisplayOffsetTexture(keypadDivider, contactNameRect.x, contactNameRect.yMax - 12*scaleFactor);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// The tone plays for every press, even once the 15-digit limit stops further digits being
	/// added.
	/// </summary>
	private void AddDigit(int digit) {
		PlayAudioClip(dialTones[digit]);
		if(dialingDigits.Count < 15) {
			dialingDigits.Add(digit);
			dialingDigitString += digit;
			UpdateContact();
		}
	}
	
	/// <summary>
	/// Finds the first available contact whose digits equal the typed digits exactly. With a
	/// contact stored as 12-34, typing 1, 2, 3 matches nothing and the fourth digit 4 matches it.
	/// </summary>
	private void UpdateContact() {
		currentContact = null;
		foreach(CellphoneContact cellphoneContact in cellphoneContacts) {
			if(cellphoneContact.IsAvailable() && cellphoneContact.digits.Count == dialingDigits.Count) {
				bool isAllDigitsSame = true;
				for(int i=0; i < dialingDigits.Count; i++) {
					if(dialingDigits[i] != cellphoneContact.digits[i]) {
						isAllDigitsSame = false;
						break;
					}
				}
				if(isAllDigitsSame) {
					currentContact = cellphoneContact;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Scrolling list of available contacts, each with icon, name, location, number and a split
	/// call/text button.
	/// </summary>
	private void DrawContactsScreen() {
		Rect maskRect = new Rect(backgroundRect.x+175*scaleFactor, backgroundRect.y+250*scaleFactor, 1270*scaleFactor, 470*scaleFactor);
		
		// The first draw with content shorter than the mask clamps the height and hides the scroll
		// arrows; arrows show only once the measured list is taller than the mask.
		bool heightInitialized = true;
		if(contactsFullHeight < maskRect.height) {
			heightInitialized = false;
			contactsFullHeight = maskRect.height;
		}
		
		SetScrollbarStyle();
		
		// Input scrolling first, then the scroll bar's own result, which is accepted only during a
		// mouse press, hold or release that nothing else used and with no subroutine or overlay
		// active.
		contactsScrollbarPosition = PosGuiLayers.ScrollFromInput(maskRect, contactsScrollbarPosition, contactsFullHeight);
		Vector2 newContactsScrollbarPosition = GUI.BeginScrollView(maskRect, contactsScrollbarPosition, new Rect(0, 0, 950*scaleFactor, contactsFullHeight));
		if(!contactsScrollbarPosition.Equals(newContactsScrollbarPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
			if(isMouseUp || isMouseDown || isMouseHeldDown) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				contactsScrollbarPosition = newContactsScrollbarPosition;
			}
		}
		
		UnsetScrollbarStyle();
		
		float textureSpacing = 15 * scaleFactor;
		float bgY = textureSpacing;
		// Converts scroll-view coordinates to screen coordinates for hit tests: with the mask at
		// (200, 300) and the list scrolled 50 down, a row at local y 100 is tested at screen y
		// 350.
		Vector2 offset = new Vector2(maskRect.x, maskRect.y)-contactsScrollbarPosition;
		foreach(CellphoneContact cellphoneContact in cellphoneContacts) {
			if(cellphoneContact.IsAvailable()) {
				Rect contactIconRect = DisplayOffsetTexture(cellphoneContact.icon, 0, bgY);
				// Hits are accepted only with the pointer inside the mask, so rows scrolled out of
				// view cannot be clicked.
				if(maskRect.Contains(mousePos)) {
					if(InterpretButton(contactIconRect, offset)) {
						if(cellphoneContact.lookSubroutineName != null) {
							CallSubroutine(cellphoneContact.lookSubroutineName);
						}
					}
				}
				
				float contactLabelX = 110*scaleFactor;
				float contactLabelY = contactIconRect.center.y;
				
				interfaceFont = narrowFont;
				Rect contactNameRect = DisplayLabel(contactLabelX, contactIconRect.y + 26*scaleFactor, PosTranslator.GetValue(cellphoneTranslatorPrefix + cellphoneContact.name), veryPaleBlueColor, 40, TextAnchor.UpperLeft, false, false);
				
				interfaceFont = wideMediumFont;
				Rect contactLocationRect = DisplayLabel(contactLabelX, contactNameRect.yMax, PosTranslator.GetValue(cellphoneTranslatorPrefix + cellphoneContact.name + "_Location"), darkBlueColor, 14, TextAnchor.UpperLeft, false, false);
				
				interfaceFont = ledFont;
				DisplayLabel(420 * scaleFactor, contactLabelY, cellphoneContact.number, numberColor, 40, TextAnchor.MiddleLeft, false, true);
				
				interfaceFont = oldFont;
				// The call/text button is vertically centered on the row's icon.
				DrawCallText(738 * scaleFactor, contactLabelY - contactsButtonsOff.height * scaleFactor / 2f, maskRect, offset, cellphoneContact);
				
				Rect divider = DisplayOffsetTexture(contactsDivider, contactLabelX, contactIconRect.yMax + 15 * scaleFactor);
				bgY = divider.yMax + textureSpacing;
			}
		}
		
		// Measured content height from this pass, used as the scroll-view size next frame.
		contactsFullHeight = bgY;
		
		GUI.EndScrollView();
		
		// The frame texture is drawn over the scroll view so its cut-outs hide rows at the mask
		// edges.
		GUI.DrawTexture(backgroundRect, contactsBackground);
		
		if(heightInitialized) {
			interfaceFont = wideMediumFont;
			// The up arrow shows once scrolled at all; the down arrow shows only while the
			// position is below 1, effectively at the top.
			if(contactsScrollbarPosition.y > 0) {
				DisplayOffsetTexture(scrollUp, backgroundRect.x+1360*scaleFactor, backgroundRect.y+240*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+275*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			if(contactsScrollbarPosition.y < 1) {
				DisplayOffsetTexture(scrollDown, backgroundRect.x+1360*scaleFactor, backgroundRect.y+730*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+690*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// Draws a contact's two-half button: the left half calls, the right half texts. x and y are in
	/// the caller's scroll-view space, and offset maps them to the screen for hit tests.
	/// </summary>
	private void DrawCallText(float x, float y, Rect bgRect, Vector2 offset, CellphoneContact cellphoneContact) {
		float buttonWidth = contactsButtonsOff.width * scaleFactor;
		float buttonHeight = contactsButtonsOff.height * scaleFactor;
		
		Rect buttonRect = new Rect(x, y, buttonWidth, buttonHeight);
		Rect callRect = new Rect(buttonRect.x, buttonRect.y, buttonWidth / 2, buttonHeight);
		Rect textRect = new Rect(buttonRect.x + callRect.width, buttonRect.y, buttonWidth / 2, buttonHeight);
		
		// Hover needs the pointer inside the visible mask and inside the button once shifted into
		// scroll-view space.
		if(bgRect.Contains(mousePos) && buttonRect.Contains(mousePos-offset)) {
			if(callRect.Contains(mousePos-offset)) {
				GUI.DrawTexture(buttonRect, contactsButtonsCall);
				if(InterpretButton(callRect, offset)) {
					if (cellphoneContact.callSubroutineName != null)
					{
						CallSubroutine(cellphoneContact.callSubroutineName);
					}
				}
			} else {
				GUI.DrawTexture(buttonRect, contactsButtonsText);
				
				if(InterpretButton(textRect, offset)) {
					// The message thread key is the third '_'-separated part of the contact name; a
					// name with fewer than three parts throws IndexOutOfRangeException. The same
					// rule decides which contact's call/text buttons appear under an open thread.
					if(saveElements.contactList.Contains((cellphoneContact.name.Split('_'))[2])) {
						leftScrollPosition = new Vector2(0f, 0f);
						currentMessageContact = (cellphoneContact.name.Split('_'))[2];
						currentScreen = CellphoneScreen.MESSAGES;
					}
					// The text subroutine runs whether or not a thread was opened; a contact
					// without one is ignored by CallSubroutine.
					CallSubroutine(cellphoneContact.textSubroutineName);
				}
			}
		} else {
			GUI.DrawTexture(buttonRect, contactsButtonsOff);
		}
	}
	
	/// <summary>
	/// Message thread list, or with a contact chosen, that contact's thread followed by its
	/// call/text button.
	/// </summary>
	private void DrawMessagesScreen() {
		Rect maskRect = new Rect(backgroundRect.x+150*scaleFactor, backgroundRect.y+250*scaleFactor, 1300*scaleFactor, 450*scaleFactor);
		
		bool heightInitialized = true;
		if(leftFullHeight < maskRect.height) {
			heightInitialized = false;
			leftFullHeight = maskRect.height;
		}
		
		SetScrollbarStyle();
		
		leftScrollPosition = PosGuiLayers.ScrollFromInput(maskRect, leftScrollPosition, leftFullHeight);
		Vector2 newLeftScrollPosition = GUI.BeginScrollView(maskRect, leftScrollPosition, new Rect(0, 0, 1090*scaleFactor, leftFullHeight));
		if(!leftScrollPosition.Equals(newLeftScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
			if(isMouseUp || isMouseDown || isMouseHeldDown) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				leftScrollPosition = newLeftScrollPosition;
			}
		}
		
		UnsetScrollbarStyle();
		
		float xOffset = 30 * scaleFactor;
		float textureSpacing = 15 * scaleFactor;
		float bgX = xOffset;
		float bgY = textureSpacing * 2;
		Vector2 offset = new Vector2(maskRect.x, maskRect.y)-leftScrollPosition;
		
		// List mode shows one row per thread, in contactList order, which NewMessage keeps
		// most-recent-first.
		if(currentMessageContact == string.Empty) {
			Rect divider = DisplayOffsetTexture(messagesDivider, bgX, bgY);
			bgY = divider.yMax + textureSpacing;
			
			foreach(string messageKey in saveElements.contactList) {
				// Remembers the top of the row, the bottom of the divider above, for the clickable
				// area built after the row is drawn.
				float height = divider.yMax;
				
				interfaceFont = narrowFont;
				Rect titleRect = DisplayLabel(bgX, bgY, messageKey, veryPaleBlueColor, 60, TextAnchor.UpperLeft, false, false);
				bgY = titleRect.yMax - textureSpacing;
				
				interfaceFont = wideMediumFont;
				// Index 0 is the newest message because NewMessage inserts at the front, so each
				// row previews the latest line.
				Rect msgRect = DisplayLabel(bgX, bgY, PosTranslator.GetValue(saveElements.messageMap[messageKey][0]), darkBlueColor, 20, TextAnchor.UpperLeft, false, false, true, 980*scaleFactor);
				bgY = msgRect.yMax + textureSpacing;
				
				interfaceFont = oldFont;
				divider = DisplayOffsetTexture(messagesDivider, bgX, bgY);
				bgY = divider.yMax + textureSpacing;
				
				// The whole row between the previous divider and this one is one button that opens
				// the thread.
				Rect buttonRect = new Rect(bgX, height, divider.width, divider.y - height);
				if(maskRect.Contains(mousePos) && buttonRect.Contains(mousePos-offset)) {
					PosUiHotspots.DrawHotspotBackground(buttonRect, 2);
					if(InterpretButton(buttonRect, offset)) {
						currentMessageContact = messageKey;
					}
				}
			}
		} else {
			// Thread mode draws messages newest first, the order they are stored in.
			interfaceFont = wideMediumFont;
			float fromX = bgX;
			// Outgoing bubbles are shifted right by the width difference of the two bubble
			// textures, so both kinds end at the same right edge.
			float toX = bgX + (messagesFrom.width - messagesTo.width) * scaleFactor;
			
			IList<string> messages = saveElements.messageMap[currentMessageContact];
			IList<bool> messageParities = saveElements.messageParityMap[currentMessageContact];
			for(int i=0; i<messages.Count; i++) {
				Rect messageBubbleRect = new Rect(0, 0, 0, 0);
				float wordWrapWidth = 980 * scaleFactor;
				// A true parity marks a message sent by the player, drawn in the narrower outgoing
				// bubble with an 800-unit wrap width instead of 980.
				if(messageParities[i]) {
					messageBubbleRect = DisplayOffsetTexture(messagesTo, toX, bgY);
					wordWrapWidth = 800 * scaleFactor;
				} else {
					messageBubbleRect = DisplayOffsetTexture(messagesFrom, fromX, bgY);
				}
				
				Color messageBubbleColor = greyColor;
				// Only the newest message is drawn in white; older ones are grey.
				if(i == 0) {
					messageBubbleColor = Color.white;
				}
				DisplayLabel(messageBubbleRect.x + 40*scaleFactor, messageBubbleRect.y + 46*scaleFactor, PosTranslator.GetValue(messages[i]), messageBubbleColor, 20, TextAnchor.UpperLeft, false, true, true, wordWrapWidth);
				
				bgY = messageBubbleRect.yMax + textureSpacing;
			}
			
			// Shows the call/text button of the first available contact whose third name part
			// equals the thread key.
			foreach(CellphoneContact cellphoneContact in cellphoneContacts) {
				if((cellphoneContact.name.Split('_'))[2].Equals(currentMessageContact) && cellphoneContact.IsAvailable()) {
					DrawCallText(fromX, bgY, maskRect, offset, cellphoneContact);
					break;
				}
			}
			
			interfaceFont = oldFont;
		}
		leftFullHeight = bgY;
		
		GUI.EndScrollView();
		
		GUI.DrawTexture(backgroundRect, messagesBG);
		
		interfaceFont = wideMediumFont;
		// The header names the open thread or prompts to pick one.
		if(currentMessageContact == string.Empty) {
			DisplayLabel(maskRect.x+bgX, backgroundRect.y+215*scaleFactor, "MessagesScreen_SelectMessage", greenColor, 20, TextAnchor.UpperLeft, false, false);
		} else {
			DisplayLabel(maskRect.x+bgX, backgroundRect.y+215*scaleFactor, currentMessageContact, greenColor, 20, TextAnchor.UpperLeft, false, false);
		}
		
		interfaceFont = oldFont;
		
		if(heightInitialized) {
			interfaceFont = wideMediumFont;
			if(leftScrollPosition.y > 0) {
				DisplayOffsetTexture(scrollUp, backgroundRect.x+1360*scaleFactor, backgroundRect.y+240*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+275*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			if(leftScrollPosition.y < 1) {
				DisplayOffsetTexture(scrollDown, backgroundRect.x+1360*scaleFactor, backgroundRect.y+730*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+690*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// Hook called when a hint page is added: pages from bag 1 mark their hints category as new,
	/// and pages from bag 9 rebuild the dossiers and may prompt for analysis.
	/// </summary>
	public void CheckDossier(HintPage hintPage, bool promptDossier) {
		PosMoeSaveElementsObject saveElements = GetSaveElements();
		// Removing the category from the viewed list makes it draw as unread again.
		if(hintPage.bagIndex == 1) {
			if(saveElements.viewedHintCategories.Contains(hintPage.GetCategory())) {
				saveElements.viewedHintCategories.Remove(hintPage.GetCategory());
			}
			if(saveElements.hintsEnabled && PosPrefsManager.GetGameplayHints()) {
				saveElements.hintAlert = true;
				(LogicManager.InterfaceManager.MenuBar as PosMoeMenuBar).BlinkCellphone("HintAlert");
			}
		}
		
		// Bag 9 is the hint book SetupDossier reads, so the dossier pages are rebuilt before
		// checking progress.
		if(hintPage.bagIndex == 9) {
			DossierPage curPage = SetupDossier(hintPage);
			string dossierKey = GetDossierKey(hintPage);
			if(saveElements.viewedDossiers.Contains(dossierKey)) {
				saveElements.viewedDossiers.Remove(dossierKey);
			}
			saveElements.dossierAlert = true;
			// curPage is non-null only when this page was a DataPoint; the rest applies only to
			// puzzles not yet solved.
			if(curPage != null && !PosScript.GetGlobalBool("Analysis_" + curPage.PuzzleName + "_IsSolved")) {
				if(curPage.UnderTitle != null && curPage.MaxDataPoints > 0) {
					// Share of data points found: 3 of 6 gives 0.5 and starts the first prompt, 6
					// of 6 gives 1 and starts the second, 2 of 6 only blinks and plays the sound.
					// Prompts run only when promptDossier is true and each sets a 9-second pulse.
					float progress = curPage.DataPoints.Count * 1.0f / curPage.MaxDataPoints;
					if(progress == 1){
						if(promptDossier) {
							blinkDossierTime = 9;
							CallSubroutine("Analysis_" + curPage.PuzzleName + "_Prompt2");
						}
					} else if(progress >= 0.5f) {
						if(promptDossier) {
							this.blinkDossierTime = 9;
							CallSubroutine("Analysis_" + curPage.PuzzleName + "_Prompt1");
						}
					}
					(LogicManager.InterfaceManager.MenuBar as PosMoeMenuBar).BlinkCellphone("DataPointAlert");
					PlayAudioClip(dataPointSFX);
				}
			} else {
				// Other pages only blink the menu bar when they are an Abstract page; this split
				// throws if the key has no part after the dossier key.
				int catIndex = hintPage.GetCategoryKey().LastIndexOf("Dossier_") + "Dossier_".Length;
				string[] categoryArray = hintPage.GetCategoryKey().Substring(catIndex).Split('_');
				string analysisType = categoryArray[1];
				if(analysisType.Equals("Abstract")) {
					(LogicManager.InterfaceManager.MenuBar as PosMoeMenuBar).BlinkCellphone("DossierAlert");
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the text between the last Dossier_ marker and the next underscore: for a key ending
	/// in Dossier_Alpha_Abstract the result is Alpha. If the marker is absent LastIndexOf gives -1,
	/// so parsing starts at index 7.
	/// </summary>
	private string GetDossierKey(HintPage hintPage) {
		int catIndex = hintPage.GetCategoryKey().LastIndexOf("Dossier_") + "Dossier_".Length;
		string[] categoryArray = hintPage.GetCategoryKey().Substring(catIndex).Split('_');
		return categoryArray[0];
	}
	
	/// <summary>
	/// Rebuilds dossierPages from hint book 9 and returns the page holding the DataPoint whose uuid
	/// matches comparisonPage, or null when no such DataPoint exists.
	/// </summary>
	private DossierPage SetupDossier(HintPage comparisonPage = null) {
		List<HintPage> hintPages = PosScript.GetHintBook(9);
		// The hint book list is reversed before grouping, so pages are processed in the opposite
		// of the order returned.
		hintPages.Reverse();
		// Clearing the open page means any rebuild returns the dossier screen to its folder grid.
		currentDossierPage = null;
		DossierPage target = null;
		dossierPages.Clear();
		
		Dictionary<string, DossierPage> pageDict = new Dictionary<string, DossierPage>();
		
		foreach(HintPage hintPage in hintPages) {
			// After the last Dossier_ marker, part 0 is the dossier key and part 1 the entry kind;
			// part 1 must exist or the index throws.
			int catIndex = hintPage.GetCategoryKey().LastIndexOf("Dossier_") + "Dossier_".Length;
			string[] categoryArray = hintPage.GetCategoryKey().Substring(catIndex).Split('_');
			
			string analysisType = categoryArray[0];
			// Pages for keys missing from the dossier XML are skipped entirely.
			if(!dossierMetadataDict.ContainsKey(analysisType)) {
				continue;
			}
			string underTitle = categoryArray[1];
			string title = hintPage.GetCategory();
			DossierPage dossierPage;
			// Pages are grouped by hint category title, the first page of a title creating its
			// DossierPage from that key's metadata.
			if(!pageDict.ContainsKey(title)) {
				dossierPage = new DossierPage();
				dossierPage.Title = title;
				dossierPage.Image = dossierMetadataDict[analysisType].image;
				dossierPage.FolderOn = dossierMetadataDict[analysisType].folderOn;
				dossierPage.FolderOff = dossierMetadataDict[analysisType].folderOff;
				dossierPage.MaxDataPoints = dossierMetadataDict[analysisType].maxDataPoints;
				dossierPage.PuzzleName = analysisType;
				dossierPage.dossierType = dossierMetadataDict[analysisType].dossierType;
				// The unlock list object is shared with the metadata entry, not copied.
				dossierPage.UnlockVariables = dossierMetadataDict[analysisType].unlockVariables;
				dossierPage.SubroutineName = dossierMetadataDict[analysisType].subroutineName;
				pageDict.Add(title, dossierPage);
				dossierPages.Add(dossierPage);
			} else {
				dossierPage = pageDict[title];
			}
			
			// Abstract sets the subtitle from the page's first answer; a later Abstract page for
			// the same title overwrites it.
			if(underTitle.Equals("Abstract")) {
				dossierPage.UnderTitle = hintPage.GetAllAnswers()[0];
			} else if(underTitle.StartsWith("Section")) {
				// Sections are inserted at the front, so they end up in reverse of processing
				// order.
				dossierPage.SectionTitles.Insert(0, hintPage.GetQuestion());
				dossierPage.SectionSummaries.Insert(0, hintPage.GetAllAnswers()[0]);
			} else if(underTitle == "DataPoint") {
				AnalysisDataPoint analysisDataPoint = new AnalysisDataPoint();
				// The data point key is the second-to-last underscore part of the question key:
				// A_B_C_D yields C. A key with no underscore makes the index -1 and throws.
				string[] dataPointK = (hintPage.GetQuestionKey().Split('_'));
				analysisDataPoint.Key = dataPointK[dataPointK.Length-2];
				analysisDataPoint.Content = hintPage.GetAllAnswers()[0];
				dossierPage.DataPoints.Add(analysisDataPoint);
				
				// The match is checked only on DataPoint pages, so only those can be returned.
				if(comparisonPage != null && hintPage.uuid == comparisonPage.uuid) {
					target = dossierPage;
				}
			}
		}
		return target;
	}
	
	/// <summary>
	/// Folder grid of dossiers, four per row; clicking a folder opens its detail page.
	/// </summary>
	private void DrawDossierScreen() {
		Rect maskRect = new Rect(backgroundRect.x+165*scaleFactor, backgroundRect.y+260*scaleFactor, 1290*scaleFactor, 445*scaleFactor);
		
		bool heightInitialized = true;
		if(leftFullHeight < maskRect.height) {
			heightInitialized = false;
			leftFullHeight = maskRect.height;
		}
		
		SetScrollbarStyle();
		
		leftScrollPosition = PosGuiLayers.ScrollFromInput(maskRect, leftScrollPosition, leftFullHeight);
		Vector2 newLeftScrollPosition = GUI.BeginScrollView(maskRect, leftScrollPosition, new Rect(0, 0, 1090*scaleFactor, leftFullHeight));
		if(!leftScrollPosition.Equals(newLeftScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
			if(isMouseUp || isMouseDown || isMouseHeldDown) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				leftScrollPosition = newLeftScrollPosition;
			}
		}
		
		UnsetScrollbarStyle();
		
		float xSpacing = 40 * scaleFactor;
		float ySpacing = 30 * scaleFactor;
		
		float bgX = 0;
		float bgY = ySpacing;
		Vector2 offset = new Vector2(maskRect.x, maskRect.y)-leftScrollPosition;
		
		float dossierFolderWidth = dossierFolder.width * scaleFactor;
		float dossierFolderHeight = dossierFolder.height * scaleFactor;
		int numPerRow = 0;
		foreach(DossierPage dossierPage in dossierPages) {
			// A dossier shows up only once its Abstract page has supplied a non-empty UnderTitle.
			if(dossierPage.UnderTitle == null || dossierPage.UnderTitle == string.Empty) {
				continue;
			}
			
			//Central folder rect, for buttons and labels.
			Rect folderRect = new Rect(bgX, bgY, dossierFolderWidth, dossierFolderHeight);
			bgX = folderRect.xMax + xSpacing;
			
			// Hovered folders draw their on texture; the off texture is drawn otherwise, and
			// either is skipped when null.
			if(maskRect.Contains(mousePos) && folderRect.Contains(mousePos-offset)) {
				if(dossierPage.FolderOn != null) {
					GUI.DrawTexture(folderRect, dossierPage.FolderOn);
				}
				
				// Opening a folder marks it viewed, resets the detail scroll, sets its unlock
				// globals, and starts its subroutine.
				if(InterpretButton(folderRect, offset)) {
					if(!saveElements.viewedDossiers.Contains(dossierPage.PuzzleName)) {
						saveElements.viewedDossiers.Add(dossierPage.PuzzleName);
					}
					
					currentDossierPage = dossierPage;
					rightScrollPosition = new Vector2(0f, 0f);
					
					foreach(string unlockVariable in currentDossierPage.UnlockVariables) {
						PosScript.SetGlobalBool(unlockVariable, true);
					}
					CallSubroutine(currentDossierPage.SubroutineName);
					
					// Person dossiers with every data point collected show the analyze tutorial,
					// which ShowTutorial shows at most once per save.
					if (currentDossierPage.dossierType == DossierType.Person && currentDossierPage.MaxDataPoints == currentDossierPage.DataPoints.Count) {
						ShowTutorial("DossierScreen_AnalyzeTutorial");
					}
				}
			} else if(dossierPage.FolderOff != null) {
				GUI.DrawTexture(folderRect, dossierPage.FolderOff);
			}
			
			//Drawing the folder frame.
			GUI.DrawTexture(folderRect, dossierFolder);
			
			interfaceFont = narrowFont;
			Rect folderTextRect = DisplayLabel(folderRect.center.x, folderRect.yMax + 10*scaleFactor, AllCaps(dossierPage.Title), veryPaleBlueColor, 40, TextAnchor.UpperCenter, true, false);
			interfaceFont = oldFont;
			
			DisplayOffsetTexture(dossierArrow, folderRect.x + 190*scaleFactor, folderRect.y + 125*scaleFactor);
			
			// Folders not yet opened carry an alert badge.
			if(!saveElements.viewedDossiers.Contains(dossierPage.PuzzleName)) {
				DrawAlert(folderRect);
			}
			
			//Generation.
			numPerRow++;
			// After the fourth folder the next row starts below this folder's title label.
			if(numPerRow == 4) {
				numPerRow = 0;
				bgX = 0;
				bgY = folderTextRect.yMax + ySpacing;
			}
			
			// Content height is the bottom of the last drawn label plus spacing; with no folders
			// it keeps the mask height.
			leftFullHeight = folderTextRect.yMax + ySpacing;
		}
		
		GUI.EndScrollView();
		
		GUI.DrawTexture(backgroundRect, dossierBG);
		
		interfaceFont = wideMediumFont;
		DisplayLabel(backgroundRect.x+180*scaleFactor, backgroundRect.y+215*scaleFactor, "DossierScreen_SelectFolder", greenColor, 20, TextAnchor.UpperLeft, false, false);
		interfaceFont = oldFont;
		
		if(heightInitialized) {
			interfaceFont = wideMediumFont;
			if(leftScrollPosition.y > 0) {
				DisplayOffsetTexture(scrollUp, backgroundRect.x+1360*scaleFactor, backgroundRect.y+240*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+275*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			if(leftScrollPosition.y < 1) {
				DisplayOffsetTexture(scrollDown, backgroundRect.x+1360*scaleFactor, backgroundRect.y+730*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+690*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// Detail page: image, title and analyze state on the left, with a scrolling column of header,
	/// sections and data points on the right. Requires currentDossierPage to be non-null.
	/// </summary>
	private void DrawDossierDetailScreen() {
		DossierPage dossierPage = currentDossierPage;
		
		//The image at top-left with its border.
		float dossierImageWidth = dossierImageBorder.width * scaleFactor;
		float dossierImageHeight = dossierImageBorder.height * scaleFactor;
		Rect dossierImageRect = new Rect(backgroundRect.x+175*scaleFactor, backgroundRect.y+220*scaleFactor, dossierImageWidth, dossierImageHeight);
		
		if(dossierPage.Image != null) {
			GUI.DrawTexture(dossierImageRect, dossierPage.Image);
		}
		GUI.DrawTexture(dossierImageRect, dossierImageBorder);
		
		//The dossier's title centered just under the image.
		interfaceFont = narrowFont;
		Rect dossierTitleRect = DisplayLabel(dossierImageRect.center.x, dossierImageRect.yMax + 15*scaleFactor, AllCaps(dossierPage.Title), veryPaleBlueColor, 38, TextAnchor.UpperCenter, true, false);
		interfaceFont = oldFont;
		
		// The analyze area appears only for Person or Item dossiers whose IsSolvable global is
		// true.
		if(dossierPage.dossierType != DossierType.Generic && PosScript.GetGlobalBool("Analysis_" + dossierPage.PuzzleName + "_IsSolvable")) {
			if(!PosScript.GetGlobalBool("Analysis_" + dossierPage.PuzzleName + "_IsSolved")) {
				Color remColor = GUI.color;
				if(blinkDossierTime > 0) {
					// Pulse alpha ranges from 0.5 to 1: sin of -1 gives (0 * 0.5 + 0.5) = 0.5 and
					// sin of 1 gives (1 * 0.5 + 0.5) = 1.
					float alpha = Mathf.Clamp01(((Mathf.Sin(Time.time * 2) * 0.5f + 0.5f) * 0.5f + 0.5f));
					GUI.color = new Color(remColor.r, remColor.g, remColor.b, alpha);
				}
				float analyzeButtonWidth = dossierAnalyzeOn.width * scaleFactor;
				float analyzeButtonHeight = dossierAnalyzeOn.height * scaleFactor;
				Rect analyzeButtonRect = new Rect(dossierImageRect.center.x - analyzeButtonWidth / 2, dossierImageRect.yMax - analyzeButtonHeight - 10 * scaleFactor, analyzeButtonWidth, analyzeButtonHeight);
				
				if(analyzeButtonRect.Contains(mousePos)) {
					GUI.DrawTexture(analyzeButtonRect, dossierAnalyzeOn);
					// Analyzing closes the phone first, then opens the item or people analysis for
					// this puzzle.
					if(InterpretButton(analyzeButtonRect)) {
						Dismiss();
						if(dossierPage.dossierType == DossierType.Item) {
							PosMoeItemAnalysis.Create().Show(dossierPage.PuzzleName);
						} else {
							// With MaxDataPoints of 0 this float division gives NaN or infinity
							// rather than throwing.
							float progress = dossierPage.DataPoints.Count * 1.0f / dossierPage.MaxDataPoints;
							PosMoePeopleAnalysis.Create().Show(dossierPage.PuzzleName, dossierPage.DataPoints, progress);
						}
					}
				} else {
					GUI.DrawTexture(analyzeButtonRect, dossierAnalyzeOff);
				}
				
				interfaceFont = narrowFont;
				DisplayLabel(analyzeButtonRect.center.x, analyzeButtonRect.center.y + 8*scaleFactor, "DossierScreen_Analyze", greenColor, 34, TextAnchor.MiddleCenter, true, true);
				interfaceFont = oldFont;
				
				// Restores the tint changed for pulsing so later drawing is unaffected.
				GUI.color = remColor;
			} else {
				// Solved dossiers show a static completed badge in place of the button.
				float analyzeButtonWidth = dossierAnalyzeComplete.width * scaleFactor;
				float analyzeButtonHeight = dossierAnalyzeComplete.height * scaleFactor;
				Rect analyzeButtonRect = new Rect(dossierImageRect.center.x - analyzeButtonWidth / 2, dossierImageRect.yMax - analyzeButtonHeight - 2 * scaleFactor, analyzeButtonWidth, analyzeButtonHeight);
				
				GUI.DrawTexture(analyzeButtonRect, dossierAnalyzeComplete);
				
				interfaceFont = narrowFont;
				DisplayLabel(analyzeButtonRect.center.x, analyzeButtonRect.center.y + 8*scaleFactor, "DossierScreen_Solved", greenColor, 34, TextAnchor.MiddleCenter, true, true);
				interfaceFont = oldFont;
			}
		}
		
		//The analysis facts that you can read.
		Rect maskRect = new Rect(backgroundRect.x+500*scaleFactor, backgroundRect.y+210*scaleFactor, 945*scaleFactor, 510*scaleFactor);
		
		// Same clamp-and-measure pattern as the other lists; arrows appear only when the column
		// was taller than the mask last frame.
		bool heightInitialized = true;
		if(rightFullHeight < maskRect.height) {
			heightInitialized = false;
			rightFullHeight = maskRect.height;
		}
		
		float backgroundWidth = 775*scaleFactor;
		float detailWrapWidth = 725*scaleFactor;
		
		SetScrollbarStyle();
		
		rightScrollPosition = PosGuiLayers.ScrollFromInput(maskRect, rightScrollPosition, rightFullHeight);
		Vector2 newRightScrollPosition = GUI.BeginScrollView(maskRect, rightScrollPosition, new Rect(0, 0, backgroundWidth, rightFullHeight));
		if(!rightScrollPosition.Equals(newRightScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
			if(isMouseUp || isMouseDown || isMouseHeldDown) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				rightScrollPosition = newRightScrollPosition;
			}
		}
		
		UnsetScrollbarStyle();
		
		float xSpacing = 25 * scaleFactor;
		float ySpacing = 20 * scaleFactor;
		
		float bgX = xSpacing;
		float bgY = ySpacing;
		
		// Header bar: a fixed label, a vertical divider placed after the label's measured width,
		// then the dossier subtitle.
		Rect dossierHeaderBarRect = DisplayOffsetTexture(dossierHeaderBar, 0, bgY);
		interfaceFont = narrowFont;
		Rect outcomeTitleRect = DisplayLabel(dossierHeaderBarRect.x+35*scaleFactor, dossierHeaderBarRect.center.y + 8*scaleFactor, "DossierScreen_SellerClient", veryPaleBlueColor, 34, TextAnchor.MiddleLeft, false, true);
		Rect dossierVerticalDividerRect = DisplayVerticallyCenteredTexture(dossierVerticalDivider, outcomeTitleRect.xMax + 20 * scaleFactor, dossierHeaderBarRect.center.y);
		interfaceFont = wideMediumFont;
		DisplayLabel(dossierVerticalDividerRect.xMax + 20 * scaleFactor, dossierHeaderBarRect.center.y, dossierPage.UnderTitle, darkBlueColor, 18, TextAnchor.MiddleLeft, false, true);
		interfaceFont = oldFont;
		
		bgY += dossierHeaderBarRect.height + ySpacing;
		
		Rect dossierHorizontalDividerRect = DisplayOffsetTexture(dossierHorizontalDivider, 0, bgY);
		bgY += dossierHorizontalDividerRect.height + ySpacing;
		
		// Each section is a title, a wrapped summary and a divider, with the lists read in
		// parallel by index.
		for(int i=0; i<dossierPage.SectionTitles.Count; i++) {
			interfaceFont = narrowFont;
			Rect sectionTitleRect = DisplayLabel(bgX, bgY, dossierPage.SectionTitles[i], veryPaleBlueColor, 32, TextAnchor.UpperLeft, false, false);
			bgY += sectionTitleRect.height;
			
			interfaceFont = wideMediumFont;
			Rect sectionSummaryRect = DisplayLabel(bgX, bgY, dossierPage.SectionSummaries[i], darkBlueColor, 18, TextAnchor.UpperLeft, false, false, true, detailWrapWidth);
			bgY += sectionSummaryRect.height + ySpacing;
			interfaceFont = oldFont;
			
			dossierHorizontalDividerRect = DisplayOffsetTexture(dossierHorizontalDivider, 0, bgY);
			bgY += dossierHorizontalDividerRect.height + ySpacing;
		}
		
		string dataPointFraction = string.Empty;
		// Only Person dossiers list their data points with a found/total count such as 3/6.
		if(dossierPage.dossierType == DossierType.Person) {
			dataPointFraction = dossierPage.DataPoints.Count + "/" + dossierPage.MaxDataPoints;
			
			interfaceFont = narrowFont;
			Rect dataPointsTitleRect = DisplayLabel(bgX, bgY, PosTranslator.GetValue("GUI_Cellphone_DossierScreen_DataPointsHeader") + " (" + dataPointFraction + ")", veryPaleBlueColor, 32, TextAnchor.UpperLeft, false, false);
			bgY += dataPointsTitleRect.height;
			
			interfaceFont = wideMediumFont;
			foreach(AnalysisDataPoint analysisDataPoint in dossierPage.DataPoints) {
				Rect dataPointRect = DisplayLabel(bgX, bgY, "• " + analysisDataPoint.Content, greenColor, 18, TextAnchor.UpperLeft, false, false, true, detailWrapWidth);
				bgY += dataPointRect.height + ySpacing / 4;
			}
			interfaceFont = oldFont;
		}
		
		// Two extra spacings of padding below the last entry.
		rightFullHeight = bgY + ySpacing * 2;
		
		GUI.EndScrollView();
		
		GUI.DrawTexture(backgroundRect, dossierDetailBG);
		
		// The count is repeated under the image, outside the scroll view, so it stays visible
		// while scrolling.
		if(dataPointFraction != string.Empty) {
			interfaceFont = narrowFont;
			DisplayLabel(dossierImageRect.center.x, dossierTitleRect.yMax, PosTranslator.GetValue("GUI_Cellphone_DossierScreen_DataPointsHeader") + " - " + dataPointFraction, veryPaleBlueColor, 32, TextAnchor.UpperCenter, true, false);
			interfaceFont = oldFont;
		}
		
		if(heightInitialized) {
			interfaceFont = wideMediumFont;
			if(rightScrollPosition.y > 0) {
				DisplayOffsetTexture(scrollUp, backgroundRect.x+1360*scaleFactor, backgroundRect.y+240*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+275*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			if(rightScrollPosition.y < 1) {
				DisplayOffsetTexture(scrollDown, backgroundRect.x+1360*scaleFactor, backgroundRect.y+730*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+690*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// Browser: available topics on the left with unread ones first, and the selected topic's
	/// title, image and caption on the right.
	/// </summary>
	private void DrawBrowserScreen() {
		Rect leftMaskRect = new Rect(backgroundRect.x+175*scaleFactor, backgroundRect.y+290*scaleFactor, 590*scaleFactor, 420*scaleFactor);
		
		// The topic list clamps its height but never shows scroll arrows; only the detail pane
		// does.
		if(leftFullHeight < leftMaskRect.height) {
			leftFullHeight = leftMaskRect.height;
		}
		
		SetScrollbarStyle();
		
		leftScrollPosition = PosGuiLayers.ScrollFromInput(leftMaskRect, leftScrollPosition, leftFullHeight);
		Vector2 newScrollPosition = GUI.BeginScrollView(leftMaskRect, leftScrollPosition, new Rect(0, 0, 543*scaleFactor, leftFullHeight));
		if(!leftScrollPosition.Equals(newScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
			if(isMouseUp || isMouseDown || isMouseHeldDown) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				leftScrollPosition = newScrollPosition;
			}
		}
		
		UnsetScrollbarStyle();
		
		float searchResultWidth = topicSelect.width * scaleFactor;
		float searchResultHeight = topicSelect.height * scaleFactor;
		
		float textureSpacing = 15 * scaleFactor;
		float bgY = textureSpacing;
		Vector2 offset = new Vector2(leftMaskRect.x, leftMaskRect.y)-leftScrollPosition;
		
		// Pass 0 skips viewed topics and pass 1 skips unviewed ones, so new topics are listed
		// above read ones.
		for(int viewPass=0; viewPass<2; viewPass++) {
			foreach(SearchResult searchResult in browserTopics) {
				if(searchResult.IsAvailable()) {
					if((viewPass == 0) == saveElements.viewedBrowserTopics.Contains(searchResult.name)) {
						continue;
					}
					
					Rect searchResultRect = new Rect(0, bgY, searchResultWidth, searchResultHeight);
					
					if(currentBrowserTopic != null && searchResult == currentBrowserTopic) {
						GUI.DrawTexture(searchResultRect, topicSelect);
					}
					
					Color searchResultColor = veryPaleBlueColor;
					// Read topics are drawn darker.
					if(saveElements.viewedBrowserTopics.Contains(searchResult.name)) {
						searchResultColor = darkBlueColor;
					}
					
					interfaceFont = narrowFont;
					DisplayLabel(20 * scaleFactor, bgY + 18*scaleFactor, searchResult.name, searchResultColor, 36, TextAnchor.UpperLeft, false, false);
					interfaceFont = oldFont;
					
					// Selecting a topic marks it read and starts its subroutine when it has one.
					if(leftMaskRect.Contains(mousePos) && InterpretButton(searchResultRect, offset)) {
						currentBrowserTopic = searchResult;
						
						if(!saveElements.viewedBrowserTopics.Contains(currentBrowserTopic.name)) {
							saveElements.viewedBrowserTopics.Add(currentBrowserTopic.name);
						}
						if (searchResult.subroutineName != null)
						{
							CallSubroutine(searchResult.subroutineName);
						}
					}
					
					bgY += searchResultHeight;
				}
			}
		}
		
		leftFullHeight = bgY;
		
		GUI.EndScrollView();
		
		// Stays false unless a non-dummy topic is shown, so the arrows refer only to the detail
		// pane.
		bool heightInitialized = false;
		if(currentBrowserTopic != null) {
			// Dummy topics replace the detail pane with a single message.
			if(currentBrowserTopic.isDummy) {
				interfaceFont = narrowFont;
				DisplayLabel(backgroundRect.x+1050*scaleFactor, backgroundRect.y+510*scaleFactor, "BrowserScreen_TooManyResults", veryPaleBlueColor, 44, TextAnchor.MiddleCenter, true, true);
				interfaceFont = oldFont;
			} else {
				Rect rightMaskRect = new Rect(backgroundRect.x+810*scaleFactor, backgroundRect.y+230*scaleFactor, 640*scaleFactor, 480*scaleFactor);
				heightInitialized = true;
				if(rightFullHeight < rightMaskRect.height) {
					heightInitialized = false;
					rightFullHeight = rightMaskRect.height;
				}
				
				SetScrollbarStyle();
				
				float rightSearchResultWidth = 500*scaleFactor;
				
				rightScrollPosition = PosGuiLayers.ScrollFromInput(rightMaskRect, rightScrollPosition, rightFullHeight);
				newScrollPosition = GUI.BeginScrollView(rightMaskRect, rightScrollPosition, new Rect(0, 0, rightSearchResultWidth, rightFullHeight));
				if(!rightScrollPosition.Equals(newScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
					if(isMouseUp || isMouseDown || isMouseHeldDown) {
						cursorManager.EnableHoverGUIFlag(gameObject);
						rightScrollPosition = newScrollPosition;
					}
				}
				
				UnsetScrollbarStyle();
				
				textureSpacing = 15 * scaleFactor;
				
				interfaceFont = narrowFont;
				Rect labelRect = DisplayLabel(0, textureSpacing, currentBrowserTopic.name, veryPaleBlueColor, 44, TextAnchor.UpperLeft, false, false);
				bgY = labelRect.yMax + 5*scaleFactor;
				
				if(currentBrowserTopic.image != null) {
					Texture2D searchImage = currentBrowserTopic.image;
					// Images are centered on the pane's 500-unit content width and drawn at their
					// scaled native size.
					Rect topicRect = DisplayHorizontallyCenteredTexture(searchImage, rightSearchResultWidth/2, bgY);
					bgY = topicRect.yMax + 10 * scaleFactor;
				}
				
				// The caption may switch to the alternate text while the alternate variable is
				// set; empty captions are skipped.
				string caption = currentBrowserTopic.GetCaption();
				if(caption != null && caption != string.Empty) {
					interfaceFont = wideMediumFont;
					Rect captionRect = DisplayLabel(0, bgY, caption, darkBlueColor, 18, TextAnchor.UpperLeft, false, false, true, rightSearchResultWidth);
					
					bgY = captionRect.yMax + 30 * scaleFactor;
				}
				
				interfaceFont = oldFont;
				rightFullHeight = bgY;
				
				GUI.EndScrollView();
			}
		}
		
		GUI.DrawTexture(backgroundRect, browserBackground);
		
		interfaceFont = narrowFont;
		
		DisplayLabel(backgroundRect.x+193*scaleFactor, backgroundRect.y+230*scaleFactor, "Topics", veryPaleBlueColor, 40, TextAnchor.UpperLeft, false, false);
		
		interfaceFont = wideFont;
		DisplayLabel(backgroundRect.x+608*scaleFactor, backgroundRect.y+235*scaleFactor, "NewData", veryPaleBlueColor, 14, TextAnchor.UpperLeft, false, false);
		interfaceFont = oldFont;
		
		if(heightInitialized) {
			interfaceFont = wideMediumFont;
			if(rightScrollPosition.y > 0) {
				DisplayOffsetTexture(scrollUp, backgroundRect.x+1360*scaleFactor, backgroundRect.y+240*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+275*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			if(rightScrollPosition.y < 1) {
				DisplayOffsetTexture(scrollDown, backgroundRect.x+1360*scaleFactor, backgroundRect.y+730*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+690*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// Groups every hint page into categories and titles in first-seen order after reversing the
	/// list; each title collects the question text of its pages.
	/// </summary>
	private void InitHints() {
		Dictionary<string, HintCategory> hintCategoryMap = new Dictionary<string, HintCategory>();
		hintCategories.Clear();
		
		List<HintPage> hintPages = PosScript.GetHintBook();
		hintPages.Reverse();
		
		foreach(HintPage hintPage in hintPages) {
			HintCategory curCategory;
			if(!hintCategoryMap.ContainsKey(hintPage.GetCategory())) {
				curCategory = new HintCategory();
				curCategory.category = hintPage.GetCategory();
				hintCategoryMap.Add(curCategory.category, curCategory);
				hintCategories.Add(curCategory);
			} else {
				curCategory = hintCategoryMap[hintPage.GetCategory()];
			}
			
			if(!curCategory.titles.Contains(hintPage.GetTitle())) {
				curCategory.titles.Add(hintPage.GetTitle());
				curCategory.answerMap.Add(hintPage.GetTitle(), new List<string>());
			}
			
			// Duplicate pages under one title add their text again, since only titles are
			// de-duplicated.
			curCategory.answerMap[hintPage.GetTitle()].Add(hintPage.GetQuestion());
		}
	}
	
	/// <summary>
	/// Hints: category list on the left and the chosen category's titles and lines on the right.
	/// The list appears only while hints are enabled in the save and in the preferences.
	/// </summary>
	private void DrawHintsScreen() {
		Rect leftMaskRect = new Rect(backgroundRect.x+175*scaleFactor, backgroundRect.y+290*scaleFactor, 590*scaleFactor, 420*scaleFactor);
		
		if(leftFullHeight < leftMaskRect.height) {
			leftFullHeight = leftMaskRect.height;
		}
		
		SetScrollbarStyle();
		
		leftScrollPosition = PosGuiLayers.ScrollFromInput(leftMaskRect, leftScrollPosition, leftFullHeight);
		Vector2 newScrollPosition = GUI.BeginScrollView(leftMaskRect, leftScrollPosition, new Rect(0, 0, 543*scaleFactor, leftFullHeight));
		if(!leftScrollPosition.Equals(newScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
			if(isMouseUp || isMouseDown || isMouseHeldDown) {
				cursorManager.EnableHoverGUIFlag(gameObject);
				leftScrollPosition = newScrollPosition;
			}
		}
		
		UnsetScrollbarStyle();
		
		float searchResultWidth = topicSelect.width * scaleFactor;
		float searchResultHeight = topicSelect.height * scaleFactor;
		
		float textureSpacing = 15 * scaleFactor;
		float bgY = textureSpacing;
		Vector2 offset = new Vector2(leftMaskRect.x, leftMaskRect.y)-leftScrollPosition;
		
		HintCategory rightDetailCategory = null;
		
		if(saveElements.hintsEnabled == true && PosPrefsManager.GetGameplayHints()) {
			foreach(HintCategory hintCategory in hintCategories) {
				Rect searchResultRect = new Rect(0, bgY, searchResultWidth, searchResultHeight);
				
				// The saved category name selects the highlighted row, so the choice persists
				// across openings.
				if(saveElements.currentHintCategoryName != string.Empty && hintCategory.category == saveElements.currentHintCategoryName) {
					GUI.DrawTexture(searchResultRect, topicSelect);
					rightDetailCategory = hintCategory;
				}
				
				Color searchResultColor = veryPaleBlueColor;
				if(saveElements.viewedHintCategories.Contains(hintCategory.category)) {
					searchResultColor = darkBlueColor;
				}
				
				interfaceFont = narrowFont;
				DisplayLabel(20 * scaleFactor, bgY + 18*scaleFactor, hintCategory.category, searchResultColor, 36, TextAnchor.UpperLeft, false, false);
				interfaceFont = oldFont;
				
				if(leftMaskRect.Contains(mousePos) && InterpretButton(searchResultRect, offset)) {
					saveElements.currentHintCategoryName = hintCategory.category;
					rightDetailCategory = hintCategory;
					if(!saveElements.viewedHintCategories.Contains(hintCategory.category)) {
						saveElements.viewedHintCategories.Add(hintCategory.category);
					}
				}
				
				bgY += searchResultHeight;
			}
			
			// A saved category that no longer exists is cleared.
			if(rightDetailCategory == null) {
				saveElements.currentHintCategoryName = string.Empty;
			}
		}
		
		leftFullHeight = bgY;
		
		GUI.EndScrollView();
		
		bool heightInitialized = false;
		// The detail pane is drawn only when a category is selected.
		if(rightDetailCategory != null) {
			Rect rightMaskRect = new Rect(backgroundRect.x+810*scaleFactor, backgroundRect.y+230*scaleFactor, 640*scaleFactor, 480*scaleFactor);
			heightInitialized = true;
			if(rightFullHeight < rightMaskRect.height) {
				heightInitialized = false;
				rightFullHeight = rightMaskRect.height;
			}
			
			SetScrollbarStyle();
			
			float rightSearchResultWidth = 480*scaleFactor;
			
			rightScrollPosition = PosGuiLayers.ScrollFromInput(rightMaskRect, rightScrollPosition, rightFullHeight);
			newScrollPosition = GUI.BeginScrollView(rightMaskRect, rightScrollPosition, new Rect(0, 0, rightSearchResultWidth, rightFullHeight));
			if(!rightScrollPosition.Equals(newScrollPosition) && !waitingOnSubroutine && !overlayVisible && !usedEvent) {
				if(isMouseUp || isMouseDown || isMouseHeldDown) {
					cursorManager.EnableHoverGUIFlag(gameObject);
					rightScrollPosition = newScrollPosition;
				}
			}
			
			UnsetScrollbarStyle();
			
			textureSpacing = 15 * scaleFactor;
			
			interfaceFont = narrowFont;
			Rect labelRect = DisplayLabel(0, textureSpacing, rightDetailCategory.category, veryPaleBlueColor, 44, TextAnchor.UpperLeft, false, false);
			bgY = labelRect.yMax + 5*scaleFactor;
			
			foreach(string title in rightDetailCategory.titles) {
				interfaceFont = narrowFont;
				Rect titleRect = DisplayLabel(0, bgY, title, veryPaleBlueColor, 28, TextAnchor.UpperLeft, false, false, true, rightSearchResultWidth);
				bgY = titleRect.yMax;
				
				interfaceFont = wideMediumFont;
				foreach(string answer in rightDetailCategory.answerMap[title]) {
					Rect questionRect = DisplayLabel(0, bgY, answer, darkBlueColor, 18, TextAnchor.UpperLeft, false, false, true, rightSearchResultWidth);
					bgY = questionRect.yMax + 10 * scaleFactor;
				}
				
				bgY += 30 * scaleFactor;
			}
			
			interfaceFont = oldFont;
			rightFullHeight = bgY;
			
			GUI.EndScrollView();
		}
		
		GUI.DrawTexture(backgroundRect, hintsBackground);
		
		interfaceFont = narrowFont;
		
		DisplayLabel(backgroundRect.x+193*scaleFactor, backgroundRect.y+230*scaleFactor, "Topics", veryPaleBlueColor, 40, TextAnchor.UpperLeft, false, false);
		
		interfaceFont = wideFont;
		DisplayLabel(backgroundRect.x+608*scaleFactor, backgroundRect.y+235*scaleFactor, "NewData", veryPaleBlueColor, 14, TextAnchor.UpperLeft, false, false);
		interfaceFont = oldFont;
		
		if(heightInitialized) {
			interfaceFont = wideMediumFont;
			if(rightScrollPosition.y > 0) {
				DisplayOffsetTexture(scrollUp, backgroundRect.x+1360*scaleFactor, backgroundRect.y+240*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+275*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			if(rightScrollPosition.y < 1) {
				DisplayOffsetTexture(scrollDown, backgroundRect.x+1360*scaleFactor, backgroundRect.y+730*scaleFactor);
				DisplayLabel(backgroundRect.x+1325*scaleFactor, backgroundRect.y+690*scaleFactor, "Scroll", darkBlueColor, 14, TextAnchor.UpperRight, false, false);
			}
			
			interfaceFont = oldFont;
		}
	}
	
	/// <summary>
	/// Shows the current song's album art, artist, album, title and description with a play/pause
	/// toggle. Needs at least one song and an album image, or the index or texture access throws.
	/// </summary>
	private void DrawMusicScreen() {
		MusicSong musicSong = musicSongs[currentSong];
		
		DisplayOffsetTexture(musicSong.album.image, backgroundRect.x+420*scaleFactor, backgroundRect.y+285*scaleFactor);
		
		float labelX = backgroundRect.x+710*scaleFactor;
		
		interfaceFont = narrowFont;
		DisplayLabel(labelX, backgroundRect.y+305*scaleFactor, musicSong.artist.name, darkBlueColor, 40, TextAnchor.UpperLeft, false, false);
		
		interfaceFont = wideFont;
		DisplayLabel(labelX, backgroundRect.y+345*scaleFactor, SpaceLabel(musicSong.album.name), greyColor, 16, TextAnchor.UpperLeft, false, false);
		
		interfaceFont = wideMediumFont;
		DisplayLabel(labelX, backgroundRect.y+382*scaleFactor, musicSong.name, lightColor, 16, TextAnchor.UpperLeft, false, false);
		DisplayLabel(labelX, backgroundRect.y+410*scaleFactor, musicSong.description, greyColor, 16, TextAnchor.UpperLeft, false, false, true, 440*scaleFactor);
		
		interfaceFont = oldFont;
		
		GUI.DrawTexture(backgroundRect, musicBackground);
		
		Rect playRect = new Rect(backgroundRect.x+650*scaleFactor, backgroundRect.y+638*scaleFactor, musicPlayOn.width*scaleFactor, musicPlayOn.height*scaleFactor);
		// The button only toggles isPlaying and swaps between the play and pause textures.
		if(!isPlaying) {
			if(playRect.Contains(mousePos)) {
				GUI.DrawTexture(playRect, musicPlayOn);
				if(InterpretButton(playRect)) {
					isPlaying = true;
				}
			} else {
				GUI.DrawTexture(playRect, musicPlayOff);
			}
		} else {
			if(playRect.Contains(mousePos)) {
				GUI.DrawTexture(playRect, musicPauseOn);
				if(InterpretButton(playRect)) {
					isPlaying = false;
				}
			} else {
				GUI.DrawTexture(playRect, musicPauseOff);
			}
		}
	}

	/// <summary>
	/// Draws a 2-unit-tall line one unit below the given text rect.
	/// </summary>
	private Rect DrawWhiteUnderline(Rect textRect) {
		Rect lineRect = new Rect(textRect.x, textRect.y + textRect.height + 1f, textRect.width, 2f*scaleFactor);
		GUI.DrawTexture(lineRect, whiteUnderlineTexture);
		return lineRect;
	}

	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize) {
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
	}

	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize) {
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
	}

	/// <summary>
	/// Draws a translated label and returns its rectangle so callers can stack the next element
	/// under it. With no wrapping the width is the text's natural width; with wrapping it is
	/// wordWrapWidth and the height grows to fit.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0) {
		// Text is looked up under GUI_Cellphone_ with itself as the fallback, so callers may pass
		// either a key suffix or ready text.
		string value = PosTranslator.GetValue("GUI_Cellphone_" + text, text);
		GUIContent content = new GUIContent(value);
		GUIStyle style = new GUIStyle();
		style.alignment = textAnchor;
		style.normal.textColor = color;
		// Font size is scaled and rounded up: 40 at scale 0.75 gives 30, 22 at scale 0.6 gives 14.
		interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize * scaleFactor));
		style.wordWrap = wordWrap;
		
		float minWidth = 0;
		float maxWidth = 0;
		if(wordWrap) {
			maxWidth = wordWrapWidth;
		} else {
			style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
		}
		float height = style.CalcHeight(content, maxWidth);
		
		// Centering shifts the given point by half the measured size; the returned rect reflects
		// the shifted position.
		if(xCentered) {
			x -= maxWidth / 2f;
		}
		if(yCentered) {
			y -= height / 2f;
		}
		// LowerLeft treats y as the bottom edge, moving the label up by its full height.
		if(textAnchor == TextAnchor.LowerLeft) {
			y -= height;
		}
		
		Rect rect = new Rect(x, y, maxWidth, height);
		GUI.Label(rect, content, style);
		
		return rect;
	}

	/// <summary>
	/// Draws a texture and returns whether it was clicked this frame, using the same rules as
	/// InterpretButton.
	/// </summary>
	private bool DisplayButton(Rect buttonRect, Texture2D button) {
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect);
	}

	private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset) {
		GUI.DrawTexture(buttonRect, button);
		return InterpretButton(buttonRect, offset);
	}

	private bool InterpretButton(Rect buttonRect) {
		return InterpretButton(buttonRect, false, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, bool isOverlay) {
		return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, Vector2 offset) {
		return InterpretButton(buttonRect, false, offset);
	}

	/// <summary>
	/// Returns true on a mouse-up inside the rect when no subroutine is running, no overlay blocks
	/// it (unless isOverlay) and no earlier control used the event. A press also marks the event
	/// used, so at most one button fires per frame.
	/// </summary>
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset) {
		bool pressedButton = false;
		// offset maps scroll-view coordinates to the screen coordinates that mousePos was captured
		// in.
		Rect usedRect = new Rect(buttonRect.x+offset.x, buttonRect.y+offset.y, buttonRect.width, buttonRect.height);
		if(!waitingOnSubroutine) {
			if(isOverlay || !overlayVisible) {
				if(!usedEvent && usedRect.Contains(mousePos)) {
					// Hovering alone sets the cursor hover flag even without a click.
					cursorManager.EnableHoverGUIFlag(gameObject);
					if(isMouseUp) {
						pressedButton = true;
						usedEvent = true;
					}
				}
			}
		}
		return pressedButton;
	}

	/// <summary>
	/// Draws a texture at its scaled size centered on x, y and returns the rect.
	/// </summary>
	private Rect DisplayCenteredTexture (Texture2D texture, float x, float y) {
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		Rect rect = new Rect(x - width / 2, y - height / 2, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	/// <summary>
	/// Centers horizontally on x with y as the top edge.
	/// </summary>
	private Rect DisplayHorizontallyCenteredTexture (Texture2D texture, float x, float y) {
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		Rect rect = new Rect(x - width / 2, y, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	/// <summary>
	/// Uses x as the left edge and centers vertically on y.
	/// </summary>
	private Rect DisplayVerticallyCenteredTexture (Texture2D texture, float x, float y) {
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		Rect rect = new Rect(x, y - height / 2, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	/// <summary>
	/// Uses x, y as the top-left corner at scaled size.
	/// </summary>
	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y) {
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		Rect rect = new Rect(x, y, width, height);
		GUI.DrawTexture(rect, texture);
		return rect;
	}
	
	/// <summary>
	/// Starts a named script subroutine and blocks input until it reports back; a null name or
	/// missing interface manager does nothing.
	/// </summary>
	private void CallSubroutine(string subroutineName) {
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if(interfaceManager != null && subroutineName != null) {
			waitingOnSubroutine = true;
			// Marks the event used so no control later in the same frame reacts to the click that
			// started the script.
			usedEvent = true;
			interfaceManager.CallSubroutine(subroutineName, new ReturnAction(this));
		}
	}
	
	/// <summary>
	/// Completion callback handed to the interface manager; its Trigger is what unblocks phone
	/// input.
	/// </summary>
	private class ReturnAction : IAction {
		private PosMoeCellphone parent;
		
		public ReturnAction(PosMoeCellphone parent) {
			this.parent = parent;
		}
		
		public string Name { get; set; }
		public string ScriptName { get; set; }
		
		public void Trigger() {
			parent.waitingOnSubroutine = false;
		}
	}
	
	/// <summary>
	/// No-op callback, so subroutines started this way never block phone input.
	/// </summary>
	private class DummyAction : IAction {
		public string Name { get; set; }
		public string ScriptName { get; set; }
		
		public void Trigger() {
		
		}
	}
	
	/// <summary>
	/// Opens the phone if it is closed and no subroutine is pending; on mobile it also records and
	/// blanks the culling masks of cameras tagged MainCamera.
	/// </summary>
	public void Show() {
		if(!isOpen && !waitingOnSubroutine) {
			isOpen = true;
			PlayAudioClip(cellphoneOpenSFX);
			if(isMobile) {
				if(disabledCameras == null) {
					disabledCameras = new List<DisabledCamera>();
				}
				
				GameObject[] mainCameraObjs = GameObject.FindGameObjectsWithTag("MainCamera");
				foreach(GameObject mainCameraObj in mainCameraObjs) {
					Camera mainCamera = mainCameraObj.camera;
					
					// Cameras already at mask 0 are left alone, so Dismiss does not restore them
					// to 0.
					if(mainCamera != null && mainCamera.cullingMask != 0) {
						DisabledCamera disabledCamera;
						
						disabledCamera = new DisabledCamera();
						disabledCamera.camera = mainCamera;
						disabledCamera.originalMask = mainCamera.cullingMask;
						mainCamera.cullingMask = 0;
						
						disabledCameras.Add(disabledCamera);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the phone straight onto a dossier page, but only if it was closed and idle.
	/// </summary>
	public void ShowDossier(string puzzleName) {
		if(!isOpen && !waitingOnSubroutine) {
			Show();
			currentScreen = CellphoneScreen.DOSSIER;
			GetSaveElements().dossierAlert = false;
			SetDossierPage(puzzleName);
		}
	}
	
	/// <summary>
	/// Rebuilds the dossier pages and selects the one with this puzzle name; the loop does not
	/// stop, so with several matches the last one is selected and the tutorial check runs for each.
	/// </summary>
	public void SetDossierPage(string puzzleName) {
		SetupDossier();
		foreach(DossierPage dossierPage in dossierPages) {
			if(dossierPage.PuzzleName == puzzleName) {
				currentDossierPage = dossierPage;
				if(currentDossierPage.dossierType == DossierType.Person && currentDossierPage.MaxDataPoints == currentDossierPage.DataPoints.Count) {
					ShowTutorial("DossierScreen_AnalyzeTutorial");
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the phone, restores any blanked cameras, returns to the home screen, clears the
	/// external warning and tutorial caption, and runs Phone_Exit without blocking input.
	/// </summary>
	public void Dismiss() {
		if(isOpen) {
			if(isMobile && disabledCameras != null) {
				foreach(DisabledCamera disabledCamera in disabledCameras) {
					disabledCamera.camera.cullingMask = disabledCamera.originalMask;
				}
				disabledCameras.Clear();
				disabledCameras = null;
			}
			
			currentScreen = CellphoneScreen.MAIN;
			isOpen = false;
			overlayVisible = false;
			externalWarningVisible = false;
			HideCurrentTutorial();
			PlayAudioClip(cellphoneCloseSFX);
			IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
			if(interfaceManager != null) {
				interfaceManager.CallSubroutine("Phone_Exit", new DummyAction());
			}
		}
	}
	
	// SCRIPT MECHANICS
	public void NewMessage(string name, bool isTo, string lineID, bool ShowMessage) {
		// Adds a message to a contact's thread and moves that thread to the top of the list; it
		// either raises an alert or opens the phone on the thread.
		PosMoeSaveElementsObject saveElements = GetSaveElements();
		if(!saveElements.messageMap.ContainsKey(name)) {
			saveElements.messageMap.Add(name, new List<string>());
			saveElements.messageParityMap.Add(name, new List<bool>());
		}
		// Newest messages go to index 0, keeping the text and parity lists aligned by index.
		saveElements.messageMap[name].Insert(0, lineID);
		saveElements.messageParityMap[name].Insert(0, isTo);
		
		// Removing then inserting at 0 keeps each thread name once, ordered by most recent
		// message.
		if(saveElements.contactList.Contains(name)) {
			saveElements.contactList.Remove(name);
		}
		saveElements.contactList.Insert(0, name);
		// A silent message sets the alert, plays the text sound and blinks the menu bar; otherwise
		// the phone opens on this thread.
		if(!ShowMessage) {
			saveElements.messageAlert = true;
			PlayTextAlert();
			(LogicManager.InterfaceManager.MenuBar as PosMoeMenuBar).BlinkCellphone("MessageAlert");
		}else{
			Show();
			leftScrollPosition = new Vector2(0f,0f);
			currentMessageContact = name;
			currentScreen = CellphoneScreen.MESSAGES;
		}
	}

	/// <summary>
	/// Unblocks input by dropping the wait for a pending subroutine.
	/// </summary>
	public void Clear() {
		waitingOnSubroutine = false;
	}
	
	/// <summary>
	/// Shows a tutorial caption at most once per save, and only when tutorials are enabled in the
	/// preferences.
	/// </summary>
	public void ShowTutorial(string lineID) {
		lineID = cellphoneTranslatorPrefix + lineID;
		PosMoeSaveElementsObject saveElements = GetSaveElements();
		// The line is recorded as viewed even when the translator has no text for it, so it will
		// not be tried again.
		if(PosPrefsManager.GetGameplayTutorials() && !saveElements.viewedTutorials.Contains(lineID)) {
			saveElements.viewedTutorials.Add(lineID);
			if(PosTranslator.HasKey(lineID)) {
				currentTutorialLineID = lineID;
				LogicManager.InterfaceManager.Caption.Display(currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(currentTutorialLineID), Color.yellow, false, 0f, true);
			}
		}
	}
	
	/// <summary>
	/// Hides the caption opened by ShowTutorial, if any, and forgets it.
	/// </summary>
	public void HideCurrentTutorial() {
		if(currentTutorialLineID != null) {
			LogicManager.InterfaceManager.Caption.Hide(currentTutorialLineID);
			currentTutorialLineID = null;
		}
	}
}
