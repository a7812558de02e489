using UnityEngine;

public class PosMoeCursorManager : PosUiCursorManager
{
	private static PosMoeCursorManager cursorManager;

	// Font.
	private Font seqInfoFont;

	public PosMoeCursorManager()
	{
	}

	public static PosMoeCursorManager Create()
	{
		// Created once and cached, so every caller shares one layer and Start runs on a single
		// instance.
		if (cursorManager == null)
		{
			cursorManager = PosGuiLayers.CreateGUILayer<PosMoeCursorManager>("Moe Cursor Manager");
		}
		return cursorManager;
	}

	public override void Start()
	{
		base.Start();
		ResetCursors();

		// Keep the seq info in the top left corner.
		seqInfoTopLeft = new Vector2(20, 150);

		// Set the font.
		seqInfoFont = Resources.Load("Fonts/MavenPro-Medium", typeof(Font)) as Font;
		seqInfoSize = 20;

	}

	public override void ResetCursors()
	{
		SetCursor("Pointer");
		SetWaitCursor("PointerWait");
		SetGUICursor("Pointer");
	}

	public override void SetSeqInfoStyle()
	{
		// Call the raw overriden style.
		base.SetSeqInfoStyle();

		// Add the font.
		seqInfoStyle.font = seqInfoFont;

		// Add a background.
		seqInfoStyle.normal.textColor = Color.black;
		// A 1x1 texture with Repeat wrap fills the whole label rect with one colour, white at 75%
		// opacity. Apply must follow SetPixel or the pixel is not uploaded.
		seqInfoStyle.normal.background = new Texture2D(1, 1);
		seqInfoStyle.normal.background.SetPixel(0, 0, new Color(1, 1, 1, 0.75f));
		seqInfoStyle.normal.background.wrapMode = TextureWrapMode.Repeat;
		seqInfoStyle.normal.background.Apply();
	}
}
