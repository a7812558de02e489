/*
 * Shows a caption box sliding up from the bottom of the screen. On the first OnGUI pass,
 * InitStyles loads a box image and cuts it into nine-slice pieces. Display stores the text and
 * colour, then CalcLayout sizes the box to the text and starts a 0.4 second slide in. Every
 * repaint lerps a vertical offset between startHeight and endHeight and draws the pieces shifted
 * by it. Hide reverses the slide, and when it finishes the text is dropped. While a caption is
 * showing, a left click can skip the current skippable dialog event.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Phoenix;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using UnityEngine;

public class PosUiCaption : MonoBehaviour, ICaption {

    private const float speed = 0.4f;
    /// <summary>
    /// Single shared instance returned by Create; it is only assigned there.
    /// </summary>
    private static PosUiCaption posUiCaption;
    private Texture2D captionBoxPng;
    private Texture2D captionBoxUL;
    private Rect captionBoxULRect;
    private Texture2D captionBoxLL;
    private Rect captionBoxLLRect;
    private Texture2D captionBoxUR;
    private Rect captionBoxURRect;
    private Texture2D captionBoxLR;
    private Rect captionBoxLRRect;
    private Texture2D captionBoxN;
    private Rect captionBoxNRect;
    private Texture2D captionBoxS;
    private Rect captionBoxSRect;
    private Texture2D captionBoxE;
    private Rect captionBoxERect;
    private Texture2D captionBoxW;
    private Rect captionBoxWRect;
    private string currentText;
    private GUIContent currentTextContent;
    private GUIStyle textStyle;
    private int leftWidth;
    private int bottomHeight;
    private int rightWidth;
    private int topHeight;
    private Texture2D contentBackground;
    private Rect contentRect;
    /// <summary>
    /// Vertical offset added to every layout rect when drawing: 0 means the box sits fully on
    /// screen, and maxHeight pushes it just below the bottom edge.
    /// </summary>
    private float currentHeight;
    private float startHeight;
    private float endHeight;
    private float endTime;
    private float maxHeight;
    private float extraLeftMargin;
    /// <summary>
    /// Starts true, so nothing counts as shown or clickable until the first Display.
    /// </summary>
    private bool hiding = true;
    private bool leaveVisibleBackground;
    private bool hasAudio;
    private string lastLineID;
    private UniversalFont font;
    private float fontSize;
    private float innerPadding;
    private float leftMargin;
    private float bottomMargin;
    private float widthPercentage;
    private bool isCentered;
    private bool autoShrink;
    private Vector2 centerPixel;
    private bool colorText;
    private readonly int EXTRA_WIDTH;

    public PosUiCaption() {
    }

    /// <summary>
    /// Lazily builds the caption layer once and returns the same instance on later calls.
    /// </summary>
    public static PosUiCaption Create() {
        if (posUiCaption == null) {
            posUiCaption = PosGuiLayers.CreateGUILayer<PosUiCaption>("Phoenix Caption");
        }
        return posUiCaption;
    }

    /// <summary>
    /// Runs on the first OnGUI, since it is triggered by captionBoxPng still being null; Display
    /// defers until then. Settings come from the CaptionStyle XML when it exists, otherwise from
    /// built-in defaults.
    /// </summary>
    private void InitStyles() {
        captionBoxPng = (Texture2D)Resources.Load("Interfaces/Caption/CaptionBox", typeof(Texture2D));
        TextAsset textAsset = Resources.Load("Interfaces/Caption/CaptionStyle", typeof(TextAsset)) as TextAsset;
        if (textAsset != null) {
            MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(memoryStream);
            memoryStream.Close();
            Resources.UnloadAsset(textAsset);
            XmlElement documentElement = xmlDocument.DocumentElement;
            font = new UniversalFont(PosXml.ReadParameter(documentElement, "Font"));
            fontSize = (float)PosXml.ReadInt(documentElement, "FontSize");
            innerPadding = (float)PosXml.ReadInt(documentElement, "InnerPadding");
            leftMargin = (float)PosXml.ReadInt(documentElement, "LeftMargin");
            bottomMargin = (float)PosXml.ReadInt(documentElement, "BottomMargin");
            widthPercentage = PosXml.ReadFloat(documentElement, "WidthPercentage");
            isCentered = PosXml.ReadBool(documentElement, "Centered");
            autoShrink = PosXml.ReadBool(documentElement, "AutoShrink");
            // The centre pixel splits the image into corners and edges; it defaults to the middle,
            // so a 21x21 image gives ceil(20/2)=10 on each axis.
            centerPixel = PosXml.ReadPoint(
                documentElement,
                "CenterPixel",
                new Vector2(
                    (float)Mathf.CeilToInt((float)(captionBoxPng.width - 1) / 2f),
                    (float)Mathf.CeilToInt((float)(captionBoxPng.height - 1) / 2f)
                )
            );
            colorText = PosXml.ReadBool(documentElement, "ColorText", false);
        }
        else {
            font = new UniversalFont("Fonts/SubtitleFont");
            fontSize = 18f;
            innerPadding = 5f;
            leftMargin = 0f;
            bottomMargin = 0f;
            widthPercentage = 1f;
            isCentered = true;
            autoShrink = true;
            centerPixel = new Vector2(
                (float)Mathf.CeilToInt((float)(captionBoxPng.width - 1) / 2f),
                (float)Mathf.CeilToInt((float)(captionBoxPng.height - 1) / 2f)
            );
            colorText = false;
        }
        // With centre (10,10) on a 21-pixel-wide image, the left corners are 10 wide and the right
        // corners are 21-10-1=10 wide, since the centre column itself is excluded.
        leftWidth = (int)centerPixel.x;
        bottomHeight = (int)centerPixel.y;
        rightWidth = (int)((float)captionBoxPng.width - centerPixel.x - 1f);
        topHeight = (int)((float)captionBoxPng.height - centerPixel.y - 1f);
        // GetPixels counts y from the bottom, so the upper pieces start at row bottomHeight+1,
        // above the centre row.
        captionBoxUL = new Texture2D(leftWidth, topHeight);
        captionBoxUL.wrapMode = TextureWrapMode.Clamp;
        captionBoxUL.SetPixels(captionBoxPng.GetPixels(0, bottomHeight + 1, leftWidth, topHeight));
        captionBoxUL.Apply();
        captionBoxLL = new Texture2D(leftWidth, bottomHeight);
        captionBoxLL.wrapMode = TextureWrapMode.Clamp;
        captionBoxLL.SetPixels(captionBoxPng.GetPixels(0, 0, leftWidth, bottomHeight));
        captionBoxLL.Apply();
        captionBoxUR = new Texture2D(rightWidth, topHeight);
        captionBoxUR.wrapMode = TextureWrapMode.Clamp;
        captionBoxUR.SetPixels(captionBoxPng.GetPixels(leftWidth + 1, bottomHeight + 1, rightWidth, topHeight));
        captionBoxUR.Apply();
        captionBoxLR = new Texture2D(rightWidth, bottomHeight);
        captionBoxLR.wrapMode = TextureWrapMode.Clamp;
        captionBoxLR.SetPixels(captionBoxPng.GetPixels(leftWidth + 1, 0, rightWidth, bottomHeight));
        captionBoxLR.Apply();
        // The top and bottom edges are the single centre column and the side edges are the single
        // centre row, so stretching them never distorts the corners.
        captionBoxN = new Texture2D(1, topHeight);
        captionBoxN.wrapMode = TextureWrapMode.Clamp;
        captionBoxN.SetPixels(captionBoxPng.GetPixels(leftWidth, bottomHeight + 1, 1, topHeight));
        captionBoxN.Apply();
        captionBoxS = new Texture2D(1, bottomHeight);
        captionBoxS.wrapMode = TextureWrapMode.Clamp;
        captionBoxS.SetPixels(captionBoxPng.GetPixels(leftWidth, 0, 1, bottomHeight));
        captionBoxS.Apply();
        captionBoxE = new Texture2D(rightWidth, 1);
        captionBoxE.wrapMode = TextureWrapMode.Clamp;
        captionBoxE.SetPixels(captionBoxPng.GetPixels(leftWidth + 1, bottomHeight, rightWidth, 1));
        captionBoxE.Apply();
        captionBoxW = new Texture2D(leftWidth, 1);
        captionBoxW.wrapMode = TextureWrapMode.Clamp;
        captionBoxW.SetPixels(captionBoxPng.GetPixels(0, bottomHeight, leftWidth, 1));
        captionBoxW.Apply();
        textStyle = new GUIStyle();
        textStyle.alignment = TextAnchor.UpperLeft;
        textStyle.fontSize = 18;
        // One-pixel texture that is stretched behind the text; it holds either the box's centre
        // colour (colorText) or the caption colour set in Display.
        contentBackground = new Texture2D(1, 1);
        contentBackground.wrapMode = TextureWrapMode.Clamp;
        if (colorText) {
            contentBackground.SetPixel(0, 0, captionBoxPng.GetPixel(leftWidth, bottomHeight));
            contentBackground.Apply();
        }
    }

    public virtual void OnGUI() {
        // Lower GUI depth draws over other OnGUI layers.
        GUI.depth = -5;
        if (captionBoxPng == null) {
            InitStyles();
        }
        Event currentEvent = Event.current;
        // Drawing happens only on Repaint events and only while text exists; a fully hidden
        // caption has currentText null and skips this block.
        if (currentEvent.type == EventType.Repaint && currentText != null && currentText.Length > 0) {
            // Progress runs from 0 to 1 over the 0.4 second slide; with endTime 0.1s away, it is
            // 1 - 0.25 = 0.75.
            float slideProgress = 1f - Mathf.Clamp01((endTime - Time.time) / 0.4f);
            currentHeight = Mathf.Lerp(startHeight, endHeight, slideProgress);
            // Once a hide slide reaches the bottom, the text is released and hover is cleared,
            // ending drawing until the next Display.
            if (hiding && slideProgress >= 1f) {
                currentText = null;
                ClearTextContent();
                LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(base.gameObject);
                return;
            }
            else {
                // Layout rects are in pixels scaled for the current resolution, so they are
                // rebuilt when the resolution changes.
                if (PosUiFitter.IsResolutionChanged()) {
                    CalcLayout();
                }
                // Voiced lines are drawn only when gameplay subtitles are enabled. Silent captions
                // are always drawn, and the slide state advances either way.
                if (!hasAudio || PosPrefsManager.GetGameplaySubtitles()) {
                    // Layout y values are negative offsets from the bottom edge, so adding
                    // Screen.height anchors them to the bottom and currentHeight shifts the whole
                    // box down.
                    Rect upperLeftRect = new Rect(captionBoxULRect.x, captionBoxULRect.y + currentHeight + Screen.height, captionBoxULRect.width, captionBoxULRect.height);
                    Rect upperRightRect = new Rect(captionBoxURRect.x + EXTRA_WIDTH, captionBoxURRect.y + currentHeight + Screen.height, captionBoxURRect.width, captionBoxURRect.height);
                    Rect lowerLeftRect = new Rect(captionBoxLLRect.x, captionBoxLLRect.y + currentHeight + Screen.height, captionBoxLLRect.width, captionBoxLLRect.height);
                    Rect lowerRightRect = new Rect(captionBoxLRRect.x + EXTRA_WIDTH, captionBoxLRRect.y + currentHeight + Screen.height, captionBoxLRRect.width, captionBoxLRRect.height);
                    GUI.DrawTexture(upperLeftRect, captionBoxUL);
                    GUI.DrawTexture(upperRightRect, captionBoxUR);
                    GUI.DrawTexture(lowerLeftRect, captionBoxLL);
                    GUI.DrawTexture(lowerRightRect, captionBoxLR);
                    Rect topEdgeRect = new Rect(captionBoxNRect.x, captionBoxNRect.y + currentHeight + Screen.height, captionBoxNRect.width + EXTRA_WIDTH, captionBoxNRect.height);
                    Rect bottomEdgeRect = new Rect(captionBoxSRect.x, captionBoxSRect.y + currentHeight + Screen.height, captionBoxSRect.width + EXTRA_WIDTH, captionBoxSRect.height);
                    Rect rightEdgeRect = new Rect(captionBoxERect.x + EXTRA_WIDTH, captionBoxERect.y + currentHeight + Screen.height, captionBoxERect.width, captionBoxERect.height);
                    Rect leftEdgeRect = new Rect(captionBoxWRect.x, captionBoxWRect.y + currentHeight + Screen.height, captionBoxWRect.width, captionBoxWRect.height);
                    GUI.DrawTexture(topEdgeRect, captionBoxN, ScaleMode.StretchToFill);
                    GUI.DrawTexture(bottomEdgeRect, captionBoxS, ScaleMode.StretchToFill);
                    GUI.DrawTexture(rightEdgeRect, captionBoxE, ScaleMode.StretchToFill);
                    GUI.DrawTexture(leftEdgeRect, captionBoxW, ScaleMode.StretchToFill);
                    // The background extends one pixel past each side of the content area, and the
                    // label is drawn in the same rect so the style padding insets the text.
                    Rect contentDrawRect = new Rect(contentRect.x - 1f, contentRect.y + currentHeight + Screen.height, contentRect.width + 2f + EXTRA_WIDTH, contentRect.height);
                    GUI.DrawTexture(contentDrawRect, contentBackground, ScaleMode.StretchToFill);
                    GUI.Label(contentDrawRect, currentTextContent, textStyle);
                }
            }
        }
        // The caption reports hover only while it is shown, is not background-only, and a dialog
        // event can be skipped; otherwise hover is released on every GUI event.
        if (!hiding && !leaveVisibleBackground && DialogEvent.HasSkippableDialogEvent()) {
            LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(base.gameObject);
            LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(base.gameObject);
        }
        else {
            LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(base.gameObject);
        }
        // The click is consumed before the skip so that other GUI layers do not also react to it.
        if (!hiding && !leaveVisibleBackground && 
            PosGuiLayers.IsLeftMouseUp(true) && 
            DialogEvent.HasSkippableDialogEvent()
        ) {
            currentEvent.Use();
            DialogEvent.SkipCurrentDialogEvent();
        }
    }

    /// <summary>
    /// Polls once per frame until InitStyles has loaded the box image, then replays the full
    /// Display call with the same arguments.
    /// </summary>
    protected IEnumerator CoDisplay(string lineID, string ltext, Color color, bool hasAudio, float extraLeftMargin, bool leaveVisibleBackground) {
        while (captionBoxPng == null) {
            yield return null;
        }
        Display(lineID, ltext, color, hasAudio, extraLeftMargin, leaveVisibleBackground);
        yield break;
    }

    public void Display(string lineID, string ltext, Color color, bool hasAudio) {
        Display(lineID, ltext, color, hasAudio, 0f, false);
    }

    /// <summary>
    /// If called before the first OnGUI, the work is handed to CoDisplay so that textStyle,
    /// contentBackground and the slice sizes exist when it runs.
    /// </summary>
    public void Display(string lineID, string ltext, Color color, bool hasAudio, float extraLeftMargin, bool leaveVisibleBackground) {
        if (captionBoxPng == null) {
            StartCoroutine(CoDisplay(lineID, ltext, color, hasAudio, extraLeftMargin, leaveVisibleBackground));
        }
        else {
            this.hasAudio = hasAudio;
            this.extraLeftMargin = extraLeftMargin;
            // An extra margin of exactly 0 falls back to GetDefaultLeftMargin, so callers cannot
            // force a zero margin when a subclass overrides it.
            if (extraLeftMargin == 0f) {
                this.extraLeftMargin = GetDefaultLeftMargin();
            }
            this.leaveVisibleBackground = leaveVisibleBackground;
            lastLineID = lineID;
            // Null text becomes empty; other text is trimmed so surrounding whitespace does not
            // widen the box.
            if (ltext == null) {
                ltext = string.Empty;
            }
            else {
                ltext = ltext.Trim();
            }
            currentTextContent = new GUIContent(ltext);
            // Either the text is tinted and the background keeps the box colour, or the background
            // takes the caption colour.
            if (colorText) {
                textStyle.normal.textColor = color;
            }
            else {
                contentBackground.SetPixel(0, 0, color);
                contentBackground.Apply();
            }
            // CalcLayout runs before currentText is set, so it still sees the previous caption:
            // null means slide in from below, otherwise continue from the current offset.
            CalcLayout();
            currentText = ltext;
            hiding = false;
            // Restarts the slide clock; CalcLayout has just set the same value.
            endTime = Time.time + 0.4f;
        }
    }

    /// <summary>
    /// Dropping the content leaves nothing for layout or drawing to measure until the next Display.
    /// </summary>
    private void ClearTextContent() {
        currentTextContent = null;
    }

    /// <summary>
    /// Computes all nine rects and the content rect, relative to the bottom edge, at the current
    /// scale factor. It also resets the slide so the box animates to fully shown.
    /// </summary>
    private void CalcLayout() {
        float scaleFactor = PosUiFitter.GetScaleFactor();
        float scaledLeftWidth = leftWidth * scaleFactor;
        float scaledRightWidth = rightWidth * scaleFactor;
        float scaledBottomHeight = bottomHeight * scaleFactor;
        float scaledTopHeight = topHeight * scaleFactor;
        float maxTextWidth = Screen.width * widthPercentage;
        float textWidth = 0f;
        // Padding is rounded up after scaling, so 5 at a scale of 1.5 gives 8 on every side.
        int scaledPadding = Mathf.CeilToInt(innerPadding * scaleFactor);
        textStyle.padding = new RectOffset(scaledPadding, scaledPadding, scaledPadding, scaledPadding);
        // The final font size combines the style size, the screen scale and the player's font
        // preference; for example 18 x 1.5 x 1 gives 27.
        font.ForSize(textStyle, Mathf.CeilToInt(fontSize * scaleFactor * PosPrefsManager.GetFontSize()));
        textStyle.wordWrap = false;
        float minTextWidth;
        // The text is measured unwrapped first; only its maximum width is used.
        textStyle.CalcMinMaxWidth(currentTextContent, out minTextWidth, out textWidth);
        // The box hugs the text only when autoShrink is on and the text fits; otherwise the text
        // wraps at the full allowed width.
        if (!autoShrink || textWidth > maxTextWidth) {
            textStyle.wordWrap = true;
            textWidth = maxTextWidth;
        }
        float textHeight = textStyle.CalcHeight(currentTextContent, textWidth);
        float boxLeft;
        // When centred, the text area is centred and the left corner sits just outside it. At 1920
        // wide with a 1536 text width and a 10-pixel corner, boxLeft is (1920-1536)/2-10=182.
        if (isCentered) {
            boxLeft = (Screen.width - textWidth) / 2f - scaledLeftWidth;
        }
        else {
            boxLeft = leftMargin * scaleFactor;
        }
        boxLeft += extraLeftMargin * scaleFactor;
        float scaledBottomMargin = bottomMargin * scaleFactor;
        // The full box height plus the bottom margin; offsetting by this much moves the whole
        // caption below the screen.
        maxHeight = textHeight + scaledTopHeight + scaledBottomHeight + scaledBottomMargin;
        if (currentText == null) {
            startHeight = maxHeight;
            endHeight = 0f;
        } else {
            startHeight = currentHeight;
            endHeight = 0f;
        }
        endTime = Time.time + 0.4f;
        // The rows stack upward from -bottomMargin: bottom corners and edge, then textHeight of
        // side edges and content, then the top corners and edge.
        captionBoxULRect = new Rect(boxLeft, -scaledBottomMargin - textHeight - scaledTopHeight - scaledBottomHeight, scaledLeftWidth, scaledTopHeight);
        captionBoxLLRect = new Rect(boxLeft, -scaledBottomMargin - scaledBottomHeight, scaledLeftWidth, scaledBottomHeight);
        captionBoxURRect = new Rect(boxLeft + scaledLeftWidth + textWidth, -scaledBottomMargin - textHeight - scaledTopHeight - scaledBottomHeight, scaledRightWidth, scaledTopHeight);
        captionBoxLRRect = new Rect(boxLeft + scaledLeftWidth + textWidth, -scaledBottomMargin - scaledBottomHeight, scaledRightWidth, scaledBottomHeight);
        captionBoxNRect = new Rect(boxLeft + scaledLeftWidth, -scaledBottomMargin - textHeight - scaledTopHeight - scaledBottomHeight, textWidth, scaledTopHeight);
        captionBoxSRect = new Rect(boxLeft + scaledLeftWidth, -scaledBottomMargin - scaledBottomHeight, textWidth, scaledBottomHeight);
        captionBoxWRect = new Rect(boxLeft, -scaledBottomMargin - scaledBottomHeight - textHeight, scaledLeftWidth, textHeight);
        captionBoxERect = new Rect(boxLeft + scaledLeftWidth + textWidth, -scaledBottomMargin - scaledBottomHeight - textHeight, scaledRightWidth, textHeight);
        contentRect = new Rect(boxLeft + scaledLeftWidth, -scaledBottomMargin - textHeight - scaledBottomHeight, textWidth, textHeight);
    }

    /// <summary>
    /// Slides from wherever the box currently is down to maxHeight; OnGUI clears the text once the
    /// slide completes.
    /// </summary>
    public void Hide() {
        hiding = true;
        endTime = Time.time + 0.4f;
        startHeight = currentHeight;
        endHeight = maxHeight;
    }

    /// <summary>
    /// Hides only if this line is still the one shown, so a late hide for an earlier line leaves a
    /// newer caption up.
    /// </summary>
    public void Hide(string lineID) {
        if (lastLineID == lineID) {
            Hide();
        }
    }

    /// <summary>
    /// Clearing currentText stops drawing on the next repaint without a slide; hiding also turns
    /// off click-to-skip.
    /// </summary>
    public void InstantHide() {
        hiding = true;
        currentText = null;
        endTime = Time.time;
    }

    /// <summary>
    /// Used by Display when no extra margin is passed; it is virtual so subclasses can shift every
    /// caption to the right.
    /// </summary>
    public virtual float GetDefaultLeftMargin() {
        return 0f;
    }
}
