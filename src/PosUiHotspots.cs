/*
 * Builds a list of hotspot label styles once, in the static constructor, and draws boxed text
 * labels or bare framed backgrounds with them. The styles come from an XML resource, one per child
 * element. Each style's colors are baked into 1x1 repeat-wrapped textures, and rounded styles also
 * get edge and corner textures that PosGuiLayers.InitBorders fills; without the resource a single
 * built-in style is used. Callers choose a style by list index. The drawing methods scale padding,
 * font and frame by PosUiFitter's scale factor, then draw the border, the background and the text
 * in that order, so the text lies on top.
 */
using Phoenix.Ui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Phoenix.Utilities;

public class PosUiHotspots : MonoBehaviour
{
	/// <summary>
	/// Only the static constructor fills this list, in XML child order; that order gives the index
	/// the draw methods take. Without the resource it holds exactly one entry, so any index other
	/// than 0 throws.
	/// </summary>
	private static List<HotspotStyle> hotspotStyles;
	/// <summary>
	/// A fully transparent pixel that DrawHotspotBackgroundRightTab uses in place of the right-hand
	/// border pieces.
	/// </summary>
	private static Texture2D blankTexture;

	static PosUiHotspots()
	{
		hotspotStyles = new List<HotspotStyle>();
		TextAsset textAsset = Resources.Load("Interfaces/Hotspots/HotspotStyles", typeof(TextAsset)) as TextAsset;
		if (textAsset != null)
		{
			MemoryStream inStream = new MemoryStream(textAsset.bytes);
			XmlDocument xmlDocument = new XmlDocument();
			// With a null resolver, external DTDs and entities are not fetched while the resource
			// is parsed.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(inStream);
			inStream.Close();
			foreach (XmlNode childNode in xmlDocument.DocumentElement.ChildNodes)
			{
				XmlElement hotspotStyleParameter = childNode as XmlElement;
				// Comments, text and whitespace nodes among the children are skipped, so only
				// elements produce styles.
				if ((hotspotStyleParameter == null))
					continue;
				HotspotStyle hotspotStyle = default(HotspotStyle);
				hotspotStyle.font = new UniversalFont(PosXml.ReadParameter(hotspotStyleParameter, "Font"));
				hotspotStyle.fontSize = PosXml.ReadInt(hotspotStyleParameter, "FontSize");
				Color borderColor = PosXml.ReadColor(hotspotStyleParameter, "BorderColor", Color.black);
				// A 1x1 Repeat texture stretched by DrawTexture paints a solid color; Apply
				// uploads the pixel so the SetPixel change is actually rendered.
				hotspotStyle.borderTexture = new Texture2D(1, 1);
				hotspotStyle.borderTexture.wrapMode = TextureWrapMode.Repeat;
				hotspotStyle.borderTexture.SetPixel(0, 0, borderColor);
				hotspotStyle.borderTexture.Apply();
				Color backgroundColor = PosXml.ReadColor(hotspotStyleParameter, "BackgroundColor", Color.white);
				hotspotStyle.backgroundTexture = new Texture2D(1, 1);
				hotspotStyle.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
				hotspotStyle.backgroundTexture.SetPixel(0, 0, backgroundColor);
				hotspotStyle.backgroundTexture.Apply();
				hotspotStyle.fontColor = PosXml.ReadColor(hotspotStyleParameter, "FontColor", Color.black);
				hotspotStyle.borderWidth = PosXml.ReadInt(hotspotStyleParameter, "BorderWidth");
				// Padding is the shared fallback for every side, and it defaults to 0 itself; a
				// side-specific attribute overrides it for that side only.
				int defaultPadding = PosXml.ReadInt(hotspotStyleParameter, "Padding", 0);
				hotspotStyle.leftPadding = PosXml.ReadInt(hotspotStyleParameter, "LeftPadding", defaultPadding);
				hotspotStyle.rightPadding = PosXml.ReadInt(hotspotStyleParameter, "RightPadding", defaultPadding);
				hotspotStyle.topPadding = PosXml.ReadInt(hotspotStyleParameter, "TopPadding", defaultPadding);
				hotspotStyle.bottomPadding = PosXml.ReadInt(hotspotStyleParameter, "BottomPadding", defaultPadding);
				hotspotStyle.hasRoundedCorners = PosXml.ReadBool(hotspotStyleParameter, "HasRoundedCorners", false);
				hotspotStyle.innerRadius = PosXml.ReadInt(hotspotStyleParameter, "InnerRadius", 0);
				if (hotspotStyle.hasRoundedCorners)
				{
					int innerRadius = (int)hotspotStyle.innerRadius;
					int borderWidth = (int)hotspotStyle.borderWidth;
					// Edge strips and corners are as thick as the border plus the inner radius;
					// e.g. radius 6 and border 2 give 1x8 and 8x1 strips and 8x8 corners.
					int edgeWidth = innerRadius + borderWidth;
					hotspotStyle.nEdge = new Texture2D(1, edgeWidth);
					hotspotStyle.nEdge.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.sEdge = new Texture2D(1, edgeWidth);
					hotspotStyle.sEdge.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.wEdge = new Texture2D(edgeWidth, 1);
					hotspotStyle.wEdge.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.eEdge = new Texture2D(edgeWidth, 1);
					hotspotStyle.eEdge.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.nwCorner = new Texture2D(edgeWidth, edgeWidth);
					hotspotStyle.nwCorner.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.neCorner = new Texture2D(edgeWidth, edgeWidth);
					hotspotStyle.neCorner.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.swCorner = new Texture2D(edgeWidth, edgeWidth);
					hotspotStyle.swCorner.wrapMode = TextureWrapMode.Repeat;
					hotspotStyle.seCorner = new Texture2D(edgeWidth, edgeWidth);
					hotspotStyle.seCorner.wrapMode = TextureWrapMode.Repeat;
					// The textures are created blank above and filled here from the border color,
					// border width, radius and background color.
					PosGuiLayers.InitBorders(borderColor, borderWidth, hotspotStyle.nEdge, (hotspotStyle.sEdge), (hotspotStyle.wEdge), (hotspotStyle.eEdge), (hotspotStyle.nwCorner), (hotspotStyle.neCorner), (hotspotStyle.swCorner), (hotspotStyle.seCorner), innerRadius, backgroundColor);
				}
				else
				{
					// Square styles reuse the single border texture for all four edges and leave
					// the corner fields null.
					hotspotStyle.nEdge = hotspotStyle.borderTexture;
					hotspotStyle.sEdge = hotspotStyle.borderTexture;
					hotspotStyle.wEdge = hotspotStyle.borderTexture;
					hotspotStyle.eEdge = hotspotStyle.borderTexture;
					hotspotStyle.nwCorner = null;
					hotspotStyle.neCorner = null;
					hotspotStyle.swCorner = null;
					hotspotStyle.seCorner = null;
				}
				hotspotStyles.Add(hotspotStyle);
			}
		}
		else
		{
			// Fallback used only when the resource can't be loaded: one square style with black
			// text and border on white, 4-pixel border and padding, and innerRadius left at 0 by
			// default(HotspotStyle).
			HotspotStyle defaultStyle = default(HotspotStyle);
			defaultStyle.font = new UniversalFont("Fonts/SubtitleFont");
			defaultStyle.fontSize = 14f;
			defaultStyle.borderTexture = new Texture2D(1, 1);
			defaultStyle.borderTexture.wrapMode = TextureWrapMode.Repeat;
			defaultStyle.borderTexture.SetPixel(0, 0, Color.black);
			defaultStyle.borderTexture.Apply();
			defaultStyle.backgroundTexture = new Texture2D(1, 1);
			defaultStyle.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
			defaultStyle.backgroundTexture.SetPixel(0, 0, Color.white);
			defaultStyle.backgroundTexture.Apply();
			defaultStyle.fontColor = Color.black;
			defaultStyle.borderWidth = 4f;
			defaultStyle.leftPadding = 4f;
			defaultStyle.rightPadding = 4f;
			defaultStyle.topPadding = 4f;
			defaultStyle.bottomPadding = 4f;
			defaultStyle.hasRoundedCorners = false;
			defaultStyle.nEdge = defaultStyle.borderTexture;
			defaultStyle.sEdge = defaultStyle.borderTexture;
			defaultStyle.wEdge = defaultStyle.borderTexture;
			defaultStyle.eEdge = defaultStyle.borderTexture;
			defaultStyle.nwCorner = null;
			defaultStyle.neCorner = null;
			defaultStyle.swCorner = null;
			defaultStyle.seCorner = null;
			hotspotStyles.Add(defaultStyle);
		}
		// Built after either branch, so it exists whether or not the XML loaded.
		blankTexture = new Texture2D(1, 1);
		blankTexture.wrapMode = TextureWrapMode.Repeat;
		blankTexture.SetPixel(0, 0, Color.clear);
		blankTexture.Apply();
	}
	
	/// <summary>
	/// Uses style 0 without word wrapping.
	/// </summary>
	public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor)
	{
		DrawHotspot(hotspotText, position, anchor, 0, false, 0f);
	}

	public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor, int index, bool wordWrap, float wordWrapWidth)
	{
		// Null, empty or whitespace-only text draws nothing at all.
		if (hotspotText == null || hotspotText.Trim().Length == 0)
			return;
		// The index is not range-checked here; an index outside the list makes the List indexer
		// throw ArgumentOutOfRangeException.
		HotspotStyle hotspotStyle = hotspotStyles[index];
		float scaleFactor = PosUiFitter.GetScaleFactor();
		// Scaled padding is rounded up to whole pixels; e.g. padding 4 at scale 1.3 gives 5.2,
		// which becomes 6.
		int leftPadding = Mathf.CeilToInt(hotspotStyle.leftPadding * scaleFactor);
		int rightPadding = Mathf.CeilToInt(hotspotStyle.rightPadding * scaleFactor);
		int topPadding = Mathf.CeilToInt(hotspotStyle.topPadding * scaleFactor);
		int bottomPadding = Mathf.CeilToInt(hotspotStyle.bottomPadding * scaleFactor);
		GUIStyle guiStyle = new GUIStyle();
		// The font size is multiplied by both the screen scale and the user's font-size
		// preference; e.g. 14 × 1.5 × 1.2 = 25.2, which becomes 26.
		hotspotStyle.font.ForSize(guiStyle, Mathf.CeilToInt(hotspotStyle.fontSize * scaleFactor * PosPrefsManager.GetFontSize()));
		guiStyle.padding = new RectOffset(leftPadding, rightPadding, topPadding, bottomPadding);
		guiStyle.normal.textColor = hotspotStyle.fontColor;
		GUIContent hotspotContent = new GUIContent(hotspotText);
		float minWidth = 0f;
		float labelWidth = 0f;
		// Wrapped labels take the caller's width and grow in height as lines are added; unwrapped
		// labels use their natural single-line width.
		if (wordWrap)
		{
			labelWidth = wordWrapWidth;
			guiStyle.wordWrap = true;
		}
		else
		{
			guiStyle.CalcMinMaxWidth(hotspotContent, out minWidth, out labelWidth);
		}
		float labelHeight = guiStyle.CalcHeight(hotspotContent, labelWidth);
		// The frame includes the inner radius and is at least 1 pixel thick; e.g. border 2 and
		// radius 6 at scale 0.5 give 4.
		float frameWidth = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scaleFactor, 1f);
		Rect labelRect = new Rect(0f, 0f, labelWidth, labelHeight);
		// The anchor gives the side of the label on which position lies. Left, right, upper and
		// lower anchors also step away by frameWidth, so the border rather than the text touches
		// position. Center and middle anchors only center the label.
		switch (anchor)
		{
			case TextAnchor.UpperLeft:
				labelRect.x = position.x + frameWidth;
				labelRect.y = position.y + frameWidth;
				break;
			case TextAnchor.MiddleLeft:
				labelRect.x = position.x + frameWidth;
				labelRect.y = position.y - labelHeight / 2f;
				break;
			case TextAnchor.LowerLeft:
				labelRect.x = position.x + frameWidth;
				labelRect.y = position.y - labelHeight - frameWidth;
				break;
			case TextAnchor.UpperCenter:
				labelRect.x = position.x - labelWidth / 2f;
				labelRect.y = position.y + frameWidth;
				break;
			case TextAnchor.MiddleCenter:
				labelRect.x = position.x - labelWidth / 2f;
				labelRect.y = position.y - labelHeight / 2f;
				break;
			case TextAnchor.LowerCenter:
				labelRect.x = position.x - labelWidth / 2f;
				labelRect.y = position.y - labelHeight - frameWidth;
				break;
			case TextAnchor.UpperRight:
				labelRect.x = position.x - labelWidth - frameWidth;
				labelRect.y = position.y + frameWidth;
				break;
			case TextAnchor.MiddleRight:
				labelRect.x = position.x - labelWidth - frameWidth;
				labelRect.y = position.y - labelHeight / 2f;
				break;
			case TextAnchor.LowerRight:
				labelRect.x = position.x - labelWidth - frameWidth;
				labelRect.y = position.y - labelHeight - frameWidth;
				break;
		}
		// These checks keep the label and its frame on screen: the left and top edges are pushed
		// in to frameWidth, and the right and bottom edges are pulled in to leave a 1-pixel
		// margin. The right and bottom checks run last, so a label wider or taller than the screen
		// ends with a negative x or y.
		if (labelRect.x - frameWidth < 0f)
		{
			labelRect.x = frameWidth;
		}
		if (labelRect.x + labelRect.width + frameWidth >= Screen.width)
		{
			labelRect.x = Screen.width - labelRect.width - frameWidth - 1f;
		}
		if (labelRect.y - frameWidth < 0f)
		{
			labelRect.y = frameWidth;
		}
		if (labelRect.y + labelRect.height + frameWidth >= Screen.height)
		{
			labelRect.y = Screen.height - labelRect.height - frameWidth - 1f;
		}
		// The border goes around labelRect, the background fills the label itself, and the text is
		// drawn last so it lies on top.
		PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge, labelRect, frameWidth, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner, hotspotStyle.swCorner, hotspotStyle.seCorner);
		GUI.DrawTexture(labelRect, hotspotStyle.backgroundTexture);
		GUI.Label(labelRect, hotspotContent, guiStyle);
	}

	/// <summary>
	/// HotspotStyle is a struct, so this returns a copy. Changing the copy's fields leaves the
	/// stored style alone, but its textures are the same objects.
	/// </summary>
	public static HotspotStyle GetHotspotStyle(int index)
	{
        return hotspotStyles[index];
	}

	/// <summary>
	/// Uses the same frame thickness as DrawHotspot, but the caller supplies the rect, so nothing
	/// is measured or clamped and no text is drawn.
	/// </summary>
	public static void DrawHotspotBackground(Rect hotspotRect, int index)
	{
        HotspotStyle hotspotStyle = hotspotStyles[index];
		float scaleFactor = PosUiFitter.GetScaleFactor();
		float frameWidth = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scaleFactor, 1f);
		PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge, hotspotRect, frameWidth, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner, hotspotStyle.swCorner, hotspotStyle.seCorner);
		GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
	}

	public static void DrawHotspotBackgroundRightTab(Rect hotspotRect, int index)
	{
        HotspotStyle hotspotStyle = hotspotStyles[index];
		float scaleFactor = PosUiFitter.GetScaleFactor();
		float frameWidth = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scaleFactor, 1f);
		// blankTexture stands in for the east edge and both east corners, so the frame's right
		// side is drawn transparent and stays open.
		PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, blankTexture, hotspotRect, frameWidth, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, blankTexture, hotspotStyle.swCorner, blankTexture);
		GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
	}
	
	/// <summary>
	/// Sizes are stored unscaled and scaled at draw time. The corner fields stay null unless
	/// hasRoundedCorners is true.
	/// </summary>
	public struct HotspotStyle
	{
		public UniversalFont font;
		public float fontSize;
		public Texture2D borderTexture;
		public Texture2D backgroundTexture;
		public Color fontColor;
		public float borderWidth;
		public float leftPadding;
		public float rightPadding;
		public float topPadding;
		public float bottomPadding;
		public bool hasRoundedCorners;
		public float innerRadius;
		public Texture2D nEdge;
		public Texture2D sEdge;
		public Texture2D wEdge;
		public Texture2D eEdge;
		public Texture2D nwCorner;
		public Texture2D neCorner;
		public Texture2D swCorner;
		public Texture2D seCorner;
	}
}
