/*
 * Draws a sliding inventory panel on the right edge of the GUI rect using Unity's immediate-mode
 * GUI, and offers per-item buttons to look, combine, use by hand or select. Create keeps one
 * shared instance. Open and SlowDismiss set the sign of slideVelocity, and each OnGUI call moves
 * slidePosition between 0 and 1, which sets the middle pane's height and where the bottom pane
 * sits. RecreateStyle rebuilds two index-aligned lists of item names and icon styles from the
 * script's owned items. Actions registered through SetItemActions and SetCombineAction are looked
 * up by item name when a button is released.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.Ui;
using Phoenix.Ui.Moe;
using Phoenix.LogicManager;

/// <summary>
/// Implements IInventoryWindow as a MonoBehaviour created on a GUI layer, so Start and OnGUI are
/// driven by Unity.
/// </summary>
public class PosMoeInventoryWindowBackup : MonoBehaviour, IInventoryWindow {

	/*
	 * variables
	 */
	private static PosMoeInventoryWindowBackup posMoeInventoryWindow;
	/// <summary>
	/// All of these are loaded in Start, and OnGUI sizes every rect from their pixel width and
	/// height multiplied by the UI scale factor.
	/// </summary>
	private Texture2D
		pane_top,

		pane_top_shadow,
		pane_middle,
		pane_bottom,

		pane_combine_inactive,
		pane_combine_off,
		pane_combine_on,

		pane_examine_inactive,
		pane_examine_off,
		pane_examine_on,

		pane_inspect_inactive,
		pane_inspect_off,
		pane_inspect_on,

		pane_select_inactive,
		pane_select_off,
		pane_select_on,

		pane_arrow_down,
		pane_arrow_up;
	/// <summary>
	/// isExpanded is the logical open state and slidePosition is the visual one, from 0 closed to 1
	/// open. The sign of slideVelocity gives the direction, and a magnitude of 2 per second makes a
	/// full slide take half a second.
	/// </summary>
	private bool isExpanded = false;
	private float slidePosition = 0f;
	private float slideVelocity = -2f;

	/// <summary>
	/// totalDraggedPosition adds up absolute vertical movement to tell a drag from a click.
	/// dragPosition is the signed scroll offset, where 0 is the top and negative values scroll
	/// down.
	/// </summary>
	private bool isDragging;
	private Vector2 lastMousePos;
	private float dragPosition = 0f;
	private float totalDraggedPosition = 0f;
	/// <summary>
	/// With fewer than this many items, OnGUI resets the scroll offset to zero.
	/// </summary>
	private int maxItems = 5;

	/// <summary>
	/// Parallel lists filled only by RecreateStyle, so index i of objects always pairs with index i
	/// of objectStyles.
	/// </summary>
	private IList<string> objects;
	private IList<GUIStyle> objectStyles;

	private Dictionary<string, IAction> lookActionMap = new Dictionary<string, IAction>();
	private Dictionary<string, IAction> handActionMap = new Dictionary<string, IAction>();
	/// <summary>
	/// CombineDuo does not override equality, so keys match by instance and lookups scan the keys
	/// with CombineDuo.Contains.
	/// </summary>
	private Dictionary<CombineDuo, IAction> combineActionMap = new Dictionary<CombineDuo, IAction>();

	/// <summary>
	/// Names of every item that appears in any registered pair; only Clear removes entries.
	/// </summary>
	private List<string> currentlyCombinableItems = new List<string>();

	/// <summary>
	/// Lets OnGUI notice when PosScript.CurrentItem changes and only look up the top-pane texture
	/// again on a change.
	/// </summary>
	private string lastScriptCurrentItem = null;
	private Texture2D currentItemTexture;
	/// <summary>
	/// Set by Refresh and after a combine, then consumed at the start of the next OnGUI before
	/// layout.
	/// </summary>
	private bool refresh = false;

	/// <summary>
	/// Non-null while an item's action buttons are shown; the rect saved at click time anchors
	/// those buttons.
	/// </summary>
	private string currentlyClickedItem;
	private Rect currentlyClickedItemRect;

	/// <summary>
	/// Non-null only while a tutorial caption is on screen, so HideCurrentTutorial knows what to
	/// hide.
	/// </summary>
	private string currentTutorialLineID = null;
	private string mainTutorialLineID = "GUI_Inventory_Tutorial_Main";


	/*
	 * interface implementation
	 */

	public static PosMoeInventoryWindowBackup Create() {
		// Lazily creates the single GUI layer instance; later calls return the same object.
		if (posMoeInventoryWindow == null) {
			posMoeInventoryWindow = PosGuiLayers.CreateGUILayer<PosMoeInventoryWindowBackup>("Moe Inventory Window");
		}

		return posMoeInventoryWindow;
	}


	// Use this for initialization
	void Start () {
		this.pane_top = this.LoadTexture("pane_top");

		this.pane_top_shadow = this.LoadTexture("pane_top_shadow");
		this.pane_middle = this.LoadTexture("pane_middle");
		this.pane_bottom = this.LoadTexture("pane_bottom");

		this.pane_combine_inactive = this.LoadTexture("pane_combine_inactive");
		this.pane_combine_off = this.LoadTexture("pane_combine_off");
		this.pane_combine_on = this.LoadTexture("pane_combine_on");

		this.pane_examine_inactive = this.LoadTexture("pane_examine_inactive");
		this.pane_examine_off = this.LoadTexture("pane_examine_off");
		this.pane_examine_on = this.LoadTexture("pane_examine_on");

		this.pane_inspect_inactive = this.LoadTexture("pane_inspect_inactive");
		this.pane_inspect_off = this.LoadTexture("pane_inspect_off");
		this.pane_inspect_on = this.LoadTexture("pane_inspect_on");

		this.pane_select_inactive = this.LoadTexture("pane_select_inactive");
		this.pane_select_off = this.LoadTexture("pane_select_off");
		this.pane_select_on = this.LoadTexture("pane_select_on");

		this.pane_arrow_down = this.LoadTexture("pane_arrow_down");
		this.pane_arrow_up = this.LoadTexture("pane_arrow_up");

		// Starts collapsed with a negative velocity, so the panel stays closed until Open flips
		// the sign.
		this.slidePosition = 0f;
		this.slideVelocity = -Mathf.Abs(this.slideVelocity);
		this.isExpanded = false;
	}

	private Texture2D LoadTexture(string name) {
		// Every texture name gets the same folder and "inv_" prefix, so "pane_top" loads
		// "Interfaces/InventoryWindow/inv_pane_top".
		return Resources.Load("Interfaces/InventoryWindow/inv_" + name, typeof(Texture2D)) as Texture2D;
	}

	public virtual void OnGUI() {
		GUI.depth = 2;

		IMoeInterfaceManager moeIM = LogicManager.InterfaceManager as IMoeInterfaceManager;

		// Reports hover state to the cursor manager on every call, so an open panel counts as GUI
		// hover wherever the mouse is.
		if (isExpanded) {
			moeIM.CursorManager.NotifyHoverGUIEntered(gameObject);
		}
		else {
			moeIM.CursorManager.NotifyHoverGUIExited(gameObject);
		}

		// While another layer is busy or overlays are hidden, Dismiss snaps the panel shut and
		// nothing is drawn.
		if (PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI) {
			Dismiss();
			return;
		}

		/*
		 * set up values
		 */

		// ui values
		float uiFactor = PosUiFitter.GetScaleFactor();
		Rect uiRect = PosUiFitter.GetGUIRect();

		// set up positions
		float baseRight = uiRect.x + uiRect.width;
		float baseTop = uiRect.y;

		// Rebuilding before layout means the entries drawn below reflect the latest owned items.
		if (this.refresh) {
			this.RecreateStyle();
			this.refresh = false;
		}

		// pane_top
		float top_width = this.pane_top.width * uiFactor;
		float top_height = this.pane_top.height * uiFactor;
		Rect top_rect = new Rect(
			baseRight - top_width,
			baseTop + 10 * uiFactor,
			top_width,
			top_height
		);

		// pane_top_shadow
		float top_shadow_width = this.pane_top_shadow.width * uiFactor;
		float top_shadow_height = this.pane_top_shadow.height * uiFactor;
		Rect top_shadow_rect = new Rect(
			baseRight - top_shadow_width,
			top_rect.y + 108 * uiFactor,
			top_shadow_width,
			top_shadow_height
		);

		// pane_middle
		float middle_width = this.pane_middle.width * uiFactor;
		// The height grows with the slide: at 0.5 it is half the texture height, and at 0 it is
		// zero.
		float middle_height = this.pane_middle.height * uiFactor * this.slidePosition;
		Rect middle_rect = new Rect(
			baseRight - middle_width,
			top_rect.y + 108 * uiFactor,
			middle_width,
			middle_height
		);

		// pane_bottom
		float bottom_width = this.pane_bottom.width * uiFactor;
		float bottom_height = this.pane_bottom.height * uiFactor;
		// The bottom pane moves with the slide. For example, slidePosition 0.5 and uiFactor 1 give
		// 65 + 258 = 323 pixels below the top pane.
		float bottom_y = (top_rect.y) + ((65f + (516 * this.slidePosition)) * uiFactor);
		Rect bottom_rect = new Rect(
			baseRight - bottom_width,
			bottom_y,
			bottom_width,
			bottom_height
		);
		
		// The middle pane is drawn first, so entries, bottom and top panes paint over it.
		GUI.DrawTexture(middle_rect, this.pane_middle);

		/*
		 * draw
		 */
		Event guiEvent = Event.current;
		Vector2 mousePos = guiEvent.mousePosition;

		// Mouse states are read once. Each handler that uses a release sets mouseUp to false, so
		// later sections don't act on the same click.
		bool mouseUp = PosGuiLayers.IsLeftMouseUp(true);
		bool mouseDown = PosGuiLayers.IsLeftMouseDown(true);
		bool isLeftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);

		if (bottom_rect.Contains(mousePos) || top_rect.Contains(mousePos)) {
			moeIM.CursorManager.NotifyHoverGUIEntered(gameObject);
			moeIM.CursorManager.EnableHoverGUIFlag(gameObject);
		}

		bool canScrollDown = false;
		bool canScrollUp = false;
		// All entries take their height from the first style's background aspect ratio, scaled to
		// 95% of the pane width.
		if (this.slidePosition > 0f && this.objects != null && this.objects.Count > 0) {
			// width of each entry
			float entryWidth = middle_width * 0.95f;
			float entryHeight = this.objectStyles[0].normal.background.height * (entryWidth / this.objectStyles[0].normal.background.width);
			float entryLeft = middle_rect.x + ((middle_width - entryWidth) / 2f);

			// dragging slides things around
			if (isLeftMouseHeldDown && this.currentlyClickedItem == null) {
				if (middle_rect.Contains(mousePos)) {
					if (this.isDragging) {
						this.totalDraggedPosition += Mathf.Abs(mousePos.y - this.lastMousePos.y);
						this.dragPosition += mousePos.y - this.lastMousePos.y;
					}
					if (!this.isDragging) {
						this.isDragging = true;
						this.totalDraggedPosition = 0f;
					}
					this.lastMousePos = mousePos;
				}
			}
			if (mouseUp && this.isDragging) {
				this.isDragging = false;
				// A release after more than 5 scaled pixels of movement is consumed, so it doesn't
				// also act as a click. At uiFactor 2 that means more than 10 pixels.
				if (this.totalDraggedPosition > 5f * uiFactor) {
					this.totalDraggedPosition = 0f;
					mouseUp = false;
					guiEvent.Use();
				}
			}

			if (this.objects.Count < maxItems) {
				this.dragPosition = 0;
			}
			else {
				// Scroll is limited to the item count minus 4 rows. For example, 7 items with
				// entryHeight 100 give a range of -300 to 0.
				this.dragPosition = Mathf.Clamp(this.dragPosition,
					-((this.objects.Count - 4) * entryHeight),
					0);
			}

			// draw each entry in the objects array
			float currentTopPosition = middle_height - (this.pane_middle.height * uiFactor) + this.dragPosition;
			for (int i = 0; i < this.objects.Count; i++) {
				string o = this.objects[i];
				GUIStyle s = this.objectStyles[i];

				Rect rect = new Rect(
					entryLeft,
					middle_rect.y + 40 * uiFactor + currentTopPosition,
					entryWidth,
					entryHeight
				);
				// Stops at the first entry whose lower half would pass the pane bottom; it and
				// later entries are not drawn, and the down arrow is flagged.
				if (rect.yMax + (entryHeight / 2f) >= middle_rect.yMax) {
					canScrollDown = true;
					break;
				}
				// Entries scrolled more than half a row above the top are skipped, and the up
				// arrow is flagged.
				if (currentTopPosition >= - entryHeight / 2f) {
					if (this.currentlyClickedItem == null && rect.Contains(mousePos)) {
						string baseID = "Hotspots_Inventory_" + o;
						// The tooltip key is built from the item name plus the per-item global
						// index, for example "Hotspots_Inventory_X_0" when the index is unset.
						int index = PosScript.GetGlobalInt(baseID + "_Index", 0);
						string translation = PosTranslator.GetValue(baseID + "_" + index, null);
						moeIM.CursorManager.EnableHoverGUIFlag(gameObject, translation);

						if (isLeftMouseHeldDown) {
							GUI.DrawTexture(rect, s.active.background);
						}
						else {
							GUI.DrawTexture(rect, s.active.background);
						}
						// A release on an entry opens its button menu and anchors it to this
						// entry's rect.
						if (mouseUp) {
							this.currentlyClickedItem = o;
							this.currentlyClickedItemRect = rect;
							mouseUp = false;
							guiEvent.Use();
						}
					}
					else if (this.currentlyClickedItem != null && this.currentlyClickedItem == o) {
						GUI.DrawTexture(rect, s.active.background);
					}
					else {
						GUI.DrawTexture(rect, s.hover.background);
					}
				}
				else {
					canScrollUp = true;
				}
				currentTopPosition += entryHeight;
			}
		}

		if (this.slidePosition == 1f) {
			GUI.DrawTexture(top_shadow_rect, this.pane_top_shadow);
		}
		GUI.DrawTexture(bottom_rect, this.pane_bottom);
		GUI.DrawTexture(top_rect, this.pane_top);

		string currentScriptItem = PosScript.CurrentItem;
		if(currentScriptItem != null) {
			// The top-pane texture is looked up only when the current item changes, after a
			// rebuild. If the item is not in the list, the previous texture is kept.
			if(this.lastScriptCurrentItem == null || !currentScriptItem.Equals(this.lastScriptCurrentItem)) {
				this.RecreateStyle();
				for(int i = 0; i < this.objects.Count; i++) {
					string o = this.objects[i];
					GUIStyle s = this.objectStyles[i];
					if(currentScriptItem.Equals(o)) {
						this.currentItemTexture = s.hover.background;
						break;
					}
				}
			}

			if (this.currentItemTexture != null) {
				float itemWidth = top_width * 0.95f;
				float itemHeight = this.currentItemTexture.height * (itemWidth / this.currentItemTexture.width);
				Rect itemRect = new Rect(
					top_rect.x + ((top_rect.width - itemWidth) / 2f),
					top_rect.y + 20 * uiFactor,
					itemWidth,
					itemHeight
				);
				GUI.DrawTexture(itemRect, this.currentItemTexture);

				if(itemRect.Contains(mousePos)) {
					string baseID = "Hotspots_Inventory_" + currentScriptItem;
					int index = PosScript.GetGlobalInt(baseID + "_Index", 0);
					string translation = PosTranslator.GetValue(baseID + "_" + index, null);
					moeIM.CursorManager.EnableHoverGUIFlag(gameObject, translation);
				}
			}
		}
		this.lastScriptCurrentItem = currentScriptItem;

		// Scroll arrows appear only when the panel is fully open; the flags come from the entry
		// loop above.
		if (this.slidePosition == 1f) {
			// draw the down arrow for scrolling
			float arrowWidth = this.pane_arrow_down.width * uiFactor;
			float arrowHeight = this.pane_arrow_down.height * uiFactor;
			if (canScrollDown) {
				GUI.DrawTexture(
					new Rect(
						middle_rect.center.x - (arrowWidth / 2f),
						bottom_rect.y + (50f * uiFactor),
						arrowWidth,
						arrowHeight
					),
					this.pane_arrow_down
				);
			}

			// draw the up arrow for scrolling
			if (canScrollUp) {
				GUI.DrawTexture(
					new Rect(
						middle_rect.center.x - (arrowWidth / 2f),
						middle_rect.y + (50f * uiFactor),
						arrowWidth,
						arrowHeight
					),
					this.pane_arrow_up
				);
			}
		}

		if (this.currentlyClickedItem != null) {
			float buttonWidth = this.pane_examine_off.width * uiFactor;
			float buttonHeight = this.pane_examine_on.height * uiFactor;
			// examineRect sits right under the clicked item. The others sit to its left, stacked
			// upward: inspect 32 above examine, select 68 above inspect, and combineRect another
			// 68 above select.
			float buttonX = this.currentlyClickedItemRect.x - buttonWidth - 4 * uiFactor;
			Rect examineRect = new Rect(
				this.currentlyClickedItemRect.x,
				this.currentlyClickedItemRect.y + this.currentlyClickedItemRect.height,
				buttonWidth,
				buttonHeight
			);
			Rect inspectRect = new Rect(
				buttonX,
				examineRect.y - (32 * uiFactor),
				buttonWidth,
				buttonHeight
			);
			Rect selectRect = new Rect(
				buttonX,
				inspectRect.y - (68 * uiFactor),
				buttonWidth,
				buttonHeight
			);
			Rect combineRect = new Rect(
				buttonX,
				selectRect.y - (inspectRect.y - selectRect.y),
				buttonWidth,
				buttonHeight
			);
				
			// combineRect shows the examine textures and triggers the look action registered for
			// the clicked item.
			if (this.lookActionMap.ContainsKey(this.currentlyClickedItem)) {
				if (combineRect.Contains(mousePos)) {
					moeIM.CursorManager.EnableHoverGUIFlag(gameObject);
					GUI.DrawTexture(combineRect, this.pane_examine_on);
					if (mouseUp) {
						mouseUp = false;
						guiEvent.Use();
						this.HideCurrentTutorial();
						this.lookActionMap[this.currentlyClickedItem].Trigger();
					}
				}
				else {
					GUI.DrawTexture(combineRect, this.pane_examine_off);
				}
			}
			else {
				GUI.DrawTexture(combineRect, this.pane_examine_inactive);
			}
			// examineRect shows the combine textures and is live only when both the clicked item
			// and the current script item are in some registered pair.
			if (this.currentlyCombinableItems.Contains(this.currentlyClickedItem) && currentScriptItem != null && currentScriptItem != string.Empty && this.currentlyCombinableItems.Contains(currentScriptItem)) {
				if (examineRect.Contains(mousePos)) {
					moeIM.CursorManager.EnableHoverGUIFlag(gameObject);
					GUI.DrawTexture(examineRect, this.pane_combine_on);
					if (mouseUp) {
						mouseUp = false;
						guiEvent.Use();
						CombineDuo combineDuo = null;
						// Searches for a pair made of exactly these two names, in either order. If
						// none exists, for example when both are the same item, the
						// "Inventory_CantUseItem" subroutine runs with a no-op return action.
						foreach (CombineDuo o in this.combineActionMap.Keys) {
							if (o.Contains(currentScriptItem, this.currentlyClickedItem)) {
								combineDuo = o;
								break;
							}
						}

						if (combineDuo != null) {
							this.HideCurrentTutorial();
							// Item statuses change first, the lists are marked for rebuild, and
							// then the pair's action runs.
							combineDuo.CombineItems();
							this.refresh = true;
							this.combineActionMap[combineDuo].Trigger();
						}
						else {
							LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction());
						}
					}
				}
				else {
					GUI.DrawTexture(examineRect, this.pane_combine_off);
				}
			}
			else {
				GUI.DrawTexture(examineRect, this.pane_combine_inactive);
			}

			// inspectRect triggers the hand action, if one is registered for the clicked item.
			if (this.handActionMap.ContainsKey(this.currentlyClickedItem)) {
				if (inspectRect.Contains(mousePos)) {
					moeIM.CursorManager.EnableHoverGUIFlag(gameObject);
					GUI.DrawTexture(inspectRect, this.pane_inspect_on);
					if (mouseUp) {
						mouseUp = false;
						guiEvent.Use();
						this.HideCurrentTutorial();
						this.handActionMap[this.currentlyClickedItem].Trigger();
					}
				}
				else {
					GUI.DrawTexture(inspectRect, this.pane_inspect_off);
				}
			}
			else {
				GUI.DrawTexture(inspectRect, pane_inspect_inactive);
			}

			// Select is live unless the clicked item is already current. Choosing it sets the
			// current item and starts closing the panel.
			if (currentScriptItem == null || currentScriptItem != this.currentlyClickedItem) {
				if (selectRect.Contains(mousePos)) {
					moeIM.CursorManager.EnableHoverGUIFlag(gameObject);
					GUI.DrawTexture(selectRect, this.pane_select_on);
					if (mouseUp) {
						mouseUp = false;
						guiEvent.Use();
						PosScript.CurrentItem = this.currentlyClickedItem;
						SlowDismiss();
					}
				}
				else {
					GUI.DrawTexture(selectRect, this.pane_select_off);
				}
			}
			else {
				GUI.DrawTexture(selectRect, this.pane_select_inactive);
			}
			
			// Any release not taken by a button closes the menu.
			if (mouseUp) {
				this.currentlyClickedItem = null;
				mouseUp = false;
				guiEvent.Use();
			}
		}
		
		// Clicks are handled only outside Repaint events; a release on the bottom pane toggles the
		// panel, and opening also rebuilds the lists.
		if (guiEvent.type != EventType.Repaint) {
			if (mouseUp && bottom_rect.Contains(mousePos)) {
				guiEvent.Use();
				if(!this.isExpanded) {
					this.Open();
					this.RecreateStyle();
				}
				else {
					SlowDismiss();
				}
			}
			// Presses over the top or middle pane are consumed so they don't reach the scene. A
			// release outside all panes while open closes the panel.
			if (mouseDown || mouseUp) {
				if (top_rect.Contains(mousePos) || middle_rect.Contains(mousePos)) {
					guiEvent.Use();
				}
				else if (!bottom_rect.Contains(mousePos) && this.isExpanded && mouseUp) {
					SlowDismiss();
					guiEvent.Use();
				}
			}
		}

		// Moves the slide by velocity times deltaTime, clamped so it rests at 0 or 1.
		this.slidePosition = Mathf.Clamp01(this.slidePosition + this.slideVelocity * Time.deltaTime);
	}

	private void RecreateStyle() {
		// Lists entries in reverse order of OwnedInventoryItems.
		List<string> inventoryList = PosScript.OwnedInventoryItems;
		inventoryList.Reverse();
		this.objects = new List<string>();
		this.objectStyles = new List<GUIStyle>();

		foreach (string itemName in inventoryList) {
			ICursor icon = LogicManager.InterfaceManager.CursorManager.FindCursor("Inventory" + itemName);
			// Items with no "Inventory"-prefixed cursor are skipped with a warning before anything
			// is added, so both lists stay aligned.
			if (icon == null) {
				Debug.LogWarning(String.Format("Was not able to locate an icon for " + itemName + "."));
				continue;
			}

			this.objects.Add(itemName);
			// Hover and active default to the normal icon and are replaced only when the cursor
			// provides them.
			GUIStyle style = new GUIStyle(GUI.skin.label);
			style.normal.background = icon.Normal;
			style.hover.background = icon.Normal;
			style.active.background = icon.Normal;
			if (icon.Hover != null) {
				style.hover.background = icon.Hover;
			}
			if (icon.Active != null) {
				style.active.background = icon.Active;
			}
			this.objectStyles.Add(style);
		}
	}

	/// <summary>
	/// Shows a yellow caption prefixed with "Tutorial: ", and only if the translator has the key.
	/// </summary>
	public void ShowCurrentTutorial() {
		if (PosTranslator.HasKey(this.currentTutorialLineID)) {
			LogicManager.InterfaceManager.Caption.Display(this.currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(currentTutorialLineID), Color.yellow, false, 0f, true);
		}
	}

	/// <summary>
	/// Clearing the ID makes repeated calls do nothing.
	/// </summary>
	public void HideCurrentTutorial() {
		if (this.currentTutorialLineID != null) {
			LogicManager.InterfaceManager.Caption.Hide(this.currentTutorialLineID);
			this.currentTutorialLineID = null;
		}
	}

	/// <summary>
	/// Defers the rebuild to the next OnGUI, where GUI.skin is available to RecreateStyle.
	/// </summary>
	public void Refresh() {
		this.refresh = true;
	}

	/// <summary>
	/// Reverses the slide and shows the main inventory tutorial once per save; the save flag is set
	/// before the caption is shown.
	/// </summary>
	public void Open() {
		if (!this.isExpanded) {
			this.isExpanded = true;
			this.slideVelocity = Mathf.Abs(this.slideVelocity);

			// tutorial
			PosMoeSaveElements posTutorialSave = LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements;
			PosMoeSaveElementsObject posTutorialSaveObject = posTutorialSave.SaveElements;

			if (PosPrefsManager.GetGameplayTutorials() && !posTutorialSaveObject.mainInventoryTutorialShown) {
				posTutorialSaveObject.mainInventoryTutorialShown = true;

				this.currentTutorialLineID = this.mainTutorialLineID;
				this.ShowCurrentTutorial();
			}
		}
	}

	/// <summary>
	/// Starts sliding closed at the same speed and closes any button menu and tutorial caption.
	/// </summary>
	public void SlowDismiss() {
		this.isExpanded = false;
		this.currentlyClickedItem = null;
		this.slideVelocity = -Mathf.Abs(this.slideVelocity);

		this.HideCurrentTutorial();
	}

	/// <summary>
	/// Also sets the slide to zero, so the panel vanishes at once.
	/// </summary>
	public void Dismiss() {
		this.SlowDismiss();
		this.slidePosition = 0;
	}

	/// <summary>
	/// A null action removes any existing mapping for the item's name instead of storing null.
	/// </summary>
	public void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction) {
		if (lookAction != null) {
			this.lookActionMap[invItem.Name] = lookAction;
		}
		else if (this.lookActionMap.ContainsKey(invItem.Name)) {
			this.lookActionMap.Remove(invItem.Name);
		}

		if (handAction != null) {
			this.handActionMap[invItem.Name] = handAction;
		}
		else if (this.handActionMap.ContainsKey(invItem.Name)) {
			this.handActionMap.Remove(invItem.Name);
		}
	}

	/// <summary>
	/// A pair already registered in either order gets its action replaced, or is removed when the
	/// action is null. A new pair is only added when the action is non-null.
	/// </summary>
	public void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction) {
		CombineDuo combineDuo = null;
		foreach (CombineDuo o in this.combineActionMap.Keys) {
			if (o.Contains(oldItem1.Name, oldItem2.Name)) {
				combineDuo = o;
				break;
			}
		}
		if (combineDuo != null) {
			if (combineAction != null) {
				this.combineActionMap[combineDuo] = combineAction;
			}
			else {
				this.combineActionMap.Remove(combineDuo);
			}
		}
		else if (combineAction != null) {
			combineDuo = new CombineDuo(oldItem1, oldItem2, newItem);
			this.combineActionMap[combineDuo] = combineAction;
		}
		// Whichever pair was found or created adds its two names to the combinable list. Removing
		// a pair leaves the names there until Clear.
		if (combineDuo != null) {
			combineDuo.PopulateCombinableItems(this.currentlyCombinableItems);
		}
	}

	/// <summary>
	/// Resets actions, combinable names, the open menu and scroll, but not the item lists or the
	/// slide state.
	/// </summary>
	public void Clear() {
		this.lookActionMap.Clear();
		this.handActionMap.Clear();
		this.combineActionMap.Clear();
		this.currentlyCombinableItems.Clear();
		this.currentlyClickedItem = null;
		this.dragPosition = this.totalDraggedPosition = 0;
	}

	/// <summary>
	/// A no-op action passed to CallSubroutine. Name is never set here, so Name and ScriptName stay
	/// null.
	/// </summary>
	internal class ReturnAction : IAction {

		public string Name {
			get;
			protected set;
		}

		public string ScriptName {
			get {
				return this.Name;
			}
		}

		public void Trigger() {

		}
	}

	/// <summary>
	/// Holds two input items and the resulting item for one combine recipe.
	/// </summary>
	private class CombineDuo {

		private InventoryItem oldItem1, oldItem2, newItem;

		public CombineDuo(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem) {
			this.oldItem1 = oldItem1;
			this.oldItem2 = oldItem2;
			this.newItem = newItem;
		}

		/// <summary>
		/// Matches the two inputs in either order.
		/// </summary>
		public bool Contains(string oldItemName1, string oldItemName2) {
			return (this.oldItem1.Name == oldItemName1 && this.oldItem2.Name == oldItemName2) ||
				   (this.oldItem2.Name == oldItemName1 && this.oldItem1.Name == oldItemName2);
		}

		public bool Contains(string itemName) {
			return this.oldItem1.Name == itemName || this.oldItem2.Name == itemName;
		}

		public void PopulateCombinableItems(List<string> combinableItemNames) {
			if (!combinableItemNames.Contains(this.oldItem1.Name)) {
				combinableItemNames.Add(this.oldItem1.Name);
			}
			if (!combinableItemNames.Contains(this.oldItem2.Name)) {
				combinableItemNames.Add(this.oldItem2.Name);
			}
		}

		/// <summary>
		/// Both inputs become EverOwned, the result becomes Own, and the result is made the current
		/// script item.
		/// </summary>
		public void CombineItems() {
			this.oldItem1.SetStatus(InventoryItemStatus.EverOwned);
			this.oldItem2.SetStatus(InventoryItemStatus.EverOwned);
			this.newItem.SetStatus(InventoryItemStatus.Own);

			PosScript.CurrentItem = this.newItem.Name;
		}
	}
}
