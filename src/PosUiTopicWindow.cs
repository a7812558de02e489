/*
 * A singleton Unity immediate-mode GUI window that lists selectable topics, each backed by an
 * IAction, and runs the chosen action when it is clicked. Start loads one or more TopicStyle
 * entries from an XML text resource, or builds a single default style if that resource is missing.
 * Callers begin a new set with ClearTopics, which fixes the style index and the click position,
 * then add entries with AddAndShowTopic. OnGUI calls CalcLayout to rebuild the textures and row
 * rectangles whenever the layout has been cleared or the screen size has changed, then draws the
 * window and handles clicks. Dismiss hides the window, removes the clicked topic unless it was
 * marked to persist, and triggers its action.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;

using UnityEngine;

/// <summary>
/// PosUiTopicWindow is a top level interface component for topic selection
/// </summary>
public class PosUiTopicWindow : MonoBehaviour, ITopicWindow
{
	#region Static Methods

	/// <summary>
	/// The shared instance returned by Create. UnityEngine.Object overloads equality, so a
	/// destroyed window also compares equal to null here and Create builds a new one.
	/// </summary>
	private static PosUiTopicWindow posUiTopicWindow;
	
	//gets the singleton
    public static PosUiTopicWindow Create()
    {
		if (posUiTopicWindow == null) 
		{
            // PosGuiLayers creates the hosting layer for this component, under the given name.
            posUiTopicWindow = PosGuiLayers.CreateGUILayer<PosUiTopicWindow>("Contoso Topic Window");
		}
		return posUiTopicWindow;
    }
	
	#endregion
	
	#region Defintions
	
	/// <summary>
	/// One entry per style element in the XML, or the single built-in default. Because this is a
	/// struct, topicStyles[i] yields a copy, so the code only reads fields through the list.
	/// </summary>
	[Serializable]
	public struct TopicStyle
	{
		public UniversalFont font;
		public float fontSize;
		public Color borderColor;
		public Color backgroundColor;
		public Color fontColor;
		public Color selectedBackgroundColor;
		public Color selectedFontColor;
		public float borderWidth;
		public float edgePadding;
		public float internalPadding;
		public float internalHorizontalPadding;
		public bool hasRoundedCorners;
		public float innerRadius;
		public Texture2D bgImage;
		public Texture2D bgImageTop;
		public Texture2D bgImageMiddle;
		public Texture2D bgImageBottom;
		public Vector2 bgImageOffset;
	}
	
	#endregion
	
	#region Attributes
	
	// Actions for next topics deck
    protected List<IAction> topicActions = new List<IAction>();
    /// <summary>
    /// topicActions, topicPersists, topicContents and topicIsGoodbyes are parallel lists that must
    /// stay index-aligned. Every insert and removal touches all four.
    /// </summary>
    protected List<bool> topicPersists = new List<bool>();
	
	// GUIContents for next topics deck
	protected List<GUIContent> topicContents = new List<GUIContent>();
	/// <summary>
	/// Row rectangles relative to the window's top-left corner, in scaled pixels. They are rebuilt
	/// by CalcLayout, so this list can be shorter than the others until the next layout pass.
	/// </summary>
	protected List<Rect> topicRects = new List<Rect>();
    /// <summary>
    /// True for topics added with addToBottom. These sit at the end of the list, and other topics
    /// are inserted in front of them.
    /// </summary>
    protected List<bool> topicIsGoodbyes = new List<bool>();
	
	// Display state
    protected bool dismissed;
    /// <summary>
    /// When false, the next OnGUI calls CalcLayout. ClearLayout resets it after any change to the
    /// topic list.
    /// </summary>
    protected bool styleInitialized;
	protected GUIStyle textStyle;
	protected Texture2D borderTexture;
	protected Texture2D backgroundTexture;
	protected Texture2D selectedTexture;
	/// <summary>
	/// Holds only the window size; its origin is always zero, and topLeftPoint holds the position.
	/// </summary>
	protected Rect backgroundRect;
	protected bool useMousePos;
	protected Vector2 topLeftPoint;
	
	// Display options
	protected List<TopicStyle> topicStyles;
	protected int topicStyleIndex;
	/// <summary>
	/// The screen size at the last layout pass, used to detect a resolution change.
	/// </summary>
	protected Vector2 lastScreenDimensions;

    /// <summary>
    /// The click position captured by ClearTopics, with y flipped and divided by the scale factors
    /// at that moment, so CalcLayout can rescale it to the current screen.
    /// </summary>
    protected Vector2 normalizedMousePos;
    /// <summary>
    /// When true, a left click outside the window closes it without running an action.
    /// </summary>
    protected bool canDismiss;
	#endregion

    #region Corners Assets
    /// <summary>
    /// With rounded corners, CalcLayout builds separate edge and corner textures. Otherwise all
    /// four edges share borderTexture, and the corner fields keep whatever they held before.
    /// </summary>
    protected Texture2D nEdge;
    protected Texture2D sEdge;
    protected Texture2D wEdge;
    protected Texture2D eEdge;
    protected Texture2D nwCorner;
    protected Texture2D neCorner;
    protected Texture2D swCorner;
    protected Texture2D seCorner;
    #endregion

    #region Controller Methods

    /// <summary>
    /// dismissed starts true, so nothing is drawn until Show is called.
    /// </summary>
    public void Start()
    {
        dismissed = true;
		styleInitialized = false;
		topicStyles = new List<TopicStyle>();
        
		// Each element child of the root becomes one style, in document order. ClearTopics selects
		// a style by its position in this order.
		TextAsset asset = Resources.Load("Interfaces/TopicWindow/TopicStyles", typeof(TextAsset)) as TextAsset;
        if (asset != null)
        {
            // Read the XML document.
            MemoryStream xmlBytesStream = new MemoryStream(asset.bytes);
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(xmlBytesStream);
            // XmlDocument.Load parses the whole stream into memory, so the stream can be closed
            // before the nodes are walked.
            xmlBytesStream.Close();
            foreach (System.Xml.XmlNode xmlNode in xmlDoc.DocumentElement.ChildNodes)
            {
                // Ignore anything that's not an XmlElement.
                if (xmlNode.NodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }
                System.Xml.XmlElement xmlElement = xmlNode as System.Xml.XmlElement;
                TopicStyle style = new TopicStyle();
				// Each style loads its own font resource by name.
				style.font = new UniversalFont(PosXml.ReadParameter(xmlElement, "Font"));
				style.fontSize = PosXml.ReadInt(xmlElement, "FontSize");
				style.borderColor = PosXml.ReadColor(xmlElement, "BorderColor", Color.black);
				style.backgroundColor = PosXml.ReadColor(xmlElement, "BackgroundColor", Color.white);
				style.fontColor = PosXml.ReadColor(xmlElement, "FontColor", Color.black);
				style.selectedBackgroundColor = PosXml.ReadColor(xmlElement, "SelectedBackgroundColor", Color.black);
				style.selectedFontColor = PosXml.ReadColor(xmlElement, "SelectedFontColor", Color.white);
				style.borderWidth = PosXml.ReadInt(xmlElement, "BorderWidth");
				style.edgePadding = PosXml.ReadInt(xmlElement, "EdgePadding");
				style.internalPadding = PosXml.ReadInt(xmlElement, "InternalPadding");
				style.internalHorizontalPadding = PosXml.ReadInt(xmlElement, "InternalHorizontalPadding");
                style.hasRoundedCorners = PosXml.ReadBool(xmlElement, "HasRoundedCorners", false);
                style.innerRadius = PosXml.ReadInt(xmlElement, "InnerRadius", 0);
                style.bgImageOffset = PosXml.ReadPoint(xmlElement, "BGImageOffset", new Vector2(0.0f, 0.0f));
				
				// An empty name means no image, so the field stays null. A failed load also gives
				// null, because of the as cast.
				string filename = PosXml.ReadParameter(xmlElement, "BGImage", string.Empty);
				if (filename != string.Empty)
				{
					style.bgImage = Resources.Load(filename, typeof(Texture2D)) as Texture2D;
				}
				filename = PosXml.ReadParameter(xmlElement, "BGImageTop", string.Empty);
				if (filename != string.Empty)
				{
					style.bgImageTop = Resources.Load(filename, typeof(Texture2D)) as Texture2D;
				}
				filename = PosXml.ReadParameter(xmlElement, "BGImageMiddle", string.Empty);
				if (filename != string.Empty)
				{
					style.bgImageMiddle = Resources.Load(filename, typeof(Texture2D)) as Texture2D;
				}
				filename = PosXml.ReadParameter(xmlElement, "BGImageBottom", string.Empty);
				if (filename != string.Empty)
				{
					style.bgImageBottom = Resources.Load(filename, typeof(Texture2D)) as Texture2D;
				}
			
                topicStyles.Add(style);
            }
        }
        else
		{		
			// This fallback leaves hasRoundedCorners false, innerRadius 0 and every background
			// image null.
			TopicStyle defaultStyle = new TopicStyle();
			defaultStyle.font = new UniversalFont("Fonts/SubtitleFont");
			defaultStyle.fontSize = 18;
			defaultStyle.borderColor = Color.black;
			defaultStyle.backgroundColor = Color.white;
			defaultStyle.fontColor = Color.black;
			defaultStyle.selectedBackgroundColor = Color.black;
			defaultStyle.selectedFontColor = Color.white;
			defaultStyle.borderWidth = 5;
			defaultStyle.edgePadding = 10;
			defaultStyle.internalPadding = 10;
			defaultStyle.internalHorizontalPadding = 0;
			
			topicStyles.Add(defaultStyle);
		}
		
		// ClearTopics overwrites this index for each new topic set.
		topicStyleIndex = 0;
    }
	
	protected void CalcLayout()
	{
        // With no topics, the method returns early and styleInitialized stays false.
        if (topicActions.Count == 0)
        {
            return;
        }

        //calc texture
        borderTexture = new Texture2D(1, 1);
        borderTexture.wrapMode = TextureWrapMode.Repeat;
        borderTexture.SetPixel(0, 0, topicStyles[topicStyleIndex].borderColor);
        borderTexture.Apply();

        if (topicStyles[topicStyleIndex].hasRoundedCorners)
        {
            // outerRadius is innerRadius plus borderWidth. For example, radius 6 and width 4 give
            // 10x10 corners and edges of 1x10 or 10x1.
            int innerRadius = (int)(topicStyles[topicStyleIndex].innerRadius);
            int borderWidth = (int)(topicStyles[topicStyleIndex].borderWidth);
            int outerRadius = innerRadius + borderWidth;

            Color backgroundColor = topicStyles[topicStyleIndex].backgroundColor;

            nEdge = new Texture2D(1, outerRadius);
            nEdge.wrapMode = TextureWrapMode.Repeat;
            sEdge = new Texture2D(1, outerRadius);
            sEdge.wrapMode = TextureWrapMode.Repeat;
            wEdge = new Texture2D(outerRadius, 1);
            wEdge.wrapMode = TextureWrapMode.Repeat;
            eEdge = new Texture2D(outerRadius, 1);
            eEdge.wrapMode = TextureWrapMode.Repeat;

            nwCorner = new Texture2D(outerRadius, outerRadius);
            nwCorner.wrapMode = TextureWrapMode.Repeat;
            neCorner = new Texture2D(outerRadius, outerRadius);
            neCorner.wrapMode = TextureWrapMode.Repeat;
            swCorner = new Texture2D(outerRadius, outerRadius);
            swCorner.wrapMode = TextureWrapMode.Repeat;
            seCorner = new Texture2D(outerRadius, outerRadius);
            seCorner.wrapMode = TextureWrapMode.Repeat;

            // PosGuiLayers.InitBorders fills the edge and corner textures from the border colour,
            // width, radius and background colour.
            PosGuiLayers.InitBorders(topicStyles[topicStyleIndex].borderColor, borderWidth,
                                     nEdge, sEdge, wEdge, eEdge, nwCorner, neCorner, swCorner, seCorner,
                                     innerRadius, backgroundColor);
        }
        else
        {
            nEdge = borderTexture;
            sEdge = borderTexture;
            wEdge = borderTexture;
            eEdge = borderTexture;
        }

		backgroundTexture = new Texture2D(1, 1);
        backgroundTexture.wrapMode = TextureWrapMode.Repeat;
		backgroundTexture.SetPixel(0, 0, topicStyles[topicStyleIndex].backgroundColor);
		backgroundTexture.Apply();

		selectedTexture = new Texture2D(1, 1);
        selectedTexture.wrapMode = TextureWrapMode.Repeat;
        selectedTexture.SetPixel(0, 0, topicStyles[topicStyleIndex].selectedBackgroundColor);
		selectedTexture.Apply();

		float scale = PosUiFitter.GetScaleFactor();
		
		textStyle = new GUIStyle();
		// The font size is the style size times the UI scale times the user preference, rounded
		// up. For example, 18 * 1.5 * 1 gives 27.
		topicStyles[topicStyleIndex].font.ForSize(textStyle, Mathf.CeilToInt(topicStyles[topicStyleIndex].fontSize * scale*PosPrefsManager.GetFontSize()));
        int hpad = Mathf.CeilToInt(topicStyles[topicStyleIndex].internalHorizontalPadding * scale);
        textStyle.padding = new RectOffset(hpad, hpad, 0, 0);
		
		// calc topic rects
        topicRects.Clear();
		float edgePad = topicStyles[topicStyleIndex].edgePadding * scale;
		float internalPad = topicStyles[topicStyleIndex].internalPadding * scale;
        float maxWidth = 0;
        // Rows are stacked from the top edge padding. Each row is placed at currentTop, which then
        // advances by the row height plus internalPad.
        float currentTop = edgePad;
        foreach (GUIContent topicContent in topicContents)
        {
            float minWidth = 0, maxContentWidth = 0;
            // The maximum width is the width the content needs on a single line, and the row
            // height is measured at that width.
            textStyle.CalcMinMaxWidth(topicContent, out minWidth, out maxContentWidth);
            float topicHeight = textStyle.CalcHeight(topicContent, maxContentWidth);

            topicRects.Add(new Rect(edgePad, currentTop, maxContentWidth, topicHeight));
            if (maxContentWidth > maxWidth)
            {
                maxWidth = maxContentWidth;
            }
            currentTop += topicHeight + internalPad;
        }

        // rectify all widths, calc total height
        currentTop = (currentTop - internalPad + edgePad);
        // Every row is widened to the widest one, so the highlights line up.
        for (int index = 0; index < topicRects.Count; index++)
        {
            Rect tempRect = topicRects[index];
            tempRect.width = maxWidth;
            topicRects[index] = tempRect;
        }

        // The window width adds edgePad on both sides of the widest row.
        maxWidth += 2.0f * edgePad;
        backgroundRect = new Rect(0, 0, maxWidth, currentTop);

        if (useMousePos)
        {
            // position properly around the clicked point
            Vector2 trueMousePos = new Vector2(normalizedMousePos.x, normalizedMousePos.y);
            // Multiplying by the current scale factors undoes the division in ClearTopics, so the
            // window tracks the same relative point after a resolution change.
            trueMousePos.x *= PosUiFitter.GetXScaleFactor();
            trueMousePos.y *= PosUiFitter.GetYScaleFactor();
            // The window is centred horizontally on the click with its top at the click. Only
            // overflow past the bottom of the screen is corrected.
            float tempLeft = trueMousePos.x - (maxWidth / 2.0f);
            float tempTop = trueMousePos.y;

            // if window extents beyond screen, reposition

            float border = Mathf.Max(topicStyles[topicStyleIndex].borderWidth*scale, 1);
            // For example, with a screen height of 600, a window height of 200, a border of 5 and
            // a click at y 500, the sum is 705, so top moves to 395.
            if (tempTop + currentTop + border > Screen.height)
            {
                tempTop = Screen.height - currentTop - border;
            }
            topLeftPoint = new Vector2(tempLeft, tempTop);
        }
        else
        {
            // Without a click position, the window is centred on the screen.
            topLeftPoint = new Vector2((Screen.width - backgroundRect.width) / 2.0f, (Screen.height - backgroundRect.height) / 2.0f);
        }

        // The configured offset applies only when a full or three-slice background image exists.
        if ((topicStyles[topicStyleIndex].bgImage != null) || (topicStyles[topicStyleIndex].bgImageTop != null))
        {
            Vector2 offset = topicStyles[topicStyleIndex].bgImageOffset*scale;
            topLeftPoint += offset;
        }
        
        styleInitialized = true;
        // Recording the size here lets OnGUI detect the next resolution change.
        lastScreenDimensions = new Vector2(Screen.width, Screen.height);
	}

    public void OnGUI()
    {
		
        // A lower GUI.depth draws in front, so this window sits above GUI drawn at higher depths.
        GUI.depth = -1;

        ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;

        if (dismissed)
        {
            // The cursor manager is told that hover has ended on every GUI pass while the window
            // is hidden.
            cursorManager.NotifyHoverGUIExited(gameObject);
            return;
        }
        cursorManager.NotifyHoverGUIEntered(gameObject);

        if (topicActions.Count == 0)
        {
            // An empty list hides the window. Passing -1 runs no action.
            Dismiss(-1);
            return;
        }

        // Layout is rebuilt lazily here, not when topics change, because it depends on the font
        // metrics and the screen size.
        if ((!styleInitialized) || (lastScreenDimensions.x != Screen.width) || (lastScreenDimensions.y != Screen.height))
        {
            CalcLayout();
        }

        Event currentEvent = Event.current;
        Vector2 mousePos = currentEvent.mousePosition;

        // The single background image is centred on the GUI rectangle at the UI scale, independent
        // of topLeftPoint.
        Texture2D background = topicStyles[topicStyleIndex].bgImage;
        if (background != null)
        {
            Rect guiRect = PosUiFitter.GetGUIRect();
            float bgWidth = background.width * PosUiFitter.GetScaleFactor();
            float bgHeight = background.height * PosUiFitter.GetScaleFactor();
            Rect bgRect = new Rect(guiRect.center.x - bgWidth / 2.0f, guiRect.center.y - bgHeight / 2.0f, bgWidth, bgHeight);
            GUI.DrawTexture(bgRect, background);
        }

        float scale = PosUiFitter.GetScaleFactor();
        Texture2D bgImageTop = topicStyles[topicStyleIndex].bgImageTop;
        if (bgImageTop != null)
        {
            Texture2D bgImageMiddle = topicStyles[topicStyleIndex].bgImageMiddle;
            Texture2D bgImageBottom = topicStyles[topicStyleIndex].bgImageBottom;
            
            float imageWidth = bgImageTop.width * scale;
            float topHeight = bgImageTop.height * scale;
            float bottomHeight = bgImageBottom.height * scale;
            
            // This is a three-slice background: top and bottom keep their scaled heights, and the
            // middle stretches to fill the rest of the window height. If top plus bottom already
            // exceed that height, the middle is skipped.
            float middleHeight = backgroundRect.height - topHeight - bottomHeight;

            // The slices are centred horizontally on the GUI rectangle but start vertically at the
            // window's top.
            float left = PosUiFitter.GetGUIRect().center.x - imageWidth / 2.0f;
            float top = topLeftPoint.y;

            Rect bgTopRect = new Rect(left, top, imageWidth, topHeight);
            top = bgTopRect.y + bgTopRect.height;
            GUI.DrawTexture(bgTopRect, bgImageTop);

            if (middleHeight > 0)
            {
                Rect bgMiddleRect = new Rect(left, top, imageWidth, middleHeight);
                top = bgMiddleRect.y + bgMiddleRect.height;
                GUI.DrawTexture(bgMiddleRect, bgImageMiddle);
            }
            
            Rect bgBottomRect = new Rect(left, top, imageWidth, bottomHeight);
            GUI.DrawTexture(bgBottomRect, bgImageBottom);
        }

        Rect drawRect = new Rect(topLeftPoint.x, topLeftPoint.y, backgroundRect.width, backgroundRect.height);
        // checkRect extends 5 scaled pixels past each side, so a click just outside the border
        // does not count as outside.
        Rect checkRect = new Rect(topLeftPoint.x - 5*scale, topLeftPoint.y - 5*scale, backgroundRect.width + 10*scale, backgroundRect.height + 10*scale);
        
        // The border thickness includes the inner radius and is at least 1 pixel.
        float border = Mathf.Max((topicStyles[topicStyleIndex].borderWidth + topicStyles[topicStyleIndex].innerRadius) * PosUiFitter.GetScaleFactor(), 1);

        PosGuiLayers.DrawBorder(nEdge, sEdge, wEdge, eEdge, drawRect, border, 
                                topicStyles[topicStyleIndex].hasRoundedCorners, nwCorner, neCorner, swCorner, seCorner);
        GUI.DrawTexture(drawRect, backgroundTexture);

        int clicked = -1;
		for (int index = 0; index < topicActions.Count; index++)
		{
			// Row offsets are converted to screen space by adding the window origin.
			Rect testRect = new Rect(drawRect.x + topicRects[index].x, drawRect.y + topicRects[index].y, topicRects[index].width, topicRects[index].height);
            int hpad = Mathf.CeilToInt(topicStyles[topicStyleIndex].internalHorizontalPadding * PosUiFitter.GetScaleFactor());
            textStyle.padding = new RectOffset(hpad, hpad, 0, 0);
			if (testRect.Contains(mousePos))
			{
                cursorManager.EnableHoverGUIFlag(gameObject);
                // The highlight extends 2 pixels past each side of the hovered row.
                GUI.DrawTexture(new Rect(testRect.x - 2, testRect.y - 2, testRect.width + 4, testRect.height + 4), selectedTexture);
				textStyle.normal.textColor = topicStyles[topicStyleIndex].selectedFontColor;
			}
			else
			{
				textStyle.normal.textColor = topicStyles[topicStyleIndex].fontColor;
			}
			GUI.Label(testRect, topicContents[index], textStyle);
            // Only the first row under the cursor on a left mouse up is taken as the click.
            if ((clicked == -1) && PosGuiLayers.IsLeftMouseUp(true) && (testRect.Contains(mousePos)))
            {
                clicked = index;
            }
		}

        // A row click dismisses the window and consumes the event. Any other left up is consumed
        // as well, and closes the window only if dismissal is allowed and the click fell outside
        // checkRect. Left downs are consumed so they do not reach GUI behind the window.
        if (clicked != -1)
        {
            Dismiss(clicked);
            currentEvent.Use();
        }
        else if (PosGuiLayers.IsLeftMouseUp(true))
        {
            if (canDismiss && !checkRect.Contains(mousePos))
            {
                Dismiss(-1);
            }
            currentEvent.Use();
        }
        else if (PosGuiLayers.IsLeftMouseDown(true))
        {
            currentEvent.Use();
        }
    }

    public void Show()
    {
        dismissed = false;
    }

    /// <summary>
    /// An index of -1 hides the window without running an action.
    /// </summary>
    private void Dismiss(int index)
	{
        dismissed = true;
        
        if (index == -1)
        {
            return;
        }

        // The action is read before removal, because removing the topic shifts the indexes.
        IAction action = topicActions[index];
        // Topics not marked to persist are removed from every parallel list, and the layout is
        // invalidated. Persistent topics stay for the next Show.
        if (!topicPersists[index])
        {
            topicActions.RemoveAt(index);
            topicPersists.RemoveAt(index);
            topicContents.RemoveAt(index);
            topicRects.RemoveAt(index);
            topicIsGoodbyes.RemoveAt(index);
            ClearLayout();
        }
        
        // The action runs after the window is hidden and the lists are updated, so it can add
        // topics and show the window again.
        action.Trigger();
	}

    public void OnDestroy()
    {
        // This empties every list and resets the options to their defaults.
        ClearTopics(false, 0, false);
    }
    
    public void ClearLayout()
	{
        styleInitialized = false;
	}
    
    /// <summary>
    /// Starts a new topic set: clears all lists, stores the display options, and captures the
    /// position of the last click.
    /// </summary>
    public void ClearTopics(bool useMousePos, int topicStyleIndex, bool canDismiss)
    {
        this.useMousePos = useMousePos;
        this.canDismiss = canDismiss;
		topicActions.Clear();
		topicPersists.Clear();
        topicContents.Clear();
        topicRects.Clear();
        topicIsGoodbyes.Clear();
        this.topicStyleIndex = topicStyleIndex;
        ClearLayout();
        
        normalizedMousePos = PosGuiLayers.clickedPos;
        // Subtracting from Screen.height turns a bottom-origin position into GUI's top-origin
        // coordinates.
        normalizedMousePos.y = Screen.height - normalizedMousePos.y;
        // Dividing by the current scale factors stores a resolution-independent position, which
        // CalcLayout scales back.
        normalizedMousePos.x *= 1f/PosUiFitter.GetXScaleFactor();
        normalizedMousePos.y *= 1f/PosUiFitter.GetYScaleFactor();
    }

    protected int TotalGoodbyes()
    {
        int goodbyes = 0;
        foreach (bool has in topicIsGoodbyes)
        {
            if (has)
            {
                goodbyes++;
            }
        }
        return goodbyes;
    }

    /// <summary>
    /// Inserts the topic, invalidates the layout and shows the window. No row rectangle is
    /// inserted, because CalcLayout rebuilds them all.
    /// </summary>
    public void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom, int style)
	{
        int index;
        if (addToBottom)
        {
            index = topicActions.Count;
        }
        else
        {
            // This inserts before the trailing goodbye topics. For example, with three topics of
            // which one is a goodbye, the index is 2.
            index = topicActions.Count - TotalGoodbyes();
        }

        topicActions.Insert(index, action);
        topicPersists.Insert(index, keepVisible);
        topicContents.Insert(index, new GUIContent(action.Name));
        topicIsGoodbyes.Insert(index, addToBottom);
        
        ClearLayout();
        Show();
	}

    public void RemoveTopic(string topicName)
    {
        // Only the first topic whose text matches exactly is removed.
        for (int index = 0; index < topicContents.Count; index++)
        {
            if (topicContents[index].text.Equals(topicName))
            {
                topicActions.RemoveAt(index);
                topicPersists.RemoveAt(index);
                topicContents.RemoveAt(index);
                // The rectangle list can be shorter than the others, because added topics get
                // their rectangles only at the next layout pass.
                if (index < topicRects.Count)
                {
                    topicRects.RemoveAt(index);
                }
                topicIsGoodbyes.RemoveAt(index);
                ClearLayout();
                break;
            }
        }
    }

	#endregion
}
