/*
 * Base Unity component for the game interface. Init creates the fitter and then each UI part
 * through abstract factory methods, which subclasses implement and expose through the matching
 * properties. In each GUI pass it turns left-mouse releases into click counts and character
 * walking, and Ctrl+Alt+F1 starts a bug report made from a screenshot and a rolling log of the
 * last 50 messages. It also queues named subroutines: each call runs one at a time, and
 * ReturnFromSubroutine fires the oldest return action and starts the next queued call. A level
 * load resets the cursor, the caption and shared PosGuiLayers flags.
 */
namespace Phoenix.Ui.Impl
{
    using System.Collections;
    using System.Collections.Generic;
    using Phoenix.Gameplay;
    using UnityEngine;

    public abstract class InterfaceManager : MonoBehaviour, IInterfaceManager
    {
        public PosUiFitter posUIFitter;
        /// <summary>
        /// One lock guards all three tables, each keyed by subroutine name. They hold the action,
        /// its pending return actions, and the queued calls, kept as a list of markers.
        /// </summary>
        protected object subroutineLock = new object();
        protected Hashtable subroutineTable = new Hashtable();
        protected Hashtable returnActionsTable = new Hashtable();
        protected Hashtable queuedCallsTable = new Hashtable();
        /// <summary>
        /// Written by the log callback and read by GetLog, both under logLock.
        /// </summary>
        private List<ConsoleMessage> logEntries = new List<ConsoleMessage>();
        private object logLock = new object();
        /// <summary>
        /// Copied from PosGuiLayers.CurrentBusySequences on every GUI pass.
        /// </summary>
        public int CurrentBusySequencesReadOnly;
        protected abstract void CreateMainMenu();
        protected abstract void CreateMenuBar();
        protected abstract void CreateCursorManager();
        protected abstract void CreateCaption();
        protected abstract void CreateInventoryWindow();
        protected abstract void CreateTopicWindow();
        protected abstract void CreateScreenFader();
        protected abstract void CreateCustomSaveElements();
        public abstract IMainMenu MainMenu { get; }
        public abstract IMenuBar MenuBar { get; }
        public abstract ICursorManager CursorManager { get; }
        public abstract ICaption Caption { get; }
        public abstract IInventoryWindow InventoryWindow { get; }
        public abstract ITopicWindow TopicWindow { get; }
        public abstract IScreenFader ScreenFader { get; }
        public abstract ICustomSaveElements CustomSaveElements { get; }
        private float lastClickTime;

        struct ConsoleMessage
        {
            public readonly string message;
            public readonly string stackTrace;
            public readonly LogType type;

            public ConsoleMessage(string message, string stackTrace, LogType type)
            {
                this.message = message;
                this.stackTrace = stackTrace;
                this.type = type;
            }
        }

        public virtual void Init()
        {
            // The fitter is created before the UI parts, which are then created in a fixed order.
            this.posUIFitter = PosUiFitter.Create();

            this.CreateMainMenu();
            this.CreateMenuBar();
            this.CreateCursorManager();
            this.CreateCaption();
            this.CreateInventoryWindow();
            this.CreateTopicWindow();
            this.CreateScreenFader();
            this.CreateCustomSaveElements();
        }

        public virtual void OnEnable()
        {
            // Registered on enable and removed on disable, so only messages logged while enabled
            // reach the bug-report log.
            Application.RegisterLogCallback(HandleLog);
        }
        
        public void OnDisable()
        {
            Application.RegisterLogCallback(null);
        }

        public virtual void OnGUI()
        {
            // A high GUI.depth draws this GUI behind GUI code that uses lower depth values.
            GUI.depth = 256;
            this.CurrentBusySequencesReadOnly = PosGuiLayers.CurrentBusySequences;

            var evt = Event.current;
            if (!PosGuiLayers.IsBusy && PosGuiLayers.IsLeftMouseUp(true))
            {
                // Real time is used, so timeScale does not affect clicks. Releases at 1.0 s and
                // 1.3 s give ClickCount 2, while a release at 1.5 s (0.5 s later) restarts the
                // count at 1.
                if (Time.realtimeSinceStartup - this.lastClickTime < 0.4f)
                {
                    PosGuiLayers.ClickCount++;
                }
                else
                {
                    PosGuiLayers.ClickCount = 1;
                }

                this.lastClickTime = Time.realtimeSinceStartup;
                // The flag is set before ClickUpdate and checked after it, so the walk happens
                // only if the flag is still set at that point.
                PosGuiLayers.CharacterPathClick = true;
                PosGuiLayers.clickedPos = new Vector3(evt.mousePosition.x, Screen.height - evt.mousePosition.y, 0f);
                PosGuiLayers.ClickUpdate();

                // Consuming the event keeps later GUI code in this pass from seeing the release.
                evt.Use();

                if (PosGuiLayers.CharacterPathClick)
                {
                    this.WalkCharacter();
                }

                // With no NavMeshSurface in the scene, the flag is cleared after the walk.
                if (FindObjectOfType(typeof(NavMeshSurface)) == null)
                {
                    PosGuiLayers.CharacterPathClick = false;
                }
            }
            else if (Time.realtimeSinceStartup - this.lastClickTime > 0.5f && PosGuiLayers.ClickCount > 0)
            {
                // Once 0.5 s passes without a counted release, the click count drops back to 0.
                PosGuiLayers.ClickCount = 0;
            }


            if (evt.isKey && evt.type == EventType.KeyUp && evt.keyCode == KeyCode.F1 && evt.control && evt.alt)
            {
                // isSendingBugReport blocks a second report while one is running.
                if (PosBugReporter.isSendingBugReport)
                {
                    Debug.LogError("Currently sending a bug report; please wait.");
                }
                else
                {
                    PosBugReporter.isSendingBugReport = true;
                    StartCoroutine(ReportBug());
                    evt.Use();
                }
            }
        }

        public void WalkCharacter()
        {
            // Every CharacterWatcher in the scene is told to walk.
            var characterFollows = FindSceneObjectsOfType(typeof(CharacterWatcher));
            foreach (var currentCharFollow in characterFollows)
            {
                (currentCharFollow as CharacterWatcher).WalkCharacter();
            }
        }

        IEnumerator ReportBug()
        {
            // capture the current log for the bug report before a log statement is added about the screenshot.
            var consoleLog = this.GetLog();

            // Waiting for the end of the frame lets rendering finish before the screenshot is
            // taken.
            yield return new WaitForEndOfFrame();
            var texture = PosGuiLayers.TakeThumbnailedScreenshot(0.5f);

            Debug.Log("Took screenshot for bug report.");
            PosBugReporter.ReportBug(texture, consoleLog);
        }

        public virtual void OnLevelWasLoaded(int level)
        {
            // The new level starts not busy, with GUI shown, walking and saving allowed, no
            // special selection and no last clicked object.
            this.CursorManager.Reset();
            this.Caption.InstantHide();
            PosGuiLayers.ResetBusySequenceCounter();
            PosGuiLayers.ResetGUIOffCounter();
            PosGuiLayers.HideOverlayGUI = false;
            PosGuiLayers.DisableHotspotButton = false;
            PosGuiLayers.SpecialSelectionMode = false;
            PosGuiLayers.IsSavingDisabled = false;
            PosScript.LoadedFromSave = false;
            PlayVideoEvent.ResetVideoCount();
            PosGuiLayers.IsBusy = false;
            PosGuiLayers.ExtraSequencePlaying = false;
            PosGuiLayers.NoWalking = false;
            PosGuiLayers.lastClickedObject = null;
        }

        public virtual void AddSubroutine(string subroutineName, IAction subroutine)
        {
            // Registering replaces any earlier action under this name and creates the lists if
            // needed. If calls were queued before registration, only one of them starts now; the
            // rest start as each call returns.
            lock (this.subroutineLock)
            {
                this.subroutineTable[subroutineName] = subroutine;
                var returnActions = this.returnActionsTable[subroutineName] as List<IAction>;
                if (returnActions == null)
                {
                    this.returnActionsTable[subroutineName] = new List<IAction>();
                }

                var call = this.queuedCallsTable[subroutineName] as List<bool>;
                if (call == null)
                {
                    this.queuedCallsTable[subroutineName] = new List<bool>();
                }
                else if (call.Count > 0)
                {
                    call.RemoveAt(0);
                    subroutine.Trigger();
                }
            }
        }

        public virtual void ReturnFromSubroutine(string subroutineName)
        {
            // The name must have been registered or called before, since both lists are read
            // without a null check. The oldest caller's return action fires first, and then the
            // next queued call starts.
            lock (this.subroutineLock)
            {
                var returnActions = this.returnActionsTable[subroutineName] as List<IAction>;
                if (returnActions.Count > 0)
                {
                    var returnAction = returnActions[0];
                    returnActions.RemoveAt(0);
                    returnAction.Trigger();
                }

                var call = this.queuedCallsTable[subroutineName] as List<bool>;
                if (call.Count > 0)
                {
                    call.RemoveAt(0);
                    (this.subroutineTable[subroutineName] as IAction).Trigger();
                }
            }
        }

        public virtual void CallSubroutine(string subroutineName, IAction returnAction)
        {
            // Each call appends its return action. The subroutine starts at once only when it is
            // registered and this is the only pending call; otherwise a marker is queued. For two
            // quick calls, the first starts, the second queues, and the second starts when the
            // first returns.
            lock (this.subroutineLock)
            {
                var returnActions = this.returnActionsTable[subroutineName] as List<IAction>;
                if (returnActions == null)
                {
                    returnActions = new List<IAction>();
                    this.returnActionsTable[subroutineName] = returnActions;
                }

                returnActions.Add(returnAction);
                var subroutine = this.subroutineTable[subroutineName] as IAction;
                if (subroutine == null || returnActions.Count > 1)
                {
                    var call = this.queuedCallsTable[subroutineName] as List<bool>;
                    if (call == null)
                    {
                        call = new List<bool>();
                        this.queuedCallsTable[subroutineName] = call;
                    }

                    call.Add(true);
                }
                else
                {
                    subroutine.Trigger();
                }
            }
        }

        public virtual void ClearSubroutines()
        {
            // All subroutines, pending return actions and queued calls are dropped together, so
            // the three tables stay in step.
            lock (this.subroutineLock)
            {
                this.subroutineTable.Clear();
                this.returnActionsTable.Clear();
                this.queuedCallsTable.Clear();
            }

            if (this.InventoryWindow != null)
            {
                this.InventoryWindow.Clear();
            }
        }

        public virtual void Reset()
        {
        }

        public virtual Vector3 GetCameraGateMultiplier()
        {
            return new Vector3(1, 1f / 800, 1);
        }

        void HandleLog(string message, string stackTrace, LogType type)
        {
            lock (this.logLock)
            {
                var entry = new ConsoleMessage(message, stackTrace, type);
                this.logEntries.Add(entry);
                // The oldest message is dropped once 51 are held, which keeps the last 50.
                if (this.logEntries.Count > 50)
                {
                    this.logEntries.RemoveAt(0);
                }
            }
        }

        public string GetLog()
        {
            lock (this.logLock)
            {
                var logText = string.Empty;
                foreach (var entry in this.logEntries)
                {
                    logText += entry.message + "\n";
                    // Plain Log messages leave out the stack trace, while all other types include
                    // it. A blank line separates entries.
                    if (entry.type != LogType.Log)
                    {
                        logText += entry.stackTrace + "\n";
                    }

                    logText += "\n";
                }

                return logText;
            }
        }

        public virtual bool AutoSelectNewInventory()
        {
            return false;
        }

        public virtual void NotifyOnNewHint(HintPage hintPage)
        {
        }

        public void SetTimeScale(float timeScale)
        {
            // The new scale is applied at the end of the current frame, not immediately.
            StartCoroutine(SetSpeed(timeScale));
        }

        IEnumerator SetSpeed(float timeScale)
        {
            yield return new WaitForEndOfFrame();
            Time.timeScale = timeScale;
        }
    }
}
