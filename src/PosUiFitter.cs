/*
 * Maps a target design resolution, 1920x1080 by default, onto the screen. It recomputes the GUI
 * rect and scale factors only when the screen size changes and exposes them through static
 * getters. With fitGUIOnScene the rect keeps the target aspect ratio and is centered; otherwise it
 * fills the screen. Ctrl+backquote toggles the children of the "Gameplay" object.
 */
using UnityEngine;

public class PosUiFitter : MonoBehaviour {
	
	private static PosUiFitter posUIFitter = null;

	private static bool resolutionChanged = false;
	private static Vector2 targetResolution = new Vector2(1920, 1080);
	private static Vector2 currentResolution = new Vector2(0, 0);
	private static Rect guiRect = new Rect(0, 0, 1920, 1080);
	private static float xScaleFactor = 1f;
	private static float yScaleFactor = 1f;
	private static float scaleFactor = 1f;
	private static bool fitGUIOnScene = false;
	private bool isHidingGUI;

	public static PosUiFitter Create() {
		if (posUIFitter == null) {
			posUIFitter = PosGuiLayers.CreateGUILayer<PosUiFitter>("POS UI Fitter");
		}
		return posUIFitter;
	}

	public void OnGUI() {
		GUI.depth = -100;
		// Cleared at the start of each OnGUI call, so IsResolutionChanged reports a change only
		// until the next call.
		resolutionChanged = false;
		Vector2 newResolution = new Vector2(Screen.width, Screen.height);
		if (!newResolution.Equals(currentResolution)) {
			xScaleFactor = Screen.width / targetResolution.x;
			yScaleFactor = Screen.height / targetResolution.y;
			if (fitGUIOnScene) {
				// Scales by height first and falls back to width if that overflows. For a
				// 1280x1024 screen, 1920*0.948 = 1820 exceeds 1280, so 0.667 is used, giving a
				// 1280x720 rect offset 152 pixels down.
				float width = targetResolution.x * yScaleFactor;
				float height = targetResolution.y * yScaleFactor;
				if (xScaleFactor < yScaleFactor) {
					if (width > Screen.width || height > Screen.height) {
						width = targetResolution.x * xScaleFactor;
						height = targetResolution.y * xScaleFactor;
					}
				}
				guiRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
				xScaleFactor = width / targetResolution.x;
				yScaleFactor = height / targetResolution.y;
			} else {
				guiRect = new Rect(0, 0, Screen.width, Screen.height);
			}
			// The factor nearer 1 becomes min and the other becomes max. For 1280x1024 without
			// fitting, x is 0.667 and y is 0.948, so min is 0.948 and, since the screen is not
			// larger on both axes, scaleFactor is 0.948.
			float minScaleFactor = yScaleFactor;
			float maxScaleFactor = xScaleFactor;
			if (Mathf.Abs(yScaleFactor-1f)>Mathf.Abs(xScaleFactor-1f)) {
				minScaleFactor = xScaleFactor;
				maxScaleFactor = yScaleFactor;
			}
			// Compares the new resolution against the target, so a screen larger on both axes
			// takes maxScaleFactor.
			if (newResolution.x > targetResolution.x && newResolution.y > targetResolution.y) {
				scaleFactor = maxScaleFactor;
			} else {
				scaleFactor = minScaleFactor;
			}
			currentResolution = newResolution;
			resolutionChanged = true;
		}

		if (Event.current.control && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.BackQuote) {
			// Hide GUI
			isHidingGUI = !isHidingGUI;
			// The key event is consumed so later GUI layers do not also handle it.
			Event.current.Use();

			var gameplay = GameObject.Find("Gameplay");
			if (gameplay != null)
			{
				foreach (Transform child in gameplay.transform) {
					// Leaves this fitter's own object active so the shortcut can still turn the
					// rest back on.
					if (child.gameObject != gameplay && child.gameObject != gameObject) {
						child.gameObject.active = !isHidingGUI;
					}
				}
			}
		}
	}

	public static void SetTargetResolution(Vector2 targetResolution, bool fitGUIOnScene) {
		PosUiFitter.targetResolution = targetResolution;
		PosUiFitter.fitGUIOnScene = fitGUIOnScene;
		// Clearing currentResolution makes the next OnGUI see a size mismatch and recompute with
		// the new target.
		currentResolution = new Vector2(0, 0);
	}

	public static bool IsResolutionChanged() {
		return resolutionChanged;
	}

	public static Rect GetGUIRect() {
		return guiRect;
	}

	public static float GetXScaleFactor() {
		return xScaleFactor;
	}

	public static float GetYScaleFactor() {
		return yScaleFactor;
	}

	public static float GetScaleFactor() {
		return scaleFactor;
	}
}
