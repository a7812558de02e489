/*
 * Shows a radial menu of up to six actions around the last click or touch point, and runs the one
 * the player releases on. Callers first call Display, then add actions through AddAction,
 * AddDefaultUseItem or AddUseItem; each add makes the wheel visible and flags its layout for a
 * rebuild. OnGUI runs every GUI pass: it loads textures lazily, fixes the wheel centre once per
 * Display, lays out the action buttons when flagged, draws them and hit-tests them by rectangle
 * and by angular sector. Picking an action, moving too far away, or a busy GUI layer stack
 * dismisses the wheel. Inventory actions are merged into one nested action that chooses a handler
 * from the script's current item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui.Moe;
using Phoenix.Ui;
using UnityEngine;

public class PosMoeActionWheel : MonoBehaviour, IDisposable, IActionWheel
{
    /// <summary>
    /// Single shared instance returned by Create; it is created only while this field is null.
    /// </summary>
    private static PosMoeActionWheel actionWheel;
    private ICursorManager cursorManager;

    private bool isVisible;
    /// <summary>
    /// Set by Display and cleared on the next OnGUI, once the centre has been clamped to the screen
    /// and stored.
    /// </summary>
    private bool recentDisplayRequest;
    /// <summary>
    /// Wheel centre in screen pixels; normalizedPos holds the same point divided by the UI scale
    /// factors, so the centre can be rebuilt after a resolution change.
    /// </summary>
    Vector2 actualPos;
    Vector2 normalizedPos;
    Vector2 lastScreenDimensions;
    /// <summary>
    /// Last pointer position in GUI coordinates, with y measured down from the top.
    /// </summary>
    Vector2 lastMousePos;

    //load resources
    Texture2D mainWheelBmp;
    Texture2D analyzeOffBmp;
    Texture2D handOffBmp;
    Texture2D inventoryOffBmp;
    Texture2D lookOffBmp;
    Texture2D operateOffBmp;
    Texture2D talkOffBmp;
    Texture2D analyzeOnBmp;
    Texture2D handOnBmp;
    Texture2D inventoryOnBmp;
    Texture2D lookOnBmp;
    Texture2D operateOnBmp;
    Texture2D talkOnBmp;

    /// <summary>
    /// Main-wheel hotspot is the centre of the centre texture; the others are unscaled pixel
    /// offsets from that centre to each button's top-left corner.
    /// </summary>
    Vector2 mainWheelHotspot;
    Vector2 analyzeHotspot;
    Vector2 handHotspot;
    Vector2 inventoryHotspot;
    Vector2 lookHotspot;
    Vector2 operateHotspot;
    Vector2 talkHotspot;

    Rect mainWheelRect;
    /// <summary>
    /// These four lists run in parallel: index i of each one describes the same button, and OnGUI
    /// rebuilds them together.
    /// </summary>
    List<Rect> actionPositions;
    List<GUIStyle> actionStyles;
    List<double> actionAngles;
    List<IAction> actionTargets;
    /// <summary>
    /// Set by every add call so that the next visible OnGUI pass rebuilds the layout from the
    /// actions list.
    /// </summary>
    bool newActionAdded;
    bool isPerson;

    public PosMoeActionWheel()
    {
    }

    public static PosMoeActionWheel Create()
    {
        if (actionWheel == null)
            actionWheel = PosGuiLayers.CreateGUILayer<PosMoeActionWheel>("Moe Action Wheel");
        return actionWheel;
    }

    /// <summary>
    /// Dispose runs first so that actions left from an earlier wheel are removed before new ones
    /// are added. The click position has its y flipped to top-down GUI coordinates, and the centre
    /// is worked out in the next OnGUI.
    /// </summary>
    public virtual void Display(bool isPerson)
    {
        Dispose();
        this.isPerson = isPerson;
        lastMousePos = PosGuiLayers.clickedPos;
        lastMousePos.y = Screen.height - lastMousePos.y;
        recentDisplayRequest = true;
    }

    private void LoadResources()
    {
        mainWheelBmp = LoadTexture("Center");
        
        analyzeOffBmp = LoadTexture("AnalyzeOff");
        handOffBmp = LoadTexture("HandOff");
        inventoryOffBmp = LoadTexture("InventoryOff");
        lookOffBmp = LoadTexture("LookOff");
        operateOffBmp = LoadTexture("OperateOff");
        talkOffBmp = LoadTexture("TalkOff");

        analyzeOnBmp = LoadTexture("AnalyzeOn");
        handOnBmp = LoadTexture("HandOn");
        inventoryOnBmp = LoadTexture("InventoryOn");
        lookOnBmp = LoadTexture("LookOn");
        operateOnBmp = LoadTexture("OperateOn");
        talkOnBmp = LoadTexture("TalkOn");

       
        mainWheelHotspot = new Vector2(mainWheelBmp.width / 2f, mainWheelBmp.height / 2f);
        analyzeHotspot = new Vector2(-37, 32);
        handHotspot = new Vector2(-89, 5);
        inventoryHotspot = new Vector2(-128, -64);
        lookHotspot = new Vector2(-47, -95);
        operateHotspot = new Vector2(25, 3);
        talkHotspot = new Vector2(27, -81);

    }

    /// <summary>
    /// Builds the resource path by appending the suffix, e.g. "Center" loads
    /// "Interfaces/ActionWheel/ActionWheelCenter"; the result is null if no Texture2D is found.
    /// </summary>
    private Texture2D LoadTexture(string textureName)
    {
        return Resources.Load("Interfaces/ActionWheel/ActionWheel" + textureName, typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// The cursor manager is fetched again on every pass rather than cached once.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.depth = 0;
        cursorManager = LogicManager.InterfaceManager.CursorManager;
        //textures or never loaded or destroyed - load makes the most sense

        if (mainWheelBmp == null)
        {
            LoadResources();
        }

        Event e = Event.current;
        
        Vector2 mousePos = lastMousePos;
        if (Input.touches.Length > 0)
        {
            lastMousePos = Input.GetTouch(0).position;
            lastMousePos.y = Screen.height - lastMousePos.y;
        }
        mousePos = e.mousePosition; //not mouse pos - if mouse is held down, mouse pos gets reset upon menu dismiss :(

        // The X and Y factors convert between screen and normalized positions; masterFactor scales
        // every texture size and offset.
        float xFactor = PosUiFitter.GetXScaleFactor();
        float yFactor = PosUiFitter.GetYScaleFactor();
        float masterFactor = PosUiFitter.GetScaleFactor();
        

        Vector2 halfMainSize = new Vector2(mainWheelHotspot.x * masterFactor, mainWheelHotspot.y * masterFactor);
        
        Vector2 mainImgSize =
            new Vector2(mainWheelBmp.width * masterFactor, mainWheelBmp.height * masterFactor);

        // Keeps the centre at least 150 scaled pixels from each edge. For example, with a width of
        // 1920, a factor of 1 and a click at x = 1850, the centre moves to x = 1770; a click at x
        // = 40 moves it to x = 150.
        Vector2 screenBounds = new Vector2( 150 * masterFactor, 150 * masterFactor);
        
        if (recentDisplayRequest)
        {
            // record pos
            float xpos = mousePos.x;
            if (xpos + screenBounds.x > Screen.width)
            {
                xpos = Screen.width - screenBounds.x;
            }
            if(xpos-screenBounds.x <0)
            {
                xpos = screenBounds.x;
            }
            float ypos = mousePos.y;
            if (ypos + screenBounds.y > Screen.height)
            {
                ypos = Screen.height - screenBounds.y;
            }
            if (ypos - screenBounds.y < 0)
            {
                ypos = screenBounds.y;
            }
            actualPos = new Vector2(xpos, ypos);
            // Only the clamped position is normalized, so a later resize keeps the wheel at the
            // same relative point on screen.
            normalizedPos = new Vector2(xpos / xFactor, ypos / yFactor);
            recentDisplayRequest = false;
            lastScreenDimensions = new Vector2(Screen.width, Screen.height);
        }

        // lastScreenDimensions is recorded only when a new centre is fixed, so after a resize the
        // centre is rebuilt from normalizedPos on every pass.
        if (lastScreenDimensions.x != Screen.width || lastScreenDimensions.y != Screen.height)
        {
            actualPos = new Vector2(normalizedPos.x * xFactor, normalizedPos.y * yFactor);
        }
        
        // Another GUI layer being busy hides the wheel; its actions stay in the list until the
        // next Dispose.
        if (PosGuiLayers.IsBusy && isVisible)
        {
            Dismiss();
        }

        if (isVisible)
        {
            cursorManager.NotifyHoverGUIEntered(gameObject);
            // Rebuilds the layout only after actions change, not on every frame.
            if(newActionAdded)
            {
                mainWheelRect = new Rect(actualPos.x - halfMainSize.x, actualPos.y - halfMainSize.y,
                    mainImgSize.x, mainImgSize.y);
                actionPositions = new List<Rect>();
                actionStyles = new List<GUIStyle>();
                actionAngles = new List<double>();
                actionTargets = new List<IAction>();
                
                for (int i = 0; i < actions.Count; i++)
                {
                    IAction action = actions[i];
                    Vector2 offset;
                    GUIStyle style = new GUIStyle(GUI.skin.label);
                    double angle = 0;
                    
                    // Matching is by exact Name. Each known name fixes textures, an offset and the
                    // start of a 60-degree sector; names not in this chain are skipped and get no
                    // button.
                    if (action.Name == "Analyze")
                    {
                        style.normal.background = analyzeOffBmp;
                        style.hover.background = analyzeOnBmp;
                        style.active.background = analyzeOnBmp;
                        offset = analyzeHotspot;
                        angle = 240;
                    }
                    else if (action.Name == "Hand")
                    {
                        style.normal.background = handOffBmp;
                        style.hover.background = handOnBmp;
                        style.active.background = handOnBmp;
                        offset = handHotspot;
                        angle = 180;
                    }
                    else if (action.Name == "Inventory")
                    {
                        style.normal.background = inventoryOffBmp;
                        style.hover.background = inventoryOnBmp;
                        style.active.background = inventoryOnBmp;
                        offset = inventoryHotspot;
                        angle = 120;
                    }
                    else if (action.Name == "Look")
                    {
                        style.normal.background = lookOffBmp;
                        style.hover.background = lookOnBmp;
                        style.active.background = lookOnBmp;
                        offset = lookHotspot;
                        angle = 60;
                    }
                    else if (action.Name == "Operate")
                    {
                        style.normal.background = operateOffBmp;
                        style.hover.background = operateOnBmp;
                        style.active.background = operateOnBmp;
                        offset = operateHotspot;
                        angle = 300;
                    }
                    else if (action.Name == "Talk")
                    {
                        style.normal.background = talkOffBmp;
                        style.hover.background = talkOnBmp;
                        style.active.background = talkOnBmp;
                        offset = talkHotspot;
                        angle = 0;
                    }
                    else
                    {
                        continue;
                    }

                    // The wheel rectangle starts half a scaled texture left of and above the
                    // centre, so this works out to actualPos + offset * masterFactor. For example,
                    // with a factor of 2 the Talk button's corner lands 54 px right of and 162 px
                    // above the centre.
                    Rect bmpPos = new Rect(
                        mainWheelRect.x + (mainWheelHotspot.x+offset.x) * masterFactor,
                        mainWheelRect.y + (mainWheelHotspot.y+offset.y) * masterFactor,
                        style.normal.background.width * masterFactor,
                        style.normal.background.height * masterFactor);
                    actionPositions.Add(bmpPos);
                    actionStyles.Add(style);
                    actionAngles.Add(angle);
                    actionTargets.Add(action);
                }

                newActionAdded = false;
            }
                GUI.DrawTexture(mainWheelRect, mainWheelBmp);
                // Direction from the wheel centre to the pointer, used to find which sector the
                // pointer is in.
                Vector2 dif = (mousePos - actualPos).normalized;
                // Acos gives 0 to pi. GUI y grows downward, so a pointer below the centre (dif.y >
                // 0) is mapped to pi through 2pi. Straight up gives 90 degrees (the Look sector),
                // and straight down gives 270 degrees (the Analyze sector).
                double posToMouseAngle = Mathf.Acos(dif.x);
                if (dif.y > 0)
                {
                    posToMouseAngle = 2 * Math.PI - posToMouseAngle;
                }
                double angleInDegrees = posToMouseAngle*360/(2*Math.PI);

                IAction clickedAction = null;
                for (int i = 0; i < actionPositions.Count; i++)
                {

                    // A button counts as hovered only when the pointer is inside its rectangle and
                    // also inside its sector, so overlapping rectangles are told apart by angle.
                    if (actionPositions[i].Contains(mousePos) && angleInDegrees > actionAngles[i] &&
                        angleInDegrees < actionAngles[i] + 60)
                    {
                        cursorManager.EnableHoverGUIFlag(gameObject);
                        // While the button is held, it shows its pressed texture, and the mouse
                        // event is consumed so lower GUI layers do not react to it.
                        if (PosGuiLayers.IsLeftMouseHeldDown(true))
                        {
                            GUI.DrawTexture(actionPositions[i], actionStyles[i].active.background);
                            if(Event.current.isMouse)
                            {
                                e.Use();
                            }
                        }
                        else
                        {
                            GUI.DrawTexture(actionPositions[i], actionStyles[i].hover.background);
                        }

                        // Releasing over a hovered button selects it; it runs after the loop, so
                        // every button is still drawn on this pass.
                        if (PosGuiLayers.IsLeftMouseUp(true))
                        {
                            clickedAction = actionTargets[i];
                            e.Use();
                        }
                        
                    }
                    else
                    {
                        GUI.DrawTexture(actionPositions[i], actionStyles[i].normal.background);
                    }
                }

                // Any press or release while the wheel is visible is consumed, and its position is
                // stored as the pointer position.
                if (PosGuiLayers.IsLeftMouseUp(true) || PosGuiLayers.IsLeftMouseDown(true))
                {
                    mousePos = e.mousePosition;
                    lastMousePos = mousePos;
                    e.Use();
                }

                if (clickedAction != null)
                {
                    Trigger(clickedAction);
                }

                //figure out if we're out of range
                if ((mousePos - actualPos).magnitude > 140*masterFactor)
                {
                    // Moving the pointer more than 140 scaled pixels from the centre closes the
                    // wheel without running an action.
                    Dismiss();
                }

        }
        else
        {
            // While the wheel is hidden, the cursor manager is told on every pass that the pointer
            // is not over this GUI.
            cursorManager.NotifyHoverGUIExited(gameObject);
        }
    }

    /// <summary>
    /// Guards the actions list and useItemAction across the add calls and Dispose.
    /// </summary>
    object actionListLock = new object();
    List<IAction> actions = new List<IAction>();
    UseItemAction useItemAction;
    #region IActionWheel Members

    public void AddAction(IAction action)
    {
        lock (actionListLock)
        {
            actions.Add ( action );
            isVisible = true;
            newActionAdded = true;
        }
    }

    /// <summary>
    /// Every inventory-related add shares one UseItemAction. It is created on first use and added
    /// to the list once, and its name, "Inventory", places it in the Inventory slot.
    /// </summary>
    public void AddDefaultUseItem(IAction action)
    {
        lock (actionListLock)
        {
            if (useItemAction == null)
            {
                useItemAction = new UseItemAction(isPerson);
                actions.Add(useItemAction);
            }
            useItemAction.SetGenericAction(action);
            isVisible = true;
            newActionAdded = true;
        }
    }

    /// <summary>
    /// Registers a handler for one specific item on the shared inventory action; a later call for
    /// an item with the same name replaces the earlier handler.
    /// </summary>
    public void AddUseItem(InventoryItem invItem, IAction action)
    {
        lock (actionListLock)
        {
            if (useItemAction == null)
            {
                useItemAction = new UseItemAction(isPerson);
                actions.Add(useItemAction);
            }
            useItemAction.AddItemAction(invItem, action);
            isVisible = true;
            newActionAdded = true;
        }
    }

    /// <summary>
    /// Clearing the positions makes the layout unusable until the next add call sets newActionAdded
    /// again.
    /// </summary>
    public void Dismiss()
    {
        isVisible = false;
        actionPositions = null;
    }

    /// <summary>
    /// The finally block closes the wheel even if the action throws.
    /// </summary>
    public void Trigger(IAction action)
    {
        try
        {
            action.Trigger();
        }
        finally
        {
            Dismiss();
        }
    }

    #endregion

    #region Dispose Members

    /// <summary>
    /// Resetting useItemAction makes the next inventory add build a fresh nested action, so item
    /// handlers from an earlier wheel are not reused.
    /// </summary>
    public void Dispose()
    {
        lock (actionListLock)
        {
            actions.Clear();
            actionStyles = null;
            actionAngles = null;
            actionPositions = null;
            isVisible = false;
            useItemAction = null; //free memory
        }
    }

    #endregion

    #region IActionWheel Members

    public bool Visible
    {
        get { return isVisible; }
    }

    #endregion

    #region Internal objects
    /// <summary>
    /// Passed to the "cannot use item" subroutine; its Trigger does nothing.
    /// </summary>
    internal class ReturnAction : IAction
    {
        public ReturnAction()
        {
        }

        #region IAction Members

        /// <summary>
        /// Nothing in this class sets Name, so it stays null, and ScriptName returns the same
        /// value.
        /// </summary>
        public string Name
        {
            get;
            protected set;
            
        }

        public string ScriptName
        {
            get { return Name; }
        }

        public void Trigger()
        {
        }

        #endregion
    }

    private class UseItemAction : IAction
    {
        public UseItemAction(bool isPerson)
        {
            itemActionMap = new Dictionary<string, IAction>();
            genericAction = null;
            Name = "Inventory";
        }

        public void SetGenericAction(IAction action)
        {
            genericAction = action;
        }

        /// <summary>
        /// Handlers are keyed by the item's Name, and a null item is ignored.
        /// </summary>
        public void AddItemAction(InventoryItem invItem, IAction itemAction)
        {
            if(invItem!=null)    
                itemActionMap[invItem.Name] = itemAction;
        }

        Dictionary<string, IAction> itemActionMap;
        IAction genericAction;

        #region IAction Members

        public string Name
        {
            get;
            protected set;
        }

        public string ScriptName
        {
            get { return Name; }
        }

        /// <summary>
        /// When a current item is set, its specific handler is tried first and then the generic
        /// handler. With no current item, only the generic one is tried.
        /// </summary>
        public void Trigger()
        {
            if (PosScript.CurrentItem != null)
            {
                if (itemActionMap.ContainsKey(PosScript.CurrentItem))
                {
                    itemActionMap[PosScript.CurrentItem].Trigger();
                    return;
                }
                if (genericAction != null)
                {
                    genericAction.Trigger();
                    return;
                }
            }
            else
            {
                if (genericAction != null)
                {
                    genericAction.Trigger();
                    return;
                }
            }
            // Reached only when no handler ran.
            LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction()); 
        }

        #endregion
    }
    #endregion
}
