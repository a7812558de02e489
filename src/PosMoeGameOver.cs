/*
 * Draws a full-screen game-over panel with Unity's immediate-mode GUI and runs one of three
 * choices the player clicks. Create builds a single shared instance as a GUI layer. Show stores
 * the death reason and retry action and opens the panel; Dismiss closes it. While the panel is
 * open, each OnGUI pass draws the background, title, reason and three buttons through
 * DisplayLabel, reports hover state to the cursor manager, and consumes left-mouse events.
 */
using System;
using System.Linq;
using UnityEngine;
using Phoenix;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Gameplay;

public class PosMoeGameOver : MonoBehaviour
{
    // Singleton.
	private static PosMoeGameOver gameOver;

	// States.
	private Boolean isOpen;

	// Backgrounds.
	private Texture2D blackBackground;
	private Texture2D bg;
	private Texture2D button;

	// Colors.
	private Color blueColor = new Color(0.5529f, 0.9216f, 0.96078f, 1);

	// Fonts.
	private UniversalFont interfaceFont;

	// Death reasons.
	private String deathLineID;
	/// <summary>
	/// May be null; Retry then only closes the panel.
	/// </summary>
	private IAction retryAction = null;


	public PosMoeGameOver()
	{
	}

	/// <summary>
	/// The first call creates the layer and caches it in the static field; every later call returns
	/// that same instance.
	/// </summary>
	public static PosMoeGameOver Create()
	{
		if (gameOver == null)
		{
			gameOver = PosGuiLayers.CreateGUILayer<PosMoeGameOver>("Moe Game Over");
		}
		return gameOver;
	}

	/// <summary>
	/// Nothing is drawn until the next OnGUI pass. deathLineID becomes the suffix of the
	/// translation key for the reason label, and also its fallback text.
	/// </summary>
	public void Show(String deathLineID, IAction retryAction)
	{
		this.deathLineID = deathLineID;
		this.retryAction = retryAction;
		isOpen = true;
	}

	public void Dismiss()
	{
		isOpen = false;
	}

	public void OnGUI()
	{
		// A negative depth draws this layer above GUI layers with a higher depth.
		GUI.depth = -5;

		// Load resources and create style.
        if (bg == null)
		{
			// All textures and the font are loaded together on the first OnGUI call that finds bg
			// unset.
			blackBackground = new Texture2D(1, 1);
			blackBackground.wrapMode = TextureWrapMode.Repeat;
			blackBackground.SetPixel(0, 0, Color.black);
			blackBackground.Apply();
			interfaceFont = new UniversalFont("Fonts/BaucherGotURWExt-Med");
			bg = Resources.Load("Interfaces/GameOver/GameOverBackground", typeof(Texture2D)) as Texture2D;
			button = Resources.Load("Interfaces/GameOver/GameOverButton", typeof(Texture2D)) as Texture2D;
        }

        // Get the cursor manager.
        ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;

        // While closed, hover exit is reported on every pass, so the cursor manager does not keep
        // a hover from this layer.
        if (!isOpen)
        {
        	cursorManager.NotifyHoverGUIExited(gameObject);
        	return;
        }

        // Notify that the GUI is covering the screen.
        cursorManager.NotifyHoverGUIEntered(gameObject);

        // Lock to the screen.
		float scaleFactor = PosUiFitter.GetXScaleFactor();
		// The X scale factor sizes both width and height, so the art keeps its aspect ratio.
		Rect guiRect = PosUiFitter.GetGUIRect();

		// Center the background on the screen.
		float backgroundWidth = bg.width * scaleFactor;
		float backgroundHeight = bg.height * scaleFactor;
		Rect backgroundRect = new Rect(guiRect.center.x - backgroundWidth / 2.0f,
			guiRect.center.y - backgroundHeight / 2.0f, backgroundWidth, backgroundHeight);
        GUI.DrawTexture(backgroundRect, bg);

        // Position the buttons.
		float buttonWidth = button.width * scaleFactor;
		float buttonHeight = button.height * scaleFactor;
        // Offsets are in the background's source pixels. At scaleFactor 0.5, the button row sits
        // 435 px below the panel top, and Menu and Retry are centred 200 px to each side of
        // Restore.
        Rect restoreRect = new Rect(backgroundRect.center.x - buttonWidth / 2.0f,
        	backgroundRect.y + 870 * scaleFactor - buttonHeight / 2.0f, buttonWidth, buttonHeight);
        Rect menuRect = new Rect(backgroundRect.center.x - 400 * scaleFactor - buttonWidth / 2.0f,
        	restoreRect.y, buttonWidth, buttonHeight);
        Rect retryRect = new Rect(backgroundRect.center.x + 400 * scaleFactor - buttonWidth / 2.0f,
        	restoreRect.y, buttonWidth, buttonHeight);

        // Get the mouse position for hover states and press detections.
        Event e = Event.current;
        Vector2 mousePos = e.mousePosition;

        // Title.
		DisplayLabel(
			backgroundRect.center.x,
			backgroundRect.y + 70 * 2 * scaleFactor,
			"Title",
			blueColor,
			50,
			TextAnchor.MiddleCenter,
			true,
			true);

        // Death Reason.
        DisplayLabel(
        	backgroundRect.center.x,
        	backgroundRect.y + (35 + 320) * 2 * scaleFactor,
        	deathLineID,
        	blueColor,
        	40,
        	TextAnchor.MiddleCenter,
        	true,
        	true,
        	true,
        	backgroundRect.width * 0.8f);

        // Menu.
        GUI.DrawTexture(menuRect, button);
		DisplayLabel(
			menuRect.center.x,
			menuRect.center.y + 8 * scaleFactor,
			"Menu",
			blueColor,
			40,
			TextAnchor.MiddleCenter,
			true,
			true);
		// A click acts on left-mouse-up. The event is consumed so no other GUI handler also reacts
		// to it.
		if (menuRect.Contains(mousePos))
		{
			// Signal hover.
            cursorManager.EnableHoverGUIFlag(gameObject);

            // Signal action.
			if (PosGuiLayers.IsLeftMouseUp(true))
			{
				e.Use();
				Dismiss();
				// Fades back in from black over 3 seconds, but only if the screen is fully faded
				// out.
				if (Phoenix.LogicManager.LogicManager.InterfaceManager.ScreenFader.IsFadedOut())
				{
					Phoenix.LogicManager.LogicManager.InterfaceManager.ScreenFader.FadeIn(Color.black, 3.0f);
				}
				Phoenix.LogicManager.LogicManager.InterfaceManager.MainMenu.Show(true);
			}
		}

		// Restore.
        GUI.DrawTexture(restoreRect, button);
 		// Restore and Retry take their y from menuRect, and all three buttons share one row, so
 		// their labels line up.
 		DisplayLabel(
			restoreRect.center.x,
			menuRect.center.y + 8 * scaleFactor,
			"Restore",
			blueColor,
			40,
			TextAnchor.MiddleCenter,
			true,
			true);
		if (restoreRect.Contains(mousePos))
		{
			// Signal hover.
            cursorManager.EnableHoverGUIFlag(gameObject);

            // Signal action.
			if (PosGuiLayers.IsLeftMouseUp(true))
			{
				e.Use();
				Dismiss();
				if (Phoenix.LogicManager.LogicManager.InterfaceManager.ScreenFader.IsFadedOut())
				{
					Phoenix.LogicManager.LogicManager.InterfaceManager.ScreenFader.FadeIn(Color.black, 3.0f);
				}
				// Same as Menu, except that it also sets TriggerLoadScreen on the main menu, which
				// is cast to PosMoeMainMenu.
				Phoenix.LogicManager.LogicManager.InterfaceManager.MainMenu.Show(true);
				(Phoenix.LogicManager.LogicManager.InterfaceManager.MainMenu as PosMoeMainMenu).TriggerLoadScreen = true;
			}
		}

		// Retry.
        GUI.DrawTexture(retryRect, button);
		DisplayLabel(
			retryRect.center.x,
			menuRect.center.y + 8 * scaleFactor,
			"Retry",
			blueColor,
			40,
			TextAnchor.MiddleCenter,
			true,
			true);
		if (retryRect.Contains(mousePos))
		{
			// Signal hover.
            cursorManager.EnableHoverGUIFlag(gameObject);

            // Signal action.
			if (PosGuiLayers.IsLeftMouseUp(true))
			{
				e.Use();
				Dismiss();
				// Without an action, clicking Retry only dismisses the panel.
				if (retryAction != null)
				{
					retryAction.Trigger();
				}
			}
		}

		// Use mouse events to block pass-through.
        if (PosGuiLayers.IsLeftMouseUp(true) || PosGuiLayers.IsLeftMouseDown(true))
        {
        	// Any left press or release still left in the frame is consumed, so clicks anywhere on
        	// screen don't reach layers below while the panel is open.
        	e.Use();
        }
	}

	/// <summary>
	/// Translates the text under the key "GUI_GameOver_" plus the text, falling back to the raw
	/// text. It then sizes the label, positions its rect from the anchor flags, draws it and
	/// returns that rect.
	/// </summary>
	private Rect DisplayLabel(float x, float y, String text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool wordWrap = false, float wordWrapWidth = 0)
	{
		float scaleFactor = PosUiFitter.GetXScaleFactor();

		// Translate.
		String trans = PosTranslator.GetValue("GUI_GameOver_" + text, text);

		// Prepare the label.
		GUIContent labelContent = new GUIContent(trans);
        GUIStyle labelStyle = new GUIStyle();
        labelStyle.alignment = textAnchor;
        labelStyle.normal.textColor = color;
        // The size scales with the screen and is rounded up: 40 at scale 0.5 gives 20, and 50 at
        // 0.33 gives 17.
        interfaceFont.ForSize(labelStyle, Mathf.CeilToInt(fontSize * scaleFactor));

        // Word wrap.
        labelStyle.wordWrap = wordWrap;

		// Get its size.
		float minWidth = 0;
		float maxWidth = 0;
		// A wrapped label uses the given width and grows in height. An unwrapped label uses its
		// natural single-line width.
		if (wordWrap)
		{
			maxWidth = wordWrapWidth;
		}
		else
		{
			labelStyle.CalcMinMaxWidth(labelContent, out minWidth, out maxWidth);
		}
        float height = labelStyle.CalcHeight(labelContent, maxWidth);
        if (xCentered)
        {
        	// Centring subtracts half the size, so a 300 px wide label at x 960 starts at 810.
        	x -= (maxWidth / 2);
        }
        if (yCentered)
        {
        	y -= (height / 2);
        }
		// The right and lower anchor shifts apply on top of any centring shift above.
		if (textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.UpperRight)
		{
			x -= maxWidth;
		}
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight)
		{
			y -= height;
		}

		// Build its rect.
		Rect rect = new Rect(x, y, maxWidth, height);

		// Display.
		GUI.Label(rect, labelContent, labelStyle);

		// Return its rect.
		return rect;
	}
}
