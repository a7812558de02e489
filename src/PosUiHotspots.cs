using Phoenix.Ui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Phoenix.Utilities;

public class PosUiHotspots : MonoBehaviour
{
	private static List<HotspotStyle> hotspotStyles;
	private static Texture2D blankTexture;

	/// <summary>
	/// Runs once, before the first use of any static member, so every DrawHotspot call sees a style
	/// list that is already filled.
	/// </summary>
	static PosUiHotspots()
	{
		hotspotStyles = new List<HotspotStyle>();
		// Each child element of the root in this resource becomes one style, and its position in
		// the file is the index callers pass in.
		TextAsset textAsset = Resources.Load("Interfaces/Hotspots/HotspotStyles", typeof(TextAsset)) as TextAsset;
		if (textAsset != null)
		{
			MemoryStream inStream = new MemoryStream(textAsset.bytes);
			XmlDocument xmlDocument = new XmlDocument();
			// Without a resolver, any external entity or DTD the file refers to is never fetched
			// while loading.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(inStream);
			inStream.Close();
			foreach (XmlNode childNode in xmlDocument.DocumentElement.ChildNodes)
			{
				XmlElement hotspotStyleParameter = childNode as XmlElement;
				// Text, comment and whitespace nodes are skipped, so they do not shift the style
				// indices.
				if ((hotspotStyleParameter == null))
					continue;
				HotspotStyle item = default(HotspotStyle);
				item.font = new UniversalFont(PosXml.ReadParameter(hotspotStyleParameter, "Font"));
				item.fontSize = PosXml.ReadInt(hotspotStyleParameter, "FontSize");
				Color color = PosXml.ReadColor(hotspotStyleParameter, "BorderColor", Color.black);
				// A 1x1 texture with Repeat wrap stretches to fill any rect in one flat colour.
				item.borderTexture = new Texture2D(1, 1);
				item.borderTexture.wrapMode = TextureWrapMode.Repeat;
				item.borderTexture.SetPixel(0, 0, color);
				item.borderTexture.Apply();
				Color color2 = PosXml.ReadColor(hotspotStyleParameter, "BackgroundColor", Color.white);
				item.backgroundTexture = new Texture2D(1, 1);
				item.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
				item.backgroundTexture.SetPixel(0, 0, color2);
				item.backgroundTexture.Apply();
				item.fontColor = PosXml.ReadColor(hotspotStyleParameter, "FontColor", Color.black);
				item.borderWidth = PosXml.ReadInt(hotspotStyleParameter, "BorderWidth");
				// Padding sets the shared default, and each side can override it, e.g. Padding=6
				// with LeftPadding=2 gives 2,6,6,6.
				int num = PosXml.ReadInt(hotspotStyleParameter, "Padding", 0);
				item.leftPadding = PosXml.ReadInt(hotspotStyleParameter, "LeftPadding", num);
				item.rightPadding = PosXml.ReadInt(hotspotStyleParameter, "RightPadding", num);
				item.topPadding = PosXml.ReadInt(hotspotStyleParameter, "TopPadding", num);
				item.bottomPadding = PosXml.ReadInt(hotspotStyleParameter, "BottomPadding", num);
				item.hasRoundedCorners = PosXml.ReadBool(hotspotStyleParameter, "HasRoundedCorners", false);
				item.innerRadius = PosXml.ReadInt(hotspotStyleParameter, "InnerRadius", 0);
				if (item.hasRoundedCorners)
				{
					int num2 = (int)item.innerRadius;
					int num3 = (int)item.borderWidth;
					// The edge and corner textures span the inner radius plus the border width,
					// e.g. radius 3 and border 2 give 5-pixel-wide edges and 5x5 corners.
					int num4 = num2 + num3;
					item.nEdge = new Texture2D(1, num4);
					item.nEdge.wrapMode = TextureWrapMode.Repeat;
					item.sEdge = new Texture2D(1, num4);
					item.sEdge.wrapMode = TextureWrapMode.Repeat;
					item.wEdge = new Texture2D(num4, 1);
					item.wEdge.wrapMode = TextureWrapMode.Repeat;
					item.eEdge = new Texture2D(num4, 1);
					item.eEdge.wrapMode = TextureWrapMode.Repeat;
					item.nwCorner = new Texture2D(num4, num4);
					item.nwCorner.wrapMode = TextureWrapMode.Repeat;
					item.neCorner = new Texture2D(num4, num4);
					item.neCorner.wrapMode = TextureWrapMode.Repeat;
					item.swCorner = new Texture2D(num4, num4);
					item.swCorner.wrapMode = TextureWrapMode.Repeat;
					item.seCorner = new Texture2D(num4, num4);
					item.seCorner.wrapMode = TextureWrapMode.Repeat;
					PosGuiLayers.InitBorders(color, num3, item.nEdge, (item.sEdge), (item.wEdge), (item.eEdge), (item.nwCorner), (item.neCorner), (item.swCorner), (item.seCorner), num2, color2);
				}
				else
				{
					item.nEdge = item.borderTexture;
					item.sEdge = item.borderTexture;
					item.wEdge = item.borderTexture;
					item.eEdge = item.borderTexture;
					item.nwCorner = null;
					item.neCorner = null;
					item.swCorner = null;
					item.seCorner = null;
				}
				hotspotStyles.Add(item);
			}
		}
		else
		{
			// With no style file present, exactly one style exists, so only index 0 is valid.
			HotspotStyle item2 = default(HotspotStyle);
			item2.font = new UniversalFont("Fonts/SubtitleFont");
			item2.fontSize = 14f;
			item2.borderTexture = new Texture2D(1, 1);
			item2.borderTexture.wrapMode = TextureWrapMode.Repeat;
			item2.borderTexture.SetPixel(0, 0, Color.black);
			item2.borderTexture.Apply();
			item2.backgroundTexture = new Texture2D(1, 1);
			item2.backgroundTexture.wrapMode = TextureWrapMode.Repeat;
			item2.backgroundTexture.SetPixel(0, 0, Color.white);
			item2.backgroundTexture.Apply();
			item2.fontColor = Color.black;
			item2.borderWidth = 4f;
			item2.leftPadding = 4f;
			item2.rightPadding = 4f;
			item2.topPadding = 4f;
			item2.bottomPadding = 4f;
			item2.hasRoundedCorners = false;
			item2.nEdge = item2.borderTexture;
			item2.sEdge = item2.borderTexture;
			item2.wEdge = item2.borderTexture;
			item2.eEdge = item2.borderTexture;
			item2.nwCorner = null;
			item2.neCorner = null;
			item2.swCorner = null;
			item2.seCorner = null;
			hotspotStyles.Add(item2);
		}
		blankTexture = new Texture2D(1, 1);
		blankTexture.wrapMode = TextureWrapMode.Repeat;
		// Fully transparent, so passing it in place of an edge or corner leaves that side undrawn.
		blankTexture.SetPixel(0, 0, Color.clear);
		blankTexture.Apply();
	}
	
	public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor)
	{
		DrawHotspot(hotspotText, position, anchor, 0, false, 0f);
	}

	/// <summary>
	/// Blank or whitespace-only text draws nothing, and an index outside the loaded styles throws.
	/// </summary>
	public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor, int index, bool wordWrap, float wordWrapWidth)
	{
		if (hotspotText == null || hotspotText.Trim().Length == 0)
			return;
		HotspotStyle hotspotStyle = hotspotStyles[index];
		float scaleFactor = PosUiFitter.GetScaleFactor();
		int leftPadding = Mathf.CeilToInt(hotspotStyle.leftPadding * scaleFactor);
		int rightPadding = Mathf.CeilToInt(hotspotStyle.rightPadding * scaleFactor);
		int topPadding = Mathf.CeilToInt(hotspotStyle.topPadding * scaleFactor);
		int bottomPadding = Mathf.CeilToInt(hotspotStyle.bottomPadding * scaleFactor);
		GUIStyle guiStyle = new GUIStyle();
		// The font size applies both the screen scale and the player's font preference, rounded
		// up.
		hotspotStyle.font.ForSize(guiStyle, Mathf.CeilToInt(hotspotStyle.fontSize * scaleFactor * PosPrefsManager.GetFontSize()));
		guiStyle.padding = new RectOffset(leftPadding, rightPadding, topPadding, bottomPadding);
		guiStyle.normal.textColor = hotspotStyle.fontColor;
		GUIContent gUIContent = new GUIContent(hotspotText);
		float num = 0f;
		float num2 = 0f;
		if (wordWrap)
		{
			num2 = wordWrapWidth;
			guiStyle.wordWrap = true;
		}
		else
		{
			// Without wrapping, the box is as wide as the text's widest line. With wrapping, the
			// caller's width is used as given.
			guiStyle.CalcMinMaxWidth(gUIContent, out num, out num2);
		}
		float num3 = guiStyle.CalcHeight(gUIContent, num2);
		// This is the border thickness outside the text rect, kept at least 1 pixel so the clamps
		// below always leave a margin.
		float num4 = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scaleFactor, 1f);
		Rect position2 = new Rect(0f, 0f, num2, num3);
		// The anchor tells which side of the point the label sits on, offset by the border so the
		// frame does not cover the point. Middle anchors centre on the point with no offset.
		switch (anchor)
		{
			case TextAnchor.UpperLeft:
				position2.x = position.x + num4;
				position2.y = position.y + num4;
				break;
			case TextAnchor.MiddleLeft:
				position2.x = position.x + num4;
				position2.y = position.y - num3 / 2f;
				break;
			case TextAnchor.LowerLeft:
				position2.x = position.x + num4;
				position2.y = position.y - num3 - num4;
				break;
			case TextAnchor.UpperCenter:
				position2.x = position.x - num2 / 2f;
				position2.y = position.y + num4;
				break;
			case TextAnchor.MiddleCenter:
				position2.x = position.x - num2 / 2f;
				position2.y = position.y - num3 / 2f;
				break;
			case TextAnchor.LowerCenter:
				position2.x = position.x - num2 / 2f;
				position2.y = position.y - num3 - num4;
				break;
			case TextAnchor.UpperRight:
				position2.x = position.x - num2 - num4;
				position2.y = position.y + num4;
				break;
			case TextAnchor.MiddleRight:
				position2.x = position.x - num2 - num4;
				position2.y = position.y - num3 / 2f;
				break;
			case TextAnchor.LowerRight:
				position2.x = position.x - num2 - num4;
				position2.y = position.y - num3 - num4;
				break;
		}
		// These clamps push the label, border included, back inside the screen. Left and top are
		// checked before right and bottom, so a label larger than the screen ends up pinned to the
		// bottom-right.
		if (position2.x - num4 < 0f)
		{
			position2.x = num4;
		}
		if (position2.x + position2.width + num4 >= Screen.width)
		{
			position2.x = Screen.width - position2.width - num4 - 1f;
		}
		if (position2.y - num4 < 0f)
		{
			position2.y = num4;
		}
		if (position2.y + position2.height + num4 >= Screen.height)
		{
			position2.y = Screen.height - position2.height - num4 - 1f;
		}
		// The border goes first so the background and text are drawn over its inner edge.
		PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge, position2, num4, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner, hotspotStyle.swCorner, hotspotStyle.seCorner);
		GUI.DrawTexture(position2, hotspotStyle.backgroundTexture);
		GUI.Label(position2, gUIContent, guiStyle);
	}

	public static HotspotStyle GetHotspotStyle(int index)
	{
        return hotspotStyles[index];
	}

	public static void DrawHotspotBackground(Rect hotspotRect, int index)
	{
        HotspotStyle hotspotStyle = hotspotStyles[index];
		float scaleFactor = PosUiFitter.GetScaleFactor();
		float num = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scaleFactor, 1f);
		PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, hotspotStyle.eEdge, hotspotRect, num, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, hotspotStyle.neCorner, hotspotStyle.swCorner, hotspotStyle.seCorner);
		GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
	}

	public static void DrawHotspotBackgroundRightTab(Rect hotspotRect, int index)
	{
        HotspotStyle hotspotStyle = hotspotStyles[index];
		float scaleFactor = PosUiFitter.GetScaleFactor();
		float num = Mathf.Max((hotspotStyle.borderWidth + hotspotStyle.innerRadius) * scaleFactor, 1f);
		// The east edge and both east corners use the transparent texture, which leaves the right
		// side open so the box joins a tab.
		PosGuiLayers.DrawBorder(hotspotStyle.nEdge, hotspotStyle.sEdge, hotspotStyle.wEdge, blankTexture, hotspotRect, num, hotspotStyle.hasRoundedCorners, hotspotStyle.nwCorner, blankTexture, hotspotStyle.swCorner, blankTexture);
		GUI.DrawTexture(hotspotRect, hotspotStyle.backgroundTexture);
	}
	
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
