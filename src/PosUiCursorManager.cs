/*
 * Chooses and draws the mouse cursor on every GUI pass, picking from named cursors loaded out of
 * an XML resource. Create makes one shared instance, and Start loads the cursors and subscribes to
 * low-memory notices. GUI widgets and scene objects report hover enter and exit through the Notify
 * methods, which let one object at a time hold the hover. OnGUI then picks the wait, GUI-hover,
 * scene-hover or base cursor and draws it with optional hover text. In debug builds it can also
 * list the sequences that are playing.
 */
using Phoenix.Ui;
using Phoenix.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class PosUiCursorManager : MonoBehaviour, ICursorManager {

	/// <summary>
	/// Shared instance; Create fills it on the first call and returns it on every later call.
	/// </summary>
	private static PosUiCursorManager cursorManager = null;

	public event CursorChanged OnCursorChanged;

	protected ICursor initialCursor = null;
	protected ICursor cursor = null;
	/// <summary>
	/// The setter does nothing when given the cursor already set, so OnCursorChanged fires only on
	/// a real change and gets the old and new cursors.
	/// </summary>
	public virtual ICursor Cursor {
		get { return cursor; }
		set {
			if (cursor == value) return;
			ICursor oldCursor = cursor;
			cursor = value;
			if (OnCursorChanged != null) OnCursorChanged(oldCursor, value);
		}
	}

	protected ICursor hoverCursor = null;
	protected ICursor waitCursor = null;
	protected ICursor guiCursor = null;
	/// <summary>
	/// The cursor chosen by the last OnGUI. It carries over to the next frame when nothing
	/// overrides it, and OnMemoryLow never disposes it.
	/// </summary>
	private ICursor cursorToDraw;
	protected IDictionary<string, ICursor> cursors = new Dictionary<string, ICursor>();
	protected GameObject hoverGUIObject = null;
	private bool hoverGUIObjectFlag = false;
	/// <summary>
	/// int.MaxValue means no GUI layer holds the hover, so any GUI.depth counts as lower and can
	/// claim it.
	/// </summary>
	private int hoverGUIObjectLayer = int.MaxValue;
	private GameObject hoverSceneObject = null;
	private Type hoverSceneObjectType = null;
	/// <summary>
	/// The object, GUI or scene, that currently holds the hover; scene objects may claim the hover
	/// only while this is null.
	/// </summary>
	private GameObject hoverObject;
	private string hoverText;
	private string hoverGUIText;
	/// <summary>
	/// Grows in Update and is set back to 0 in OnGUI whenever the button is not held or nothing is
	/// drawn, so it measures the length of the current press.
	/// </summary>
	private float pressedTime = 0f;
	private bool isMobile = false;
	private bool isMenuBar = false;

	/// <summary>
	/// Maps a cursor name to its non-empty XML type; if a name appears twice, the first type is
	/// kept.
	/// </summary>
	private Dictionary<string, string> actionTypeMap = new Dictionary<string, string>();

	public PosUiCursorManager() {
		// Registers "Null" before the XML is read, so FindCursor("Null") succeeds even when the
		// XML does not list it.
		cursors["Null"] = new Cursor("Null", "Null", null, null, null, new Vector2(0.0f, 0.0f));
	}

    

	public static PosUiCursorManager Create() {
		if (cursorManager == null) {
			cursorManager = PosGuiLayers.CreateGUILayer<PosUiCursorManager>("Cursor Manager");
		}
		return cursorManager;
	}

	public virtual void Start() {
		Initialize();
        MemoryManager.OnMemoryLow += OnMemoryLow;
	}

    public virtual void Destroy()
    {
        MemoryManager.OnMemoryLow -= OnMemoryLow;
    }

    /// <summary>
    /// Disposes every cached cursor except the one being drawn, but leaves them all in the
    /// dictionary.
    /// </summary>
    public virtual void OnMemoryLow()
    {
        foreach (KeyValuePair<string, ICursor> kv in cursors)
        {
            if (kv.Value != cursorToDraw)
            {
                kv.Value.Dispose();
            }
        }
    }

	/// <summary>
	/// Needs the Cursors/Cursors text asset, or the cast result is null and reading its bytes
	/// throws. Only element children of the root become cursors, and frame timings default to 1 and
	/// 0.5 when missing.
	/// </summary>
	protected virtual void Initialize() {
		// read cursors from xml
		TextAsset cursorsXml = (TextAsset) Resources.Load("Cursors/Cursors", typeof(TextAsset));
		XmlDocument doc = new XmlDocument();
		doc.Load(new MemoryStream(cursorsXml.bytes));
		foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
			if (node.NodeType != XmlNodeType.Element) continue;
			XmlElement child = (XmlElement) node;
			Cursor cursor = new Cursor(
				PosXml.ReadParameter(child, "name"),
				PosXml.ReadParameter(child, "type"),
				GetTextureName(child, "normal"), PosXml.ReadFloat(child, "normalFirstFrame", 1f), PosXml.ReadFloat(child, "normalOtherFrame", 0.5f),
				GetTextureName(child, "hover"), PosXml.ReadFloat(child, "hoverFirstFrame", 1f), PosXml.ReadFloat(child, "hoverOtherFrame", 0.5f),
                GetTextureName(child, "active"), PosXml.ReadFloat(child, "activeFirstFrame", 1f), PosXml.ReadFloat(child, "activeOtherFrame", 0.5f),
				PosXml.ReadPoint(child, "hotspot", new Vector2(float.MinValue, float.MinValue))
				);
			// Only a non-empty type is recorded, and a repeated name keeps its first type.
			if (cursor.Type != null && cursor.Type != String.Empty && !actionTypeMap.ContainsKey(cursor.Name)) {
				actionTypeMap.Add(cursor.Name, cursor.Type);
			}

			// Overlay settings are read only when a RotatingOverlay texture is named. Center and
			// radius are packed as (x, y, radius), e.g. center (10, 20) and radius 5 give (10, 20,
			// 5).
			string overlay = GetTextureName(child, "RotatingOverlay");
			if (overlay != null)
			{
				cursor.RotatingOverlayName = overlay;
				Vector2 center = PosXml.ReadPoint(child, "RotatingOverlayCenter");
				float radius = PosXml.ReadFloat(child, "RotatingOverlayRadius", 0f);
				cursor.RotatingOverlayCoords = new Vector3(center.x, center.y, radius);
				cursor.RotatingOverlaySpeed = PosXml.ReadFloat(child, "RotatingOverlaySpeed", 0f);
			}


			// A later cursor with the same name replaces the earlier one here, although
			// actionTypeMap kept the first type.
			AddCursor(cursor);
		}
	}

    public virtual void SetSeqInfoStyle()
    {
        seqInfoStyle = new GUIStyle(GUI.skin.label);
    }

    public virtual bool NeverShowCursorOnMobile()
    {
        return false;
    }

	public virtual void OnGUI() {
		GUI.depth = -10;
		// Hides the system cursor each frame because this layer draws its own.
		Screen.showCursor = false;
		PosGuiLayers.HotspotTriggerOverride2 = false;
		bool showMoveArrow = false;
		string displayText = null;
		// The order of checks sets the priority: busy first, then GUI hover, then scene hover,
		// then the base cursor. When cursor is null, the previous frame's choice stays.
		if (cursor != null) cursorToDraw = cursor;
		// The busy state is ignored while a bug report is being sent or time is stopped. While
		// busy, the wait cursor shows only during a fade-out; otherwise nothing is drawn.
		if (PosGuiLayers.IsBusy && !PosBugReporter.isSendingBugReport && Time.timeScale != 0f) {
			if (PosUiScreenFader.IsScreenFadingOut()) {
				if (waitCursor != null) cursorToDraw = waitCursor;
			} else {
				cursorToDraw = null;
			}
		} else if (hoverGUIObject != null) {
			if (guiCursor != null) cursorToDraw = guiCursor;
			showMoveArrow = hoverGUIObjectFlag;
			displayText = hoverGUIText;
		} else if (hoverSceneObject != null) {
			if (hoverCursor != null) cursorToDraw = hoverCursor;
			showMoveArrow = true;
			displayText = hoverText;
		}

		if (!PosPrefsManager.GetDisplayHovertext() || PosGuiLayers.HideOverlayGUI) displayText = null;

		if (cursorToDraw != null) {
			var isHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);

			// A press held for more than one second while not busy sets HotspotTriggerOverride2;
			// letting go sets the timer back to 0.
			if (isMobile && isHeldDown) {
				if (pressedTime > 1f && !PosGuiLayers.IsBusy) {
					PosGuiLayers.HotspotTriggerOverride2 = true;
				}
			} else {
				pressedTime = 0f;
			}

			// On mobile the cursor is drawn only while the button is held or when it differs from
			// the first cursor set.
			if (!isMobile || (!NeverShowCursorOnMobile() && (isHeldDown || cursorToDraw != initialCursor))) {
				cursorToDraw.Draw(Input.mousePosition, showMoveArrow, isHeldDown, displayText);
			}
		} else {
			pressedTime = 0f;
		}

		if (PosGuiLayers.IsDebug) {
			// F10 switches the SeqInfoDebug pref between 0 and 1 by storing 1 minus its value.
			if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.F10)
				PlayerPrefs.SetInt("SeqInfoDebug", 1 - PlayerPrefs.GetInt("SeqInfoDebug", 0));
			if (PlayerPrefs.GetInt("SeqInfoDebug", 0) == 1) {
				if (seqInfoStyle == null) SetSeqInfoStyle();
				// The list starts at the GUI rect origin plus the scaled offset, and each playing
				// sequence's label moves posY down by its height. At scale 0.75 the font size is
				// ceil(18 * 0.75) = 14.
				var posX = PosUiFitter.GetGUIRect().x + seqInfoTopLeft.x*PosUiFitter.GetScaleFactor();
				var posY = PosUiFitter.GetGUIRect().y + seqInfoTopLeft.y*PosUiFitter.GetScaleFactor();
				var objs = FindObjectsOfType(typeof(Sequence));
				for (var i = 0; i < objs.Length; ++i)
				{
					var obj = objs[i] as Sequence;
					if (obj.IsPlaying)
					{
						var content = new GUIContent(obj.name+"\nAuthor: "+obj.author+"\nPass: "+obj.passName+"\nModified: "+obj.modifiedTime);
						seqInfoStyle.fontSize = Mathf.CeilToInt(seqInfoSize*PosUiFitter.GetScaleFactor());
						var size = seqInfoStyle.CalcSize(content);
						GUI.Label(new Rect(posX, posY, size.x, size.y), content, seqInfoStyle);
						posY += size.y;
					}
				}
			}
		}
	}

	public void Update() {
		pressedTime += Time.deltaTime;
	}

	/// <summary>
	/// Removes a .png or .jpg ending, so "arrow.png" becomes "arrow"; the check is case-sensitive,
	/// so "arrow.PNG" keeps its ending.
	/// </summary>
	private string GetTextureName(XmlElement child, string cursorState) {
		string parameter = PosXml.ReadParameter(child, cursorState);
		if (parameter == null) return null;
		if (parameter.EndsWith(".png") || parameter.EndsWith(".jpg")) parameter = parameter.Substring(0, parameter.Length - 4);
		return parameter;
	}

	/// <summary>
	/// Same extension stripping as GetTextureName, then loads the texture from the Cursors resource
	/// folder.
	/// </summary>
	private Texture2D GetTexture(XmlElement child, string cursorState) {
		string parameter = PosXml.ReadParameter(child, cursorState);
		if (parameter == null) return null;
		if (parameter.EndsWith(".png") || parameter.EndsWith(".jpg")) parameter = parameter.Substring(0, parameter.Length - 4);
		return (Texture2D) Resources.Load("Cursors/" + parameter, typeof(Texture2D));
	}

	public void AddCursor(ICursor cursor) {
		cursors[cursor.Name] = cursor;
	}

	/// <summary>
	/// Returns null for a null, empty or unregistered name, never throwing.
	/// </summary>
	public ICursor FindCursor(string cursorName) {
		if (cursorName == null || cursorName.Length == 0) {
			return null;
		}

		if (cursors.ContainsKey(cursorName)) {
			return cursors[cursorName];
		}

		return null;
	}
	
	/// <summary>
	/// A null name clears the cursor, while an unknown name throws. The first non-null cursor set
	/// becomes initialCursor, which OnGUI compares against on mobile.
	/// </summary>
	public void SetCursor(string cursorName) {
		ICursor cursor = null;
		if (cursorName != null) {
			cursor = FindCursor(cursorName);
			if (cursor == null) throw new Exception(String.Format("Non-existent cursor {0}", cursorName));
		}
		if (initialCursor == null) {
			initialCursor = cursor;
		}
		Cursor = cursor;
	}

	public void SetWaitCursor(string cursorName) {
		ICursor cursor = null;
		if (cursorName != null) {
			cursor = FindCursor(cursorName);
			if (cursor == null) throw new Exception(String.Format("Non-existent cursor {0}", cursorName));
		}
		waitCursor = cursor;
	}

	public void SetGUICursor(string cursorName) {
		ICursor cursor = null;
		if (cursorName != null) {
			cursor = FindCursor(cursorName);
			if (cursor == null) throw new Exception(String.Format("Non-existent cursor {0}", cursorName));
		}
		guiCursor = cursor;
	}

	public bool NotifyHoverGUIEntered(GameObject gameObject) {
		return NotifyHoverGUIEntered(gameObject, false);
	}
	/// <summary>
	/// A repeat call from the holder keeps the hover but clears its flag and text. A new object
	/// takes over when nothing holds the hover, when a scene object holds it, or when its GUI.depth
	/// is lower than the holder's; e.g. a caller at depth 2 replaces a holder at depth 5.
	/// </summary>
	public bool NotifyHoverGUIEntered(GameObject gameObject, bool isMenuBar) {
		if (hoverGUIObject == gameObject) {
			hoverGUIObjectFlag = false;
			hoverGUIText = null;
			this.isMenuBar = isMenuBar;
			return true;
		}
		if (hoverGUIObject == null || hoverSceneObject != null || GUI.depth < hoverGUIObjectLayer) {
			hoverGUIObject = gameObject;
			hoverGUIObjectLayer = GUI.depth;
			hoverSceneObject = null;
			hoverSceneObjectType = null;
			hoverText = null;
			hoverGUIText = null;
			hoverObject = gameObject;
			hoverGUIObjectFlag = false;
			this.isMenuBar = isMenuBar;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the current GUI holder releases the hover, and releasing also drops any scene hover.
	/// </summary>
	public void NotifyHoverGUIExited(GameObject gameObject) {
		if (hoverGUIObject == gameObject) {
			hoverGUIObject = null;
			hoverGUIObjectLayer = int.MaxValue;
			hoverSceneObject = null;
			hoverSceneObjectType = null;
			hoverObject = null;
			hoverText = null;
			hoverGUIText = null;
			hoverGUIObjectFlag = false;
			isMenuBar = false;
		}
	}

	public void EnableHoverGUIFlag(GameObject gameObject) {
		EnableHoverGUIFlag(gameObject, null);
	}
	/// <summary>
	/// Takes effect only for the current holder; the flag and text last until the holder's next
	/// NotifyHoverGUIEntered clears them.
	/// </summary>
	public void EnableHoverGUIFlag(GameObject gameObject, string hoverText) {
		if (hoverObject == gameObject) {
			hoverGUIObjectFlag = true;
			hoverGUIText = hoverText;
		}
	}

	/// <summary>
	/// A repeat from the same object and listener type returns true and leaves the cursor and text
	/// unchanged. The hover is granted only when nothing holds it; an unknown cursorName leaves
	/// hoverCursor null.
	/// </summary>
	public bool NotifyHoverEntered(GameObject gameObject, Type listenerType, string cursorName, string hoverText) {
		if (hoverObject == gameObject && hoverSceneObjectType == listenerType) {
			return true;
		}
		if (hoverObject == null) {
			hoverSceneObject = gameObject;
			hoverSceneObjectType = listenerType;
			hoverObject = gameObject;
			hoverCursor = FindCursor(cursorName);
			this.hoverText = hoverText;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both the object and the listener type must match, so another listener on the same object
	/// cannot release the hover.
	/// </summary>
	public void NotifyHoverExited(GameObject gameObject, Type listenerType) {
		if (hoverObject == gameObject && hoverSceneObjectType == listenerType) {
			hoverSceneObject = null;
			hoverSceneObjectType = null;
			hoverObject = null;
			hoverCursor = null;
			hoverText = null;
		}
	}

	public bool IsGUIOpen() {
		return hoverGUIObject != null;
	}

	public bool IsGUIBesidesMenuBarOpen() {
		return hoverGUIObject != null && !isMenuBar;
	}


	/// <summary>
	/// Clears all hover state, then calls the ResetCursors hook, which does nothing in this class.
	/// </summary>
	public void Reset() {
		hoverGUIObject = null;
		hoverGUIObjectLayer = int.MaxValue;
		hoverSceneObject = null;
		hoverSceneObjectType = null;
		hoverObject = null;
		hoverCursor = null;
		hoverText = null;
		hoverGUIText = null;
		hoverGUIObjectFlag = false;
		isMenuBar = false;
		ResetCursors();
	}

	public virtual void ResetCursors() {
	}

	public virtual bool HasWalkCursor() {
		return true;
	}

	/// <summary>
	/// Throws KeyNotFoundException for any name that has no recorded type.
	/// </summary>
	public string GetActionType(string action) {
		return actionTypeMap[action];
	}

	protected Vector2 seqInfoTopLeft = new Vector2(0, 0);
    protected float seqInfoSize = 18;
    protected GUIStyle seqInfoStyle;
}
