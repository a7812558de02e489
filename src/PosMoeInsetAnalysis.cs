/*
 * Draws a full-screen analysis overlay for one named puzzle using Unity's immediate-mode GUI. Show
 * stores the puzzle name, loads its image and calls Reset, which rebuilds the hotspot list from an
 * XML data file. Every OnGUI pass then draws the device frame, a scrolling list of found data
 * points, the puzzle image with clickable patches, a progress counter and an exit button. Found
 * data points live in a per-puzzle list inside the save elements object, so progress lives in that
 * shared store. Clicking a patch appends its data point and calls a subroutine; input stays
 * blocked until the ReturnAction passed with the call triggers.
 */
using UnityEngine;

using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Phoenix.Gameplay;
using Phoenix.Ui;
using Phoenix.Utilities;
using Phoenix.LogicManager;

/// <summary>
/// A GUI layer used as a single instance: Create makes it and the static Close hides it.
/// </summary>
public class PosMoeInsetAnalysis : MonoBehaviour
{
	/// <summary>
	/// One Hotspot element from the XML. Each Position holds x and y offsets in unscaled
	/// puzzle-image pixels, and z is the side of its clickable square. InsetPos is where the
	/// thumbnail is drawn once the hotspot is found, and Image is that thumbnail, which is also
	/// used in the list.
	/// </summary>
	private class AnalysisHotspot
	{
		public string DataPoint;
		public List<Vector3> Positions;
		public Vector2 InsetPos;
		public string SubroutineName;
		public Texture2D Image;
	}
	
	/// <summary>
	/// Instance shared by Create and Close.
	/// </summary>
	private static PosMoeInsetAnalysis posMoeAnalysis;
	
	private ICursorManager cursorManager;
	private UniversalFont interfaceFont;
	private UniversalFont narrowFont;
	private UniversalFont wideFont;
	private UniversalFont wideMediumFont;
	/// <summary>
	/// Label colours; the faded, partly transparent one is used for the secondary heading.
	/// </summary>
	private Color cyanColor = new Color(.5529f, .9216f, .96078f);
	private Color cyanColorFaded = new Color(.2f, .62f, .67f, .74f);
	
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

	
	/// <summary>
	/// Gates all drawing in OnGUI, and while it is true UnloadResources does nothing.
	/// </summary>
	private bool isOpen;

	/// <summary>
	/// Content height of the scroll view, measured at the end of the previous OnGUI pass, so each
	/// pass scrolls over the height the last pass measured.
	/// </summary>
	private float dataPointsFullHeight;
	
	float scaleFactor;

	private Vector2 scrollbarPosition;
	
	/// <summary>
	/// Set once a click has been consumed or a subroutine has started in the current pass; later
	/// buttons in the same pass then ignore the mouse.
	/// </summary>
	private bool usedEvent;
	private Vector2 mousePos;
	private bool isMouseDown;
	private bool isMouseUp;
	private bool isMouseHeldDown;
	
	private Color backgroundColor = Color.white;
	
	/// <summary>
	/// Set by CallSubroutine and cleared only by ReturnAction.Trigger; while it is true, button
	/// clicks and scroll-view drags are ignored.
	/// </summary>
	private bool waitingOnSubroutine;

	/// <summary>
	/// Seconds left to show the bad-click message; a miss sets it to 2 and Update counts it down.
	/// </summary>
	private float badClickTime;
	
	/// <summary>
	/// Prepended to every key passed to PosTranslator.
	/// </summary>
	private static string translatorPrefix = "GUI_Analysis_";

	private string puzzleName;
	private Texture2D puzzleImage;
	/// <summary>
	/// XML order, used to draw the patches on the puzzle image.
	/// </summary>
	private List<AnalysisHotspot> analysisHotspots;
	/// <summary>
	/// Keyed by DataPoint so the saved found list can be resolved to hotspots; a repeated DataPoint
	/// under one puzzle makes Dictionary.Add throw in Reset.
	/// </summary>
	private Dictionary<string, AnalysisHotspot> analysisHotspotMap;
	
	/// <summary>
	/// Unity overloads == for destroyed objects, so a destroyed layer is created again here;
	/// otherwise the existing instance is returned.
	/// </summary>
	public static PosMoeInsetAnalysis Create()
	{
		if (posMoeAnalysis == null)
		{
			posMoeAnalysis = PosGuiLayers.CreateGUILayer<PosMoeInsetAnalysis>("Moe Inset Analysis");
		}
		
		return posMoeAnalysis;
	}
	
	/// <summary>
	/// Hides the overlay without destroying it, and does nothing if no instance exists.
	/// </summary>
	public static void Close()
    {
        if (posMoeAnalysis != null)
        {
			posMoeAnalysis.Dismiss();
		}
	}
	
	/// <summary>
	/// backgroundTexture acts as the loaded flag, because OnGUI calls this method whenever that
	/// field is null.
	/// </summary>
	public void LoadResources()
	{
		// A generated 1x1 translucent black pixel, stretched across the whole screen.
		backgroundTexture = new Texture2D(1, 1);
		backgroundTexture.SetPixel(0, 0, new Color(0, 0, 0, 0.89f));
		backgroundTexture.Apply();
		backgroundTexture.wrapMode = TextureWrapMode.Repeat;

		textBackgroundTexture = new Texture2D(1, 1);
		textBackgroundTexture.SetPixel(0, 0, Color.white);
		textBackgroundTexture.Apply();
		textBackgroundTexture.wrapMode = TextureWrapMode.Repeat;

		layer1Texture = LoadTexture("Layer1");
		layer2Texture = LoadTexture("Layer2");
		layer4Texture = LoadTexture("Layer4");

		exitOff = LoadTexture("ExitOff");
		exitOn = LoadTexture("ExitOn");


		scrollBarTexture = LoadTexture("ScrollBar");
		scrollThumbTexture = LoadTexture("ScrollThumb");

		dataPointBorderTexture = LoadTexture("DataPointBorder");
		dataPointDividerTexture = LoadTexture("DataPointDivider");

		narrowFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
		wideFont = new UniversalFont("Fonts/MavenPro-Regular");
		wideMediumFont = new UniversalFont("Fonts/MavenPro-Medium");
		
		// Labels default to the narrow font; OnGUI switches interfaceFont around single labels and
		// switches it back afterwards.
		interfaceFont = narrowFont;
	}

	public void UnloadResources()
	{
		// Nothing has been loaded, or the textures were already released.
		if (backgroundTexture == null)
		{
			return;
		}
		
		// While open the textures stay loaded, so a low-memory signal does not tear down the
		// visible overlay.
		if (isOpen)
		{
			return;
		}
		
		// These two were created with new Texture2D and are destroyed, while Resources.Load assets
		// are released with UnloadAsset instead.
		Object.Destroy(backgroundTexture);
		Object.Destroy(textBackgroundTexture);

		Resources.UnloadAsset(layer1Texture);
		Resources.UnloadAsset(layer2Texture);
		Resources.UnloadAsset(layer4Texture);
		Resources.UnloadAsset(exitOff);
		Resources.UnloadAsset(exitOn);
		Resources.UnloadAsset(scrollBarTexture);
		Resources.UnloadAsset(scrollThumbTexture);
		Resources.UnloadAsset(dataPointBorderTexture);
		Resources.UnloadAsset(dataPointDividerTexture);

		// Clearing backgroundTexture makes the next open OnGUI pass reload everything.
		backgroundTexture = null;
		textBackgroundTexture = null;
		layer1Texture = null;
		layer2Texture = null;
		layer4Texture = null;
		exitOff = null;
		exitOn = null;
		scrollBarTexture = null;
		scrollThumbTexture = null;
		dataPointBorderTexture = null;
		dataPointDividerTexture = null;
	}
	
	private Texture2D LoadTexture(string textureName)
	{
		// Yields null when the asset is missing or is not a Texture2D.
		return Resources.Load("Interfaces/Analysis/ItemGUI/" + textureName, typeof(Texture2D)) as Texture2D;
	}
	
	/// <summary>
	/// puzzleName must be set before Reset runs, because Reset uses it for the XML lookup, the
	/// asset paths and the save key. The scroll view starts at the top each time.
	/// </summary>
	public void Show(string puzzleName)
	{
		this.puzzleName = puzzleName;
		this.puzzleImage = Resources.Load("Interfaces/Analysis/Inset/Analysis-" + puzzleName, typeof(Texture2D)) as Texture2D;

		Reset();
		isOpen = true;
		scrollbarPosition = new Vector2(0, 0);
	}
	
	/// <summary>
	/// Releases the puzzle image and thumbnails that Show and Reset loaded; the found list in the
	/// save object is kept.
	/// </summary>
	public void Dismiss()
	{
		if (isOpen)
		{
			isOpen = false;
			Resources.UnloadAsset(puzzleImage);
			this.puzzleImage = null;
			foreach (AnalysisHotspot hotspot in analysisHotspots)
			{
				Resources.UnloadAsset(hotspot.Image);
				hotspot.Image = null;
			}
		}
	}

	/// <summary>
	/// Registers for low-memory notifications, which release textures only while the overlay is
	/// closed.
	/// </summary>
	public void Start()
	{
		MemoryManager.OnMemoryLow += OnMemoryLow;
	}

	/// <summary>
	/// Removes the handler registered in Start, then releases textures through the same open check.
	/// </summary>
	public void Destroy()
	{
		MemoryManager.OnMemoryLow -= OnMemoryLow;
		UnloadResources();
	}

	public void OnMemoryLow()
	{
		UnloadResources();
	}
	
	/// <summary>
	/// Rebuilds both hotspot collections from scratch. For example, puzzle "Clock" with data point
	/// "Gear" gets subroutine "Inset_Clock_Gear" and thumbnail path
	/// "Interfaces/Analysis/Inset/Analysis-Clock_Gear".
	/// </summary>
	private void Reset()
	{
		analysisHotspots = new List<AnalysisHotspot>();
		analysisHotspotMap = new Dictionary<string, AnalysisHotspot>();

		PosMoeSaveElementsObject saveElementsObject = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;

		// Ensures the save map has this puzzle's list, so the indexer in OnGUI cannot miss.
		if (!saveElementsObject.insetAnalysisMap.ContainsKey(puzzleName))
		{
			saveElementsObject.insetAnalysisMap.Add(puzzleName, new List<string>());
		}

		XmlDocument doc = PosXml.LoadXmlDocument("Interfaces/Analysis/Analysis-Inset-DataPoints");
		if (doc != null)
		{
			foreach (XmlNode node in doc.DocumentElement)
			{
				if (node is XmlElement)
				{
					XmlElement element = node as XmlElement;

					if (element.Name == "Puzzle")
					{
						string elementPuzzleName = PosXml.ReadParameter(element, "Name");

						// Only the matching Puzzle element contributes; if none matches, both
						// collections stay empty.
						if (elementPuzzleName.Equals(puzzleName))
						{
							foreach (XmlNode subnode in element.ChildNodes)
							{
								if (subnode is XmlElement)
								{
									XmlElement subelement = subnode as XmlElement;

									if (subelement.Name == "Hotspot")
									{
										AnalysisHotspot hotspot = new AnalysisHotspot();
										hotspot.DataPoint = PosXml.ReadParameter (subelement, "DataPoint");
										hotspot.InsetPos = PosXml.ReadPoint(subelement, "InsetPos");
										hotspot.SubroutineName = "Inset_" + puzzleName + "_" + hotspot.DataPoint;
										string texturePath = "Interfaces/Analysis/Inset/Analysis-" + puzzleName + "_" + hotspot.DataPoint;
										hotspot.Image = Resources.Load(texturePath, typeof(Texture2D)) as Texture2D;
										// A missing thumbnail is logged but the hotspot is still
										// added.
										if (hotspot.Image == null)
										{
											Debug.LogError("Couldn't load: " + texturePath);
										}

										hotspot.Positions = new List<Vector3>();
										// Only Position children count, each one becoming a
										// separate clickable patch for the same data point.
										foreach (XmlNode parameter in subnode.ChildNodes)
										{
											XmlElement paramElement = parameter as XmlElement;
											if (paramElement != null)
											{
												if (paramElement.Name == "Position")
												{
													hotspot.Positions.Add(PosXml.Read3DPoint(paramElement));
												}
											}
										}
										analysisHotspots.Add(hotspot);
										analysisHotspotMap.Add(hotspot.DataPoint, hotspot);
										
									}
								}
							}
						}
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Runs for every GUI event. Draw order sets the layering: background, device layers 1 and 2,
	/// the list, the puzzle, the counter, layer 4 on top, then the title and exit button.
	/// </summary>
	public void OnGUI()
	{
		GUI.depth = -2;

		// Hover is reported every pass so the cursor manager knows whether this layer is under the
		// mouse.
		cursorManager = LogicManager.InterfaceManager.CursorManager;
		
		if (!isOpen)
		{
			cursorManager.NotifyHoverGUIExited(gameObject);
			return;
		}
		else
		{
			cursorManager.NotifyHoverGUIEntered(gameObject);
		}
		
		// Reloads after UnloadResources has run.
		if (backgroundTexture == null)
		{	
			LoadResources();
		}
		
		Event current = Event.current;
		
		usedEvent = false;
		mousePos = current.mousePosition;
		// Mouse state is sampled once here, and every button check in this pass reads these
		// fields.
		isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		
		// While a subroutine is running, marking the event used blocks every button for this pass.
		if (waitingOnSubroutine)
		{
			usedEvent = true;
		}

		PosMoeSaveElementsObject saveElementsObject = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
		
		scaleFactor = PosUiFitter.GetXScaleFactor();
		
		// Layout numbers are in unscaled device-texture pixels and are multiplied by scaleFactor;
		// at 0.5 the 40 margin becomes 20.
		float petiteMargin = 10f * scaleFactor;
		float regularMargin = 40f * scaleFactor;
		
		Rect screenRect = PosUiFitter.GetGUIRect();
		
		GUI.DrawTexture(screenRect, backgroundTexture);

		// The screen must be adjusted first to the center of the rect so all of the positions can refer back to a base point.
		
		float device_width = layer1Texture.width * scaleFactor;
		float device_height = layer1Texture.height * scaleFactor;
		
		// Centres the device frame; a 1920-wide screen and a 1000-wide scaled frame give x = 960 -
		// 500 = 460.
		Rect deviceRect = new Rect(screenRect.center.x - device_width / 2
		                           , screenRect.center.y - device_height / 2
		                           , device_width
		                           , device_height
		                           );
		
		GUI.DrawTexture(deviceRect, layer1Texture);	
		GUI.DrawTexture(deviceRect, layer2Texture);

		float scrollBarWidthPadding = (GUI.skin.verticalScrollbarThumb.fixedWidth + 5f) * scaleFactor;
		Rect scrollwindowRect = new Rect(deviceRect.x + (1420f * scaleFactor), deviceRect.y + (376f * scaleFactor), 370f * scaleFactor, 724f * scaleFactor);
		
		interfaceFont = wideFont;

		// LowerLeft anchoring makes y the label's bottom, so the second heading is placed above
		// the first by using the returned rect's y.
		Rect dataPointsLabelRect = DisplayLabel(scrollwindowRect.x + regularMargin, scrollwindowRect.y - regularMargin, SpaceLabel("_DataPoints"), cyanColor, 26, TextAnchor.LowerLeft, false, false);
		
		DisplayLabel(scrollwindowRect.x + regularMargin, dataPointsLabelRect.y - petiteMargin, SpaceLabel("_Analysis"), cyanColorFaded, 24, TextAnchor.LowerLeft, false, false);

		interfaceFont = narrowFont;

		// Keeps the content at least as tall as the window.
		if (dataPointsFullHeight < scrollwindowRect.height)
		{
			dataPointsFullHeight = scrollwindowRect.height;
		}

		SetScrollbarStyle();
		// Input scrolling is applied first. The scroll view's own result is accepted only when a
		// mouse button is active and nothing is blocking, so drags are ignored while a subroutine
		// runs.
		scrollbarPosition = PosGuiLayers.ScrollFromInput(scrollwindowRect, scrollbarPosition, dataPointsFullHeight);
		Vector2 incomingScrollbarPosition = GUI.BeginScrollView(scrollwindowRect, scrollbarPosition, new Rect(0, 0, scrollwindowRect.width - scrollBarWidthPadding, dataPointsFullHeight));
		if (!scrollbarPosition.Equals(incomingScrollbarPosition))
		{
			if (!waitingOnSubroutine)
			{
				if (!usedEvent)
				{
					if (isMouseUp || isMouseDown || isMouseHeldDown)
					{
						scrollbarPosition = incomingScrollbarPosition;
					}
				}
			}
		}
		UnsetScrollbarStyle();

		// Each entry stacks a divider, thumbnail, name, divider and padding. At scale 1 with
		// divider 4, border 100, label 24 and padding 10, the first entry runs from 10 to 172.
		float dataPointLeftPadding = 10f * scaleFactor;
		float startX = dataPointLeftPadding;
		float dataPointVertPadding = 10f * scaleFactor;
		float startY = dataPointVertPadding;
	
		float dataPointDividerWidth = dataPointDividerTexture.width * scaleFactor;
		float dataPointDividerHeight = dataPointDividerTexture.height * scaleFactor;
	
		float dataPointRegionWidth = dataPointBorderTexture.width * scaleFactor;
		float dataPointRegionHeight = dataPointBorderTexture.height * scaleFactor;

		// The list is in discovery order, and OnGUI appends to it directly.
		IList<string> dataPoints = saveElementsObject.insetAnalysisMap[puzzleName];
		
		float dataPointMaxWidth = scrollwindowRect.width - scrollBarWidthPadding;
		foreach (string dataPoint in dataPoints)
		{
			// Every saved data point must exist in the XML for this puzzle, or this lookup throws.
			AnalysisHotspot hotspot = analysisHotspotMap[dataPoint];

			Rect dividerRect1 = new Rect(startX, startY, dataPointDividerWidth, dataPointDividerHeight);
			GUI.DrawTexture(dividerRect1, dataPointDividerTexture);
			startY += dividerRect1.height + dataPointVertPadding / 2f;

			Rect regionRect = new Rect(startX, startY, dataPointRegionWidth, dataPointRegionHeight);
			// Thumbnails are drawn at the border texture's size, not their own size.
			GUI.DrawTexture(regionRect, hotspot.Image);
			startY += regionRect.height + dataPointVertPadding;

			interfaceFont = wideMediumFont;
			// Wrapping to the list width lets long names take several lines; the returned height
			// advances startY.
			Rect dataPointNameRect = DisplayLabel(startX, startY, "Inset_" + puzzleName + "_" + hotspot.DataPoint, cyanColor, 20, TextAnchor.UpperLeft, false, false, true, dataPointMaxWidth);
			interfaceFont = narrowFont;
			startY += dataPointNameRect.height;

			startY += dataPointVertPadding / 2f;

			Rect dividerRect2 = new Rect(startX, startY, dataPointDividerWidth, dataPointDividerHeight);
			GUI.DrawTexture(dividerRect2, dataPointDividerTexture);
			startY += dividerRect2.height;

			startY += dataPointVertPadding;
		}

		// Stored for the next pass's scroll view.
		dataPointsFullHeight = startY;

		GUI.EndScrollView();

		float puzzleWidth = puzzleImage.width * scaleFactor;
		float puzzleHeight = puzzleImage.height * scaleFactor;
		
		Rect puzzleRect = new Rect(deviceRect.x + 120 * scaleFactor, deviceRect.y + 230 * scaleFactor, puzzleWidth, puzzleHeight);
		
		GUI.DrawTexture(puzzleRect, puzzleImage);

		// A found hotspot draws a line from its first position to its inset thumbnail, then stops.
		// An unfound hotspot turns each position into a clickable square of side z centred on x
		// and y.
		foreach (AnalysisHotspot hotspot in analysisHotspots)
		{
			foreach (Vector3 position in hotspot.Positions)
			{
				// z is scaled along with x and y, so the patch size follows the screen.
				Vector3 scaledPosition = position * scaleFactor;
				if (dataPoints.Contains(hotspot.DataPoint))
				{
					Vector3 scaledInsetHotspotPosition = hotspot.InsetPos * scaleFactor;

					float width = hotspot.Image.width * scaleFactor;
					float height = hotspot.Image.height * scaleFactor;
					
					Rect insetLabel = new Rect(puzzleRect.x + scaledInsetHotspotPosition.x - width / 2, 
					                           puzzleRect.y + scaledInsetHotspotPosition.y - height / 2,
					                           width,
					                           height);

					DrawLine(new Vector2(puzzleRect.x + scaledPosition.x, puzzleRect.y + scaledPosition.y), new Vector2(puzzleRect.x + scaledInsetHotspotPosition.x, puzzleRect.y + scaledInsetHotspotPosition.y), 3 * scaleFactor);
					GUI.DrawTexture(insetLabel, hotspot.Image);
					// Only the first position gets a line and thumbnail.
					break;
				}

				float width2 = scaledPosition.z;
				float height2 = scaledPosition.z;

				Rect patchRect = new Rect(puzzleRect.x + scaledPosition.x - width2 / 2, puzzleRect.y + scaledPosition.y - height2 / 2, width2, height2);

				if (InterpretButton(patchRect))
				{
					badClickTime = 0;
					// dataPoints is the save object's own list, so this append records the find
					// there.
					dataPoints.Add(hotspot.DataPoint);
					CallSubroutine(hotspot.SubroutineName);
					break;
				}
			}
		}

		// A click on the puzzle counts as a miss only while hotspots remain; a hit above already
		// set usedEvent, so it cannot also count here.
		if (analysisHotspots.Count != dataPoints.Count)
		{
			if (InterpretButton(puzzleRect))
			{
				badClickTime = 2f;
			}
		}

		float counterX = deviceRect.x + 1424 * scaleFactor;
		float counterY = deviceRect.y + 1133 * scaleFactor;

		string counterMessage = "_InsetAnalysisComplete";
		Color counterColor = cyanColor;


		// The miss message takes priority. Otherwise the counter shows progress, such as "Found:
		// 2/5", or the completion key once all hotspots are found.
		if (badClickTime > 0)
		{
			counterMessage = "_BadClick";
			counterColor = Color.red;
		}
		else if (analysisHotspots.Count != dataPoints.Count)
		{
			counterMessage = PosTranslator.GetValue(translatorPrefix + "_Found") + ": " + (dataPoints.Count) + "/" + (analysisHotspots.Count);
		}

		interfaceFont = narrowFont;

		DisplayLabel(counterX, counterY, counterMessage, counterColor, 44, TextAnchor.UpperLeft, false, false);

		// Layer 4 is drawn over the list and puzzle so it frames them.
		GUI.DrawTexture(deviceRect, layer4Texture);

		interfaceFont = wideFont;

		DisplayLabel(deviceRect.x + 1000 * scaleFactor, deviceRect.y + 1140 * scaleFactor, SpaceLabel("Inset_" + puzzleName), cyanColor, 26, TextAnchor.MiddleCenter, true, true);

		interfaceFont = narrowFont;

		float exitWidth = exitOn.width * scaleFactor;
		float exitHeight = exitOn.height * scaleFactor;
		
		Rect exitRect = new Rect(deviceRect.x + 1710 * scaleFactor, deviceRect.y + 1130 * scaleFactor, exitWidth, exitHeight);
		
		if (exitRect.Contains(mousePos))
		{
			GUI.DrawTexture(exitRect, exitOn);
		}
		else
		{
			GUI.DrawTexture(exitRect, exitOff);
		}

		DisplayLabel(exitRect.xMax - 20 * scaleFactor, exitRect.yMax - 5 * scaleFactor, "_Exit", cyanColor, 32, TextAnchor.LowerRight, false, false);

		// Dismiss clears isOpen, so the next pass draws nothing and reports hover exit.
		if (InterpretButton(exitRect))
		{
			Dismiss();
		}

		// Marks the click as used so other GUI code handling this event sees it consumed.
		if (isMouseDown || isMouseUp)
		{
			current.Use();		
		}
	}

	/// <summary>
	/// The countdown may go slightly below zero, which still reads as expired.
	/// </summary>
	public void Update()
	{
		if (badClickTime > 0)
		{
			badClickTime -= Time.deltaTime;
		}
	}

	
	/// <summary>
	/// Shared white pixel, created on first use.
	/// </summary>
	private static Texture2D lineTex;
 	/// <summary>
 	/// Rotates the GUI matrix about pointA, then draws a rect whose length is the distance to
 	/// pointB and whose height is width. Vector3.Angle is unsigned, so the sign comes from the y
 	/// comparison: A(0,0) and B(0,10) give +90, which turns the rect downward on screen. The matrix
 	/// is restored afterwards.
 	/// </summary>
 	private static void DrawLine( Vector2 pointA, Vector2 pointB, float width )
	{
		Matrix4x4 matrixBackup = GUI.matrix;
	
		if( !lineTex )
		{
			lineTex = new Texture2D( 1, 1 );
			lineTex.SetPixel( 0, 0, Color.white );
			lineTex.Apply();
		}
	
		float angle = Vector3.Angle( pointB - pointA, Vector2.right );
		if( pointA.y > pointB.y )
			angle = -angle;
	
		GUIUtility.RotateAroundPivot( angle, pointA );
	
		GUI.DrawTexture( new Rect( pointA.x, pointA.y, ( pointB - pointA ).magnitude, width ), lineTex );
	
		GUI.matrix = matrixBackup;
	}

	/// <summary>
	/// Puts spaces between the characters of the translated text and trims the trailing one, so
	/// "ABC" becomes "A B C".
	/// </summary>
	private string SpaceLabel(string label)
	{
		string spaceLabel = string.Empty;
		string translatedLabel = PosTranslator.GetValue(translatorPrefix + label);
		foreach (char c in translatedLabel)
		{
			spaceLabel += (c + " ");
		}
		
		spaceLabel = spaceLabel.Substring(0, spaceLabel.Length - 1);

		return spaceLabel;
	}
	
	private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
	}
	
	private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
	{
		return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
	}
	
	/// <summary>
	/// x and y are the anchor point. Right anchors shift the rect left by its width, lower anchors
	/// shift it up by its height, and the centred flags shift it by half. For example, LowerRight
	/// at x 500 with width 80 gives a rect at x 420. Font size is scaled and rounded up, so 26 at
	/// 0.5 gives 13.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0, bool showBackground = false, bool isBold = false)
	{
		string translatedText = PosTranslator.GetValue(translatorPrefix + text, text);
		
		GUIContent content = new GUIContent(translatedText);
		
		GUIStyle style = new GUIStyle();
		style.alignment = textAnchor;
		style.normal.textColor = color;
		interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize * scaleFactor));
		style.wordWrap = wordWrap;
		if (showBackground)
		{
			int padding = Mathf.FloorToInt(5 * scaleFactor);
			style.padding = new RectOffset(padding, padding, padding, padding);
		}
		if (isBold)
		{
			style.fontStyle = FontStyle.Bold;
		}
		
		float minWidth = 0;
		float maxWidth = 0;
		
		// With wrapping, the given width fixes the rect; otherwise the text's measured maximum
		// width is used.
		if (wordWrap)
		{
			maxWidth = wordWrapWidth;
		}
		else
		{
			style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
		}
		
		float height = style.CalcHeight(content, maxWidth);
		
		if (xCentered)
		{
			x -= maxWidth / 2;
		}
		
		if (yCentered)
		{
			y -= height / 2;
		}
		
		if (textAnchor == TextAnchor.UpperRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.LowerRight)
		{
			x -= maxWidth;
		}
		
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight)
		{
			y -= height;
		}
		
		Rect rect = new Rect(x, y, maxWidth, height);

		if (showBackground)
		{
			// The shared 1x1 texture is recoloured on every call that draws a background.
			textBackgroundTexture.SetPixel(0, 0, backgroundColor);
			textBackgroundTexture.Apply();
			GUI.DrawTexture(rect, textBackgroundTexture);
		}
		GUI.Label(rect, content, style);

		return rect;
	}
	
	private string AddColon(string text)
	{
		return PosTranslator.GetValue(translatorPrefix + text, text) + ":";
	}
	
	private string AddBulletAndCaps(string text)
	{
		return "• " + PosTranslator.GetValue(translatorPrefix + text, text).ToUpper();
	}
	
	private string AllCaps(string text)
	{
		return PosTranslator.GetValue(translatorPrefix + text, text).ToUpper();
	}

	/// <summary>
	/// Draws the texture, then treats its rect as a button.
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
	
	private bool InterpretButton(Rect buttonRect)
	{
		return InterpretButton (buttonRect, false, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, bool isOverlay)
	{
		return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
	}
	
	private bool InterpretButton(Rect buttonRect, Vector2 offset)
	{
		return InterpretButton(buttonRect, false, offset);
	}
	
	/// <summary>
	/// A click is a mouse release inside the offset rect while nothing blocks; it also raises the
	/// hover flag and consumes the pass.
	/// </summary>
	private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
	{
		bool isClicked = false;
		
		Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);
	
		if (!(waitingOnSubroutine || usedEvent) && offsetButtonRect.Contains(mousePos))
		{
			cursorManager.EnableHoverGUIFlag(gameObject);
			
			if (isMouseUp)
			{
				isClicked = true;
				usedEvent = true;
			}
		}
		
		return isClicked;
	}
	
	/// <summary>
	/// Same as InterpretButton but fires on press instead of release.
	/// </summary>
	private bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
	{
		bool isClicked = false;
		
		Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

		if (!(waitingOnSubroutine || usedEvent) && offsetButtonRect.Contains(mousePos))
		{
			cursorManager.EnableHoverGUIFlag(gameObject);

			if (isMouseDown)
			{
				isClicked = true;
				usedEvent = true;
			}
		}
		
		return isClicked;
	}
	
	/// <summary>
	/// Texture helpers size the rect from the texture times scaleFactor and return it for further
	/// layout.
	/// </summary>
	private Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		
		Rect rect = new Rect(x - width / 2, y - height / 2, width, height);
		
		GUI.DrawTexture(rect, texture);
		
		return rect;
	}
	
	private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		
		Rect rect = new Rect(x - width / 2, y, width, height);
		
		GUI.DrawTexture(rect, texture);
		
		return rect;
	}

	private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;

		Rect rect = new Rect(x, y - height / 2, width, height);

		GUI.DrawTexture(rect, texture);

		return rect;
	}

	private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
	{
		float width = texture.width * scaleFactor;
		float height = texture.height * scaleFactor;
		
		Rect rect = new Rect(x, y, width, height);
		
		GUI.DrawTexture(rect, texture);
		
		return rect;
	}
	
	/// <summary>
	/// Completion callback handed to the interface manager; Trigger re-enables input.
	/// </summary>
	private class ReturnAction : IAction
	{
		private PosMoeInsetAnalysis parent;
		
		public ReturnAction(PosMoeInsetAnalysis parent)
		{
			this.parent = parent;
		}
		
		#region IAction implementation

		public string Name { get; set; }

		public string ScriptName { get; set; }

		public void Trigger()
		{
			parent.waitingOnSubroutine = false;
		}

		#endregion
	}
	
	/// <summary>
	/// Does nothing without an interface manager or a subroutine name. Both flags are set before
	/// the call, so a Trigger that runs during the call is not overwritten.
	/// </summary>
	private void CallSubroutine(string subroutineName)
	{
		IInterfaceManager im = LogicManager.InterfaceManager;
		if (im != null)
		{
			if (subroutineName != null && subroutineName != string.Empty)
			{
				waitingOnSubroutine = true;
				usedEvent = true;
				im.CallSubroutine(subroutineName, new ReturnAction(this));
			}
		}
	}

	/// <summary>
	/// Copies of the skin styles that SetScrollbarStyle replaces.
	/// </summary>
	private GUIStyle oldVerticalScrollbarStyle;
	private GUIStyle oldVerticalScrollbarThumbStyle;
	
	/// <summary>
	/// GUI.skin is global, so this must be paired with UnsetScrollbarStyle around the scroll view,
	/// or other GUI code would draw with these textures.
	/// </summary>
	private void SetScrollbarStyle()
	{
		oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);

		GUI.skin.verticalScrollbar.normal.background = scrollBarTexture;
		GUI.skin.verticalScrollbar.fixedWidth = scrollBarTexture.width * scaleFactor;

		GUI.skin.verticalScrollbarThumb.normal.background = scrollThumbTexture;
		GUI.skin.verticalScrollbarThumb.fixedWidth = scrollThumbTexture.width * scaleFactor;
	}
	
	/// <summary>
	/// Restores the copies saved by SetScrollbarStyle.
	/// </summary>
	private void UnsetScrollbarStyle()
	{
		GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
		GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
	}
}
