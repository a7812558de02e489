using UnityEngine;
using Phoenix.LogicManager;
using Phoenix.Ui;

/// <summary>
/// Base of the scene objects and GUI elements the player can hover and click. Every frame it
/// tells the cursor manager while the mouse is over it; PosGuiLayers.ClickUpdate calls Update
/// again on a click, which then runs ClickAction. Its hotspot (the hover text at its centre) is
/// drawn while the hotspots are revealed.
/// </summary>
public class PosClickableObject : MonoBehaviour {

	/// <summary>
	/// The translation key of the hover text (see PosScript.GetHoverText).
	/// </summary>
	public string HotspotKey;

	/// <summary>
	/// The cursor shown while hovering.
	/// </summary>
	protected string pointerName = "Pointer";

	protected string hoverText;

	/// <summary>
	/// When set, DrawAlternativeHover is drawn every GUI pass in place of the hotspot and the
	/// hover text next to the cursor.
	/// </summary>
	protected bool hasAlternativeToHover;

	/// <summary>
	/// The object's centre on the screen in GUI coordinates (y down), updated before drawing.
	/// </summary>
	protected Vector2 centerPoint;

	/// <summary>
	/// True while the cursor manager holds this object as the hovered one.
	/// </summary>
	protected bool hoverOn;

	private bool isAvailable;
	private bool isSetUp;

	/// <summary>
	/// Whether the object answers the mouse now.
	/// </summary>
	protected virtual bool IsAvailable() {
		return !PosGuiLayers.IsBusy;
	}

	/// <summary>
	/// Receives the result of IsAvailable every frame, for subclasses that change their look with
	/// it.
	/// </summary>
	protected virtual void ParseIsAvailableCheck(bool isAvailable) {
	}

	protected virtual void ClickAction() {
	}

	protected virtual void DrawAlternativeHover() {
	}

	/// <summary>
	/// Runs every frame to follow the hover; called by PosGuiLayers.ClickUpdate during the click
	/// event, it runs the click instead.
	/// </summary>
	public void Update() {
		SetUp();
		isAvailable = IsAvailable();
		ParseIsAvailableCheck(isAvailable);

		if (PosGuiLayers.IsLeftMouseUp(true)) {
			if (isAvailable) {
				// The click is taken by this object, so the character does not walk to it.
				PosGuiLayers.CharacterPathClick = false;
				ClickAction();
			}
			return;
		}

		if (isAvailable && PosGuiLayers.IsMouseHover(gameObject)) {
			ICursorManager cursorManager = CursorManager;
			hoverOn = cursorManager == null || cursorManager.NotifyHoverEntered(gameObject, GetType(), pointerName, hasAlternativeToHover ? null : hoverText);
		}
		else if (hoverOn) {
			Exited();
		}
	}

	/// <summary>
	/// Ends the hover, for example when the object is disabled.
	/// </summary>
	public void Exited() {
		ICursorManager cursorManager = CursorManager;
		if (cursorManager != null) {
			cursorManager.NotifyHoverExited(gameObject, GetType());
		}
		hoverOn = false;
	}

	/// <summary>
	/// Reads the hover text again in the new language; a current hover is ended so that it starts
	/// again with the new text.
	/// </summary>
	public void OnLanguageChange() {
		hoverText = PosScript.GetHoverText(HotspotKey);
		if (hoverOn) {
			Exited();
		}
	}

	public void OnGUI() {
		// Behind the interface layers (lower depths draw on top).
		GUI.depth = 10;
		if (Event.current.type != EventType.Repaint) {
			return;
		}
		SetUp();
		if (!isAvailable || PosGuiLayers.IsGUIOff || PosGuiLayers.HideOverlayGUI || !UpdateCenterPoint()) {
			return;
		}

		if (hasAlternativeToHover) {
			DrawAlternativeHover();
		}
		else if (!PosGuiLayers.DisableHotspotButton && (PosGuiLayers.CheckHotspotTrigger() || PosGuiLayers.HotspotTriggerOverride || PosGuiLayers.HotspotTriggerOverride2)) {
			PosUiHotspots.DrawHotspot(hoverText, new Vector3(centerPoint.x, centerPoint.y, 0f), TextAnchor.MiddleCenter);
		}
	}

	/// <summary>
	/// Subclasses set up in their own Start, so the hover text is read here on first use when
	/// none was set.
	/// </summary>
	private void SetUp() {
		if (!isSetUp) {
			isSetUp = true;
			if (hoverText == null) {
				hoverText = PosScript.GetHoverText(HotspotKey);
			}
		}
	}

	/// <summary>
	/// A GUI element's rect is placed in the main camera's viewport as PosGuiLayers hit-tests it;
	/// a scene object's centre is that of its collider, else its renderer, else its position.
	/// False when the object is behind the camera.
	/// </summary>
	private bool UpdateCenterPoint() {
		Camera cam = Camera.main;
		GUIElement guiElement = GetComponent<GUIElement>();
		if (guiElement != null) {
			Vector2 center = guiElement.GetScreenRect().center;
			if (cam != null) {
				center = new Vector2(center.x * cam.rect.width + cam.rect.x * Screen.width, center.y * cam.rect.height + cam.rect.y * Screen.height);
			}
			centerPoint = new Vector2(center.x, Screen.height - center.y);
			return true;
		}
		if (cam == null) {
			return false;
		}

		Vector3 worldCenter = transform.position;
		Collider objCollider = GetComponent<Collider>();
		Renderer objRenderer = GetComponent<Renderer>();
		if (objCollider != null) {
			worldCenter = objCollider.bounds.center;
		}
		else if (objRenderer != null) {
			worldCenter = objRenderer.bounds.center;
		}
		Vector3 screenPoint = cam.WorldToScreenPoint(worldCenter);
		if (screenPoint.z < 0f) {
			return false;
		}
		centerPoint = new Vector2(screenPoint.x, Screen.height - screenPoint.y);
		return true;
	}

	private static ICursorManager CursorManager {
		get {
			IInterfaceManager ui = LogicManager.InterfaceManager;
			return ui != null ? ui.CursorManager : null;
		}
	}
}
