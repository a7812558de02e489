/*
 * Draws a slide-out inventory panel with Unity's immediate-mode GUI, anchored to the right edge of
 * the screen, with a tab that shows the script's current item. OnGUI runs once for each GUI event.
 * It rebuilds the item list when flagged, draws the tab, the look, hand and combine mode panes and
 * the item grid, and turns clicks into a new PosScript.CurrentItem or into IAction triggers
 * registered through SetItemActions and SetCombineAction. Update slides visiblePaneWidth toward
 * maxPaneWidth or back to zero; OnGUI sets maxPaneWidth, so nothing animates before the first GUI
 * pass. Each mode's tutorial caption is shown at most once per save, tracked by flags on the
 * save-elements object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.Ui;
using Phoenix.Utilities;
using Phoenix.LogicManager;

public class PosMoeInventoryWindow : MonoBehaviour, IInventoryWindow
{
    #region Inner Classes

    /// <summary>
    /// A combine rule made of two input items and the item they produce. It overrides neither
    /// Equals nor GetHashCode, so as a dictionary key it matches by reference, and lookups by item
    /// name go through the Contains scans instead.
    /// </summary>
    private class CombineDuo
    {
        public CombineDuo(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem)
        {
            this.oldItem1 = oldItem1;
            this.oldItem2 = oldItem2;
            this.newItem = newItem;
        }

        /// <summary>
        /// Order does not matter: a rule built from (A, B) matches both ("A", "B") and ("B", "A").
        /// </summary>
        public bool Contains(string oldItemName1, string oldItemName2)
        {
            return (oldItem1.Name == oldItemName1 && oldItem2.Name == oldItemName2) ||
                   (oldItem2.Name == oldItemName1 && oldItem1.Name == oldItemName2);
        }

        public bool Contains(string itemName)
        {
            return oldItem1.Name == itemName || oldItem2.Name == itemName;
        }

        /// <summary>
        /// When primaryItem is one of this rule's inputs, adds the other input to the list,
        /// skipping names already present. For a rule (Key, Rope) with primary "Key", only "Rope"
        /// is added. If both inputs share the primary's name, nothing is added, so an item never
        /// lists itself as a partner.
        /// </summary>
        public void PopulateCombinableItems(List<string> combinableItemNames, string primaryItem)
        {
            if (!primaryItem.Equals(oldItem1.Name) && !primaryItem.Equals(oldItem2.Name))
                return;

            if(!primaryItem.Equals(oldItem1.Name) && !combinableItemNames.Contains(oldItem1.Name))
                combinableItemNames.Add(this.oldItem1.Name);

            if (!primaryItem.Equals(oldItem2.Name) && !combinableItemNames.Contains(oldItem2.Name))
                combinableItemNames.Add(this.oldItem2.Name);
        }

        /// <summary>
        /// Demotes both inputs to EverOwned, gives the result Own status, and makes the result the
        /// script's current item. The tab therefore shows it on the next GUI pass.
        /// </summary>
        public void CombineItems()
        {
            oldItem1.SetStatus(InventoryItemStatus.EverOwned);
            oldItem2.SetStatus(InventoryItemStatus.EverOwned);
            newItem.SetStatus(InventoryItemStatus.Own);

            PosScript.CurrentItem = newItem.Name;
        }

        private InventoryItem oldItem1;
        private InventoryItem oldItem2;
        private InventoryItem newItem;
    }

    /// <summary>
    /// An action whose Trigger does nothing. Name has only a protected setter and nothing here
    /// assigns it, so both Name and ScriptName read null unless a subclass sets it.
    /// </summary>
    internal class ReturnAction : IAction
    {
        public string Name { get; protected set; }

        public string ScriptName
        {
            get { return Name; }
        }

        public void Trigger() {}
    }
    #endregion

    #region IInventoryWindow implementation

    /// <summary>
    /// Width in pixels of the part of the panel that has slid onto the screen. It is 0 when fully
    /// closed, and Update moves it toward maxPaneWidth.
    /// </summary>
    private float visiblePaneWidth;
    /// <summary>
    /// Seconds that a full slide in or out takes.
    /// </summary>
    private float slideTime = 0.3f;
    private bool isExpanded;

    /// <summary>
    /// Items per grid column. The content height is also always this many rows.
    /// </summary>
    private int maxItems = 7;
    /// <summary>
    /// Parallel lists that share an index: objects[i] is an item name and objectStyles[i] holds its
    /// textures. Both are null until RecreateStyle first runs.
    /// </summary>
    private IList<string> objects;
    private IList<GUIStyle> objectStyles;
    /// <summary>
    /// The PosScript.CurrentItem seen on the previous OnGUI call, compared each call to detect that
    /// the current item changed.
    /// </summary>
    private string lastScriptCurrentItem;

    /// <summary>
    /// Full panel width, recomputed every OnGUI call from the column count. While it is still 0,
    /// Update does nothing.
    /// </summary>
    private float maxPaneWidth;

    /// <summary>
    /// Creates the GUI layer on the first call and caches it in the static field, so every later
    /// call returns the same instance.
    /// </summary>
    public static PosMoeInventoryWindow Create() 
    {
        if (moeInventoryWindow == null) {
            moeInventoryWindow = PosGuiLayers.CreateGUILayer<PosMoeInventoryWindow>("Moe Inventory Window");
        }

        return moeInventoryWindow;
    }

    /// <summary>
    /// The frame texture must load, because OnGUI reads its width and height before drawing
    /// anything.
    /// </summary>
    void Start() 
    {
        frame = LoadTexture( "frame" );
        pane_combine_off = LoadTexture( "pane_combine_off" );
        pane_combine_on = LoadTexture( "pane_combine_on" );
        pane_examine_off = LoadTexture( "pane_examine_off" );
        pane_examine_on = LoadTexture( "pane_examine_on" );
        pane_inspect_off = LoadTexture( "pane_inspect_off" );
        pane_inspect_on = LoadTexture( "pane_inspect_on" );

        visiblePaneWidth = 0.0f;
        isExpanded = false;
    }

    /// <summary>
    /// Loads from Resources under a fixed prefix, so "frame" resolves to
    /// "Interfaces/InventoryWindow/inv_frame". The `as` cast yields null when the asset is missing
    /// or is not a texture.
    /// </summary>
    Texture2D LoadTexture( string name ) 
    {
        return Resources.Load( "Interfaces/InventoryWindow/inv_" + name, typeof(Texture2D) ) as Texture2D;        
    }

    public virtual void OnGUI() 
    {
        // Use background since the world cursor will have depth = 1, so the guidepth must be less than 1.
        GUI.depth = 2;
        // This only becomes true when the panel is expanded and the cursor manager reports that it
        // took the hover. A right click on an item counts as a look only when it is true.
        bool rightClickHandledByCursorManager = false;

        // Check to see if the mouse is over this.
        // More: IF we are hovering the GUI, disable the cursor until notified to re-enable it at a later time (in OnGui() pass)
        ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;
        // The hover state is reported on every GUI event, so a closed panel keeps releasing its
        // hover claim.
        if(isExpanded)
            rightClickHandledByCursorManager = cursorManager.NotifyHoverGUIEntered(gameObject);
        else
            cursorManager.NotifyHoverGUIExited(gameObject);

        // Don't offer if this UI is busy.
        if (PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI) {
            // Dismiss zeroes the width as well as collapsing the panel, so the panel vanishes at
            // once instead of sliding. Nothing is drawn while the GUI is busy or overlays are
            // hidden.
            Dismiss();
            return;
        }

        // The rebuild requested by Refresh or by a successful combine happens here, at the start
        // of the next GUI pass.
        if(refresh)
        {
            RecreateStyle();
            refresh = false;
        }

        // Every size is the texture's pixel size times this factor, so the layout follows the
        // screen's vertical scale.
        float yScale = PosUiFitter.GetYScaleFactor();
        float boarder = 7 * yScale;
        float boarderY = frame.height * yScale / 2;

        float paneWidth = frame.width * yScale;
        float paneHeight = frame.height * yScale;

        // Frame is positioned on the right now
        Rect framePos = new Rect(
            Screen.width - visiblePaneWidth - frame.width * yScale,
            boarder + boarderY + 5 * yScale,
            frame.width * yScale,
            frame.height * yScale
        );
        // Columns are needed for the items beyond the first maxItems. With maxItems 7: 7 items
        // give (6)/7 = 0, then 1 column; 8 items give 7/7 = 1, then 2 columns. An empty list gives
        // -1/7 = 0 because of integer truncation, and a null list also ends at 1 column.
        int numColumns = 0;
        if( objects != null ) 
        {
            numColumns = (objects.Count - 1) / maxItems;
        }
        numColumns = Math.Max( 1, numColumns + 1 );
        float xSpacing = 10 * yScale;

        // Each column is one frame width plus a gap, with one extra gap at the end. For a 64-pixel
        // frame at scale 1 with 2 columns: (64 + 10) * 2 + 10 = 158.
        float contentWidth = (framePos.width + xSpacing) * numColumns + xSpacing;
        float contentHeight = (framePos.height + xSpacing) * maxItems + xSpacing;

        // The left edge is Screen.width minus the visible width. At width 0 the content sits just
        // off the right edge and slides in as visiblePaneWidth grows.
        Rect contentFrame = new Rect(
            Screen.width - visiblePaneWidth + boarder,
            boarder + boarderY,
            contentWidth,
            contentHeight
        );

        // The background is drawn even when the panel is closed; its position keeps it off-screen
        // then.
        PosUiHotspots.DrawHotspotBackground(contentFrame, 0);

        // The content plus a border on each side is the target width that Update slides toward.
        maxPaneWidth = contentWidth + 2 * boarder;

        // Check to see if we should start the inventory window...
        Rect hotWindow = framePos;
        // The tab sits immediately left of the sliding content, so it travels with the panel edge.
        PosUiHotspots.DrawHotspotBackgroundRightTab(hotWindow, 0);

        // If script has a current item, then grab it.
        string scriptCurrentItem = PosScript.CurrentItem;
        
        if (scriptCurrentItem != null)
        {
            // Runs only when the current item changed. It rebuilds the lists and takes the
            // matching item's hover texture for the tab. If the item has no icon it is not in
            // objects, and the tab keeps its previous texture.
            if (lastScriptCurrentItem == null || !scriptCurrentItem.Equals(lastScriptCurrentItem))
            {
                RecreateStyle();
                
                for (int i = 0; i < objects.Count; ++i)
                {
                    string name = objects[i];
                    GUIStyle style = objectStyles[i];
                    
                    if (scriptCurrentItem.Equals(name))
                    {
                        currentItemTexture = style.hover.background;
                        break;
                    }
                }

                // Recomputes which items can combine with the new current item.
                PopulateCombines(scriptCurrentItem);
            }

            // "frame"
            Rect buttonPos = new Rect(
                hotWindow.x, 
                hotWindow.y, 
                paneWidth, 
                paneHeight);
            GUI.DrawTexture( buttonPos, currentItemTexture );
        }
        else if (lastScriptCurrentItem != null)
        {
            // The current item was cleared since the last pass. Passing null empties the
            // combinable list.
            PopulateCombines(scriptCurrentItem);
        }

        lastScriptCurrentItem = scriptCurrentItem;

        Event curEvent = Event.current;
        Vector2 mousePos = curEvent.mousePosition;

        bool mouseUpEvent = PosGuiLayers.IsLeftMouseUp(true);
        bool rightClickUp = PosGuiLayers.IsRightMouseUp(true);
        bool leftIsDown = PosGuiLayers.IsLeftMouseDown(true);
        bool leftIsHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);

        // A click released on the tab toggles the panel: it opens and rebuilds the item list, or
        // it starts sliding closed. Using the event marks it Used, so the outside-click check
        // further down skips it.
        if (mouseUpEvent && hotWindow.Contains(mousePos))
        {
            curEvent.Use();
            
            if (!isExpanded)
            {
                Open();
                RecreateStyle();
            }
            else
            {
                SlowDismiss();
            }
        }

        // The mode panes exist only while the panel is at least partly visible and holds items.
        if (visiblePaneWidth > 0 && objects != null && objects.Count > 0)
        {
            // CustomSaveElements must be a PosMoeSaveElements. Any other type makes the cast null,
            // and the property access fails.
            PosMoeSaveElementsObject saveElementsObject = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;

            float examineWidth = pane_examine_off.width * yScale;
            float examineHeight = pane_examine_off.height * yScale;
            // The examine, hand and combine panes stack below the tab, each 10 scaled pixels under
            // the previous one. The first starts 30 scaled pixels down and is right-aligned 10
            // pixels inside the tab.
            Rect examinePos = new Rect(
                hotWindow.x + hotWindow.width - examineWidth - 10 * yScale,
                hotWindow.y + hotWindow.height + 30 * yScale,
                examineWidth,
                examineHeight);

            if (currentMode == InventoryMode.Look)
            {
                GUI.DrawTexture( examinePos, pane_examine_on );
            }
            else
            {
                GUI.DrawTexture( examinePos, pane_examine_off );
            }

            if (examinePos.Contains(mousePos))
            {
                cursorManager.EnableHoverGUIFlag(gameObject);

                // Clicking the active pane returns to Normal. Clicking an inactive one switches
                // mode and shows that mode's tutorial only the first time per save, when tutorials
                // are enabled. The shown flag is set before display so the tutorial never repeats;
                // otherwise any caption left from another mode is hidden.
                if (mouseUpEvent)
                {
                    if (currentMode == InventoryMode.Look)
                    {
                        currentMode = InventoryMode.Normal;

                        HideCurrentTutorial();
                    }
                    else
                    {
                        currentMode = InventoryMode.Look;
                        
                        if(PosPrefsManager.GetGameplayTutorials() && !saveElementsObject.lookInventoryTutorialShown)
                        {
                            saveElementsObject.lookInventoryTutorialShown = true;
                            // Show the look inventory tutorial.
                            currentTutorialLineID = lookTutorialLineID;
                            ShowCurrentTutorial();
                        }
                        else
                            HideCurrentTutorial();
                    }

                    // Using the click keeps the outside-click check below from treating it as a
                    // click away from the panel.
                    curEvent.Use();
                }
            }

            // Same toggle pattern as the examine pane, for hand mode and its tutorial flag.
            float handWidth = pane_inspect_off.width * yScale;
            float handHeight = pane_inspect_off.height * yScale;
            Rect handPos = new Rect(
                examinePos.x,
                examinePos.y + examinePos.height + 10 * yScale,
                handWidth,
                handHeight);
            
            if (currentMode == InventoryMode.Hand)
            {
                GUI.DrawTexture( handPos, pane_inspect_on );
            }
            else
            {
                GUI.DrawTexture( handPos, pane_inspect_off );
            }

            if (handPos.Contains(mousePos))
            {
                cursorManager.EnableHoverGUIFlag(gameObject);

                if (mouseUpEvent)
                {
                    if (currentMode == InventoryMode.Hand)
                    {
                        currentMode = InventoryMode.Normal;

                        HideCurrentTutorial();
                    }
                    else
                    {
                        currentMode = InventoryMode.Hand;

                        if(PosPrefsManager.GetGameplayTutorials() && !saveElementsObject.handInventoryTutorialShown)
                        {
                            saveElementsObject.handInventoryTutorialShown = true;
                            // Show the hand inventory tutorial.
                            currentTutorialLineID = handTutorialLineID;
                            ShowCurrentTutorial();
                        }
                        else
                            HideCurrentTutorial();
                    }

                    curEvent.Use();
                }
            }

            // Same toggle pattern again, for combine mode.
            float combineWidth = pane_combine_off.width * yScale;
            float combineHeight = pane_combine_off.height * yScale;
            Rect combinePos = new Rect(
                handPos.x,
                handPos.y + handPos.height + 10 * yScale,
                combineWidth,
                combineHeight);
            
            if (currentMode == InventoryMode.Combine)
            {
                GUI.DrawTexture( combinePos, pane_combine_on );
            }
            else
            {
                GUI.DrawTexture( combinePos, pane_combine_off );
            }

            if (combinePos.Contains(mousePos))
            {
                cursorManager.EnableHoverGUIFlag(gameObject);

                if (mouseUpEvent)
                {
                    if (currentMode == InventoryMode.Combine)
                    {
                        currentMode = InventoryMode.Normal;

                        HideCurrentTutorial();
                    }
                    else
                    {
						// The partner list is rebuilt before entering combine mode, so the
						// highlights match the current item right away. A null current item leaves
						// it empty.
						PopulateCombines(scriptCurrentItem);

                        currentMode = InventoryMode.Combine;

                        if(PosPrefsManager.GetGameplayTutorials() && !saveElementsObject.combineInventoryTutorialShown)
                        {
                            saveElementsObject.combineInventoryTutorialShown = true;
                            
                            // Show the combine inventory tutorial.
                            currentTutorialLineID = combineTutorialLineID;
                            ShowCurrentTutorial();
                        }
                        else
                            HideCurrentTutorial();
                    }

                    curEvent.Use();
                }
            }
        }

        // We want to control the cursor if we are interacting with the GUI. A click that a mode
        // pane above has used is not a click outside.
        if (curEvent.type != EventType.Repaint && curEvent.type != EventType.Used)
        {
            if (leftIsDown || mouseUpEvent)
            {
                // Clicks inside the content area are consumed so they do not reach the world
                // below. Item clicks further down still register, because they read mouseUpEvent
                // and rightClickUp, which were captured before the event was used.
                if (contentFrame.Contains(mousePos))
                {
                    // Always treat it as a click.
                    curEvent.Use();
                }
                else if (!hotWindow.Contains(mousePos) && isExpanded && mouseUpEvent)
                {
                    // Only stop showing the window if we click outside and
                    // this mouse event is a mouse up event.

                    // Do NOT allow the mouse down event to pass
                    // to something below.
                    SlowDismiss();
                    // Only a release outside both the content area and the tab, while expanded,
                    // closes the panel.
                    curEvent.Use();
                }
            }
        }

        // If we are overing ANYWHERE in the hotWindow area, notify the cursor manager that we are.
        if (hotWindow.Contains(mousePos))
        {
			// The tab claims hover even while the panel is closed.
			cursorManager.NotifyHoverGUIEntered(gameObject);
			
            cursorManager.EnableHoverGUIFlag(gameObject);

            // Builds a translation key from the item and a script counter. Item "Key" with counter
            // 2 gives "Hotspots_Inventory_Key_2", which becomes the hover label.
            if (scriptCurrentItem != null && scriptCurrentItem != String.Empty && isExpanded)
            {
                string tag = "Hotspots_Inventory_" + scriptCurrentItem;
                int current = PosScript.GetGlobalInt(tag + "_Index", 0);
                string translatedName = PosTranslator.GetValue(tag + "_" + current, null);

                cursorManager.EnableHoverGUIFlag(gameObject, translatedName);
            }
        }

        // Draw the unlocked objects
        if (visiblePaneWidth > 0 && objects != null && objects.Count > 0)
        {
            // Items fill columns top to bottom, starting one spacing gap below the top of the
            // content area.
            float xPos = contentFrame.x;
            float yPadding = xSpacing;
            float yPos = contentFrame.y + yPadding;
            for (int i = 0; i < objects.Count; i++)
            {
                string name = objects[i];
                GUIStyle style = objectStyles[i];

                // The error is only logged; the item is still drawn and can still be clicked.
                if (style.normal.background == null)
                {
                    Debug.LogError(name + " is missing textures.");
                }

                Rect buttonPos = new Rect(
                        xPos,
                        yPos,
                        paneWidth,
                        paneHeight);

                // Decides which items respond in each mode. Normal: all items. Look and Hand: only
                // items with a registered action of that kind. Combine: every item when there is
                // no current item, otherwise only partners of the current item. Items that are not
                // highlighted draw their normal texture and ignore clicks.
                bool shouldHighlight = false;

                switch (currentMode)
                {
                    case InventoryMode.Normal:
                        shouldHighlight = true;
                        break;
                    case InventoryMode.Look:
                        shouldHighlight = this.lookActionMap.ContainsKey(name);
                        break;
                    case InventoryMode.Hand:
                        shouldHighlight = this.handActionMap.ContainsKey(name);
                        break;
                    case InventoryMode.Combine:
                        if (lastScriptCurrentItem == null)
                        {
                            shouldHighlight = true;
                        }
                        else
                        {
                            shouldHighlight = this.currentlyCombinableItems.Contains(name);
                        }
                        break;
                }

                bool clicked = false;
                
                if( shouldHighlight ) 
                {
                    if (buttonPos.Contains(mousePos))
                    {
                        string tag = "Hotspots_Inventory_" + name;
                        int current = PosScript.GetGlobalInt(tag + "_Index", 0);
                        string translatedName = PosTranslator.GetValue(tag + "_" + current, null);

                        cursorManager.EnableHoverGUIFlag(gameObject, translatedName);

                        // Pressing shows the active texture. In Combine mode highlighted items
                        // always use the active texture, so partners look pressed whether hovered
                        // or not.
                        if (leftIsHeldDown)
                        {
                            GUI.DrawTexture( buttonPos, style.active.background );
                        }
                        else
                        {
                            if(currentMode == InventoryMode.Combine)
                                GUI.DrawTexture( buttonPos, style.active.background );
                            else
                                GUI.DrawTexture( buttonPos, style.hover.background );
                        }
                        
                        // A left release, or a right release the cursor manager took, counts as a
                        // click on this item.
                        if (mouseUpEvent)
                        {
                            clicked = true;
                        }

                        // The right click was handled by the cursor manager.
                        if(rightClickUp && rightClickHandledByCursorManager)
                            clicked = true;
                    }
                    else
                    {
                        // Highlighted items that are not hovered show the hover texture, or the
                        // active one in Combine mode. Only items that are not highlighted show the
                        // normal texture.
                        if(currentMode == InventoryMode.Normal)
                        {
                            GUI.DrawTexture( buttonPos, style.hover.background );
                        }
                        else
                        {
                            if(currentMode == InventoryMode.Combine)
                                GUI.DrawTexture( buttonPos, style.active.background );
                            else
                                GUI.DrawTexture( buttonPos, style.hover.background );
                        }
                    }
                }
                else
                {
                    GUI.DrawTexture( buttonPos, style.normal.background );
                }

                if (clicked)
                {
                    // Right clicks are for "Look", the default action.
                    if(rightClickUp && rightClickHandledByCursorManager)
                    {
                        // A right click runs the look action in any mode, for example in normal
                        // mode, when the item has a look entry; otherwise it does nothing.
                        IAction lookAction;
                        if (this.lookActionMap.TryGetValue(name, out lookAction))
                            lookAction.Trigger();
                    }
                    else
                    {
                        // Look and Hand index their maps directly. Only highlighted items get
                        // here, and highlighting required the key to be present. The mode returns
                        // to Normal before the action is triggered.
                        switch (currentMode)
                        {
                            case InventoryMode.Normal:
                                PosScript.CurrentItem = name;
                                SlowDismiss();
                                break;
                            case InventoryMode.Look:
                                currentMode = InventoryMode.Normal;
                                this.lookActionMap[name].Trigger();
                                break;
                            case InventoryMode.Hand:
                                currentMode = InventoryMode.Normal;
                                this.handActionMap[name].Trigger();
                                break;
                            case InventoryMode.Combine:
                                {
                                    // With no current item, the first combine click only picks the
                                    // item. The next pass sees the changed current item and
                                    // narrows the highlights to its partners.
                                    if (lastScriptCurrentItem == null)
                                    {
                                        PosScript.CurrentItem = name;
                                    }
                                    else
                                    {
                                        //Try to find a combo rule that matches the selected inventory object and the
                                        //current inventory item.
                                        CombineDuo combineDuo = null;
                                        // Rules are found by a linear scan of the keys, matching
                                        // both names in either order.
                                        foreach(CombineDuo duo in this.combineActionMap.Keys)
                                        {
                                            if (duo.Contains(lastScriptCurrentItem, name))
                                            {
                                                combineDuo = duo;
                                                break;
                                            }
                                        }

                                        if (combineDuo != null)
                                        {
                                            currentMode = InventoryMode.Normal;

                                            combineDuo.CombineItems();

                                            // The owned items changed, so the grid and styles are
                                            // rebuilt on the next pass before the combine action
                                            // runs.
                                            refresh = true;

                                            this.combineActionMap[combineDuo].Trigger();
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                // Moves down one slot, and after every maxItems items starts a new column to the
                // right. With maxItems 7, the switch happens after index 6. The same spacing is
                // used horizontally and vertically.
                yPos += (paneHeight + yPadding);
                if ((i + 1) % maxItems == 0)
                {
                    xPos += (paneWidth + yPadding);
                    yPos = contentFrame.y + yPadding;
                }
            }
        }
    }

    #endregion

    public void Update()
    {
        // While busy or hidden the animation freezes; OnGUI has already zeroed the width through
        // Dismiss.
        if (PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI || maxPaneWidth == 0)
        {
            return;
        }

        if (isExpanded)
        {
            if (visiblePaneWidth < maxPaneWidth)
            {
                // Grows by the full width per slideTime. With maxPaneWidth 158, slideTime 0.3 and
                // a 1/60 s frame, that is about 8.8 pixels per frame, so the panel opens in about
                // 18 frames.
                visiblePaneWidth += maxPaneWidth * Time.deltaTime / slideTime;
                visiblePaneWidth = Mathf.Min( maxPaneWidth, visiblePaneWidth );
            }
            else if (visiblePaneWidth > maxPaneWidth)
            {
                // If the column count dropped and the target shrank, the width snaps down to the
                // new target.
                visiblePaneWidth = Mathf.Min( maxPaneWidth, visiblePaneWidth );
            }
        }
        else if (visiblePaneWidth > 0)
        {
            // Closing shrinks at the same rate and stops at 0.
            visiblePaneWidth -= maxPaneWidth * Time.deltaTime / slideTime;
            visiblePaneWidth = Mathf.Max( 0, visiblePaneWidth );
        }
    }

    /// <summary>
    /// Rebuilds the list of items that can combine with scriptCurrentItem by asking every rule. A
    /// null item leaves the list empty.
    /// </summary>
    private void PopulateCombines(string scriptCurrentItem)
    {
        this.currentlyCombinableItems.Clear();

        if (scriptCurrentItem != null)
        {
            foreach (CombineDuo duo in this.combineActionMap.Keys)
            {
                duo.PopulateCombinableItems(this.currentlyCombinableItems, scriptCurrentItem);
            }
        }
    }

    /// <summary>
    /// Rebuilds objects and objectStyles from the owned items in reversed order. Items without an
    /// "Inventory"+name cursor are skipped with a warning, which keeps the two lists aligned by
    /// index. Hover and active textures fall back to the cursor's normal texture when the cursor
    /// lacks them.
    /// </summary>
    private void RecreateStyle()
    {
        List<string> inventoryItems = PosScript.OwnedInventoryItems;
        inventoryItems.Reverse();

        objects = new List<string>();
        objectStyles = new List<GUIStyle>();

        foreach (string name in inventoryItems)
        {
            ICursor cursor = LogicManager.InterfaceManager.CursorManager.FindCursor("Inventory" + name);

            if (cursor == null)
            {
                Debug.LogWarning(String.Format("Was not able to locate an icon for " + name + "."));
            }
            else
            {
                objects.Add(name);

                GUIStyle newStyle = new GUIStyle(GUI.skin.label);
                newStyle.normal.background = cursor.Normal;
                newStyle.hover.background = cursor.Normal;
                newStyle.active.background = cursor.Normal;
                if (cursor.Hover != null)
                {
                    newStyle.hover.background = cursor.Hover;
                }
                if (cursor.Active != null)
                {
                    newStyle.active.background = cursor.Active;
                }
                objectStyles.Add(newStyle);
            }
        }
    }

    /// <summary>
    /// Shows the caption only when the line ID has a translation. The ID stays set either way, so
    /// HideCurrentTutorial still clears it later.
    /// </summary>
    public void ShowCurrentTutorial()
    {
        if(PosTranslator.HasKey(currentTutorialLineID))
            LogicManager.InterfaceManager.Caption.Display(currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue(currentTutorialLineID), Color.yellow, false, 0, true);
    }

    /// <summary>
    /// Hides the caption and clears the ID. When no tutorial is set, it does nothing.
    /// </summary>
    public void HideCurrentTutorial()
    {
        if(currentTutorialLineID != null)
        {
            LogicManager.InterfaceManager.Caption.Hide(currentTutorialLineID);
            currentTutorialLineID = null;
        }
    }

    /// <summary>
    /// Only sets a flag; the rebuild waits for the next OnGUI pass.
    /// </summary>
    public void Refresh()
    {
        refresh = true;
    }

    /// <summary>
    /// Opening an already expanded panel does nothing, and the main tutorial is shown at most once
    /// per save.
    /// </summary>
    public void Open() 
    {
        if (!isExpanded)
        {
            isExpanded = true;

            PosMoeSaveElementsObject saveElementsObject = (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;

            if(PosPrefsManager.GetGameplayTutorials() && !saveElementsObject.mainInventoryTutorialShown)
            {
                saveElementsObject.mainInventoryTutorialShown = true;
                // Show the main inventory tutorial.
                currentTutorialLineID = mainTutorialLineID;
                ShowCurrentTutorial();
            }
        }
    }

    /// <summary>
    /// Only clears the expanded flag; Update then slides the panel closed over slideTime.
    /// </summary>
    public void SlowDismiss()
    {
        isExpanded = false;
        
        // Set it back to normal when we close the interface, so we don't re-open it in interaction mode.
        currentMode = InventoryMode.Normal;

        HideCurrentTutorial();
    }

    /// <summary>
    /// Collapses like SlowDismiss but zeroes the width, so the panel disappears in the same frame.
    /// </summary>
    public void Dismiss() 
    {
        SlowDismiss();

        visiblePaneWidth = 0;
    }

    /// <summary>
    /// Actions are keyed by item name. Passing null for an action removes that item's existing
    /// entry, and items that share a name share one entry.
    /// </summary>
    public void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction)
    {
        if (lookAction != null)
            lookActionMap[invItem.Name] = lookAction;
        else if (lookActionMap.ContainsKey(invItem.Name))
            lookActionMap.Remove(invItem.Name);

        if (handAction != null)
            handActionMap[invItem.Name] = handAction;
        else if (handActionMap.ContainsKey(invItem.Name))
            handActionMap.Remove(invItem.Name);
    }

    /// <summary>
    /// Looks up an existing rule for the two names in either order. With a rule and a null action
    /// it removes the rule; with a rule and an action it replaces only the action, keeping the
    /// rule's original result item; with no rule it adds one when the action is non-null. A null
    /// action and no rule changes nothing.
    /// </summary>
    public void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction)
    {
        CombineDuo combineDuo = null;

        foreach(CombineDuo duo in this.combineActionMap.Keys)
        {
            if (duo.Contains(oldItem1.Name, oldItem2.Name))
            {
                combineDuo = duo;
                break;
            }
        }

        // A null combineAction removes an existing rule, so it no longer matches when combining.
        if(combineDuo != null && combineAction == null)
        {
            this.combineActionMap.Remove(combineDuo);
        }
        else if(combineDuo != null)
        {
            this.combineActionMap[combineDuo] = combineAction;
        }
        else if(combineAction != null)
        {
            combineDuo = new CombineDuo(oldItem1, oldItem2, newItem);
            this.combineActionMap[combineDuo] = combineAction;
        }
    }

    /// <summary>
    /// Drops all registered actions, combine rules and the partner list. The item grid, mode and
    /// slide state are left as they are.
    /// </summary>
    public void Clear()
    {
        this.lookActionMap.Clear();
        this.handActionMap.Clear();
        this.combineActionMap.Clear();
        this.currentlyCombinableItems.Clear();
    }

    /// <summary>
    /// The single instance handed out by Create.
    /// </summary>
    private static PosMoeInventoryWindow moeInventoryWindow;

    Texture2D frame;
    Texture2D pane_combine_off;
    Texture2D pane_combine_on;
    Texture2D pane_examine_off;
    Texture2D pane_examine_on;
    Texture2D pane_inspect_off;
    Texture2D pane_inspect_on;

    /// <summary>
    /// Icon shown on the tab. It is kept between passes and updated only when the current item
    /// changes.
    /// </summary>
    Texture2D currentItemTexture;

    /// <summary>
    /// Set by Refresh and after a combine; OnGUI consumes it at the start of its next pass.
    /// </summary>
    private bool refresh;

    private Dictionary<string, IAction> lookActionMap = new Dictionary<string, IAction>();

    private Dictionary<string, IAction> handActionMap = new Dictionary<string, IAction>();

    /// <summary>
    /// Keys are CombineDuo references, so two rules with the same names are distinct keys.
    /// SetCombineAction's name lookup keeps one rule per pair.
    /// </summary>
    private Dictionary<CombineDuo, IAction> combineActionMap = new Dictionary<CombineDuo, IAction>();

    /// <summary>
    /// Names of items that can combine with the current item, recomputed by PopulateCombines.
    /// </summary>
    private List<string> currentlyCombinableItems = new List<string>();

    // Tutorial lines.
    private string mainTutorialLineID = "GUI_Inventory_Tutorial_Main";
    /// <summary>
    /// These IDs double as translation keys for the caption text.
    /// </summary>
    private string lookTutorialLineID = "GUI_Inventory_Tutorial_Look";
    private string handTutorialLineID = "GUI_Inventory_Tutorial_Hand";
    private string combineTutorialLineID = "GUI_Inventory_Tutorial_Combine";
	
	// Current tutorial to be displayed (null if showing no tutorial).
	private string currentTutorialLineID = null;
    /// <summary>
    /// Defaults to Normal, the enum's first value, and is reset to it whenever the panel is
    /// dismissed or an action runs.
    /// </summary>
    private InventoryMode currentMode;

    private enum InventoryMode { Normal, Look, Hand, Combine }
}
