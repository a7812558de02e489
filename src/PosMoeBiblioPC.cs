/// <summary>
/// Draws a full-screen library computer panel with Unity's immediate-mode GUI and runs a small
/// puzzle flow through global script booleans: an archives search behind a password, and a
/// three-article viewer that appears once a script flag is set. OnGUI rebuilds the whole layout on
/// every GUI event from a few open flags, and every button goes through InterpretButton, which
/// fires on mouse release. Calls into game scripts go through CallSubroutine, which sets
/// waitingOnSubroutine so that all buttons stay dead until the nested IAction callback clears it.
/// Choices placed in the topic window come back the same way, as nested actions that write into the
/// panel's private fields. Update counts down the password result message and then swaps the
/// password window for the archives window, and textures load lazily on first draw and are released
/// on low memory once the panel is closed.
/// </summary>
public class PosMoeBiblioPC : UnityEngine.MonoBehaviour
{


    /// <summary>
    /// Shared instance used by Create and Close; Create builds the GUI layer only while this is
    /// null, so repeat calls return the same panel.
    /// </summary>
    private static PosMoeBiblioPC posMoeBiblioPC;
    /// <summary>
    /// Fetched again at the start of every OnGUI call, and InterpretButton relies on that value
    /// when it sets the hover flag.
    /// </summary>
    private Phoenix.Ui.ICursorManager cursorManager;

    /// <summary>
    /// Put in front of every label key before the translation lookup, e.g. "PasswordTitle" is
    /// looked up as "GUI_Biblio_PasswordTitle", and the bare key is the fallback text.
    /// </summary>
    private static string translatorPrefix = "GUI_Biblio_";
    private Phoenix.Ui.UniversalFont interfaceFont;

    /// <summary>
    /// backgroundTexture also serves as the loaded marker: OnGUI calls LoadResources when it is
    /// null, and UnloadResources returns early when it is null.
    /// </summary>
    private UnityEngine.Texture2D backgroundTexture;
    private UnityEngine.Texture2D archivesOff;
    private UnityEngine.Texture2D archivesOn;
    private UnityEngine.Texture2D archivesPressed;
    private UnityEngine.Texture2D arrowLeftOff;
    private UnityEngine.Texture2D arrowLeftOn;
    private UnityEngine.Texture2D arrowRightOff;
    private UnityEngine.Texture2D arrowRightOn;
    private UnityEngine.Texture2D carolineArticle1;
    private UnityEngine.Texture2D carolineArticle2;
    private UnityEngine.Texture2D carolineArticle3;
    private UnityEngine.Texture2D carolineOff;
    private UnityEngine.Texture2D carolineOn;
    private UnityEngine.Texture2D carolinePressed;
    private UnityEngine.Texture2D carolineWindow;
    private UnityEngine.Texture2D exitOff;
    private UnityEngine.Texture2D exitOn;
    private UnityEngine.Texture2D exitPressed;
    private UnityEngine.Texture2D passwordWindow;
    private UnityEngine.Texture2D searchWindow;
    private UnityEngine.Texture2D xOff;
    private UnityEngine.Texture2D xOn;
    private UnityEngine.Texture2D xPressed;

    /// <summary>
    /// Set by Show and cleared by Dismiss; while false OnGUI draws nothing, and while true
    /// UnloadResources refuses to release textures.
    /// </summary>
    private bool isOpen = false;
    /// <summary>
    /// Per-event latch that OnGUI clears at its start; the first button to accept a click sets it,
    /// so any later button in the same pass sees the click as already taken.
    /// </summary>
    private bool usedEvent = false;

    private UnityEngine.Vector2 mousePos = new UnityEngine.Vector2(0f, 0f);
    /// <summary>
    /// Read once per OnGUI call from PosGuiLayers and shared by every button: isMouseUp triggers
    /// clicks and isMouseHeldDown picks the pressed texture.
    /// </summary>
    private bool isMouseDown;
    private bool isMouseUp;
    private bool isMouseHeldDown;

    /// <summary>
    /// Horizontal scale from PosUiFitter, applied to every texture size, margin, offset and font
    /// size so the layout follows the screen width.
    /// </summary>
    private float scaleFactor;

    /// <summary>
    /// True from CallSubroutine until a callback action's Trigger clears it; while it is set, every
    /// InterpretButton and InterpretButtonDown call returns false.
    /// </summary>
    private bool waitingOnSubroutine = false;

    /// <summary>
    /// Result of the last password choice, paired with passwordPromptTime, the seconds left to show
    /// it: 2 after a correct choice, 5 after a wrong one, and Update counts it down to exactly 0.
    /// </summary>
    private bool isCorrectPassword = false;
    private float passwordPromptTime = 0f;

    /// <summary>
    /// Added to the game object by Create and reused for every click sound.
    /// </summary>
    private UnityEngine.AudioSource sfxAudioSource;
    private UnityEngine.AudioClip mouseClick1SFX;
    private UnityEngine.AudioClip mouseClick2SFX;

    /// <summary>
    /// Only one inner window is open at a time, because each place that opens one calls Reset first
    /// and then sets a single flag.
    /// </summary>
    private bool isPasswordOpen = false;
    private bool isArchivesOpen = false;
    private bool isCarolineOpen = false;
    private bool seeLibrarian = false;

    /// <summary>
    /// currentBook holds the Name of the last chosen book action, and empty hides its label;
    /// currentArticle stays in 1..3 through the arrow wraparound; searchResults is a label key, and
    /// empty hides the results.
    /// </summary>
    private string currentBook = string.Empty;
    private int currentArticle = 1;
    private string searchResults = string.Empty;

    #region GUI layer

    /// <summary>
    /// Returns the shared panel, and only on the first call creates the layer and its audio source.
    /// </summary>
    public static PosMoeBiblioPC Create()
    {
        if (posMoeBiblioPC == null)
        {
            posMoeBiblioPC = PosGuiLayers.CreateGUILayer<PosMoeBiblioPC>("Moe Biblio PC");

            // panLevel 0 makes the source play as 2D sound, so the listener position does not
            // change how loud the clicks are.
            posMoeBiblioPC.sfxAudioSource = posMoeBiblioPC.gameObject.AddComponent<UnityEngine.AudioSource>();
            posMoeBiblioPC.sfxAudioSource.minDistance = 400.0f;
            posMoeBiblioPC.sfxAudioSource.panLevel = 0.0f;
        }
        return posMoeBiblioPC;
    }

    /// <summary>
    /// Does nothing if Create has never run; otherwise it goes through Dismiss, which also starts
    /// the dismiss script.
    /// </summary>
    public static void Close()
    {
        if (posMoeBiblioPC != null)
        {
            posMoeBiblioPC.Dismiss();
        }
    }

    #endregion


    #region Load, Open, Close, and Reset

    /// <summary>
    /// Called lazily from OnGUI when backgroundTexture is null; loads the 23 textures through
    /// LoadTexture, then the label font and the click clips.
    /// </summary>
    public void LoadResources()
    {
        this.backgroundTexture = LoadTexture("BG");
        this.archivesOff = LoadTexture("Archives_Off");
        this.archivesOn = LoadTexture("Archives_On");
        this.archivesPressed = LoadTexture("Archives_Pressed");
        this.arrowLeftOff = LoadTexture("ArrowLeft_Off");
        this.arrowLeftOn = LoadTexture("ArrowLeft_On");
        this.arrowRightOff = LoadTexture("ArrowRight_Off");
        this.arrowRightOn = LoadTexture("ArrowRight_On");
        this.carolineArticle1 = LoadTexture("Caroline_Article1");
        this.carolineArticle2 = LoadTexture("Caroline_Article2");
        this.carolineArticle3 = LoadTexture("Caroline_Article3");
        this.carolineOff = LoadTexture("Caroline_Off");
        this.carolineOn = LoadTexture("Caroline_On");
        this.carolinePressed = LoadTexture("Caroline_Pressed");
        this.carolineWindow = LoadTexture("Caroline_Window");
        this.exitOff = LoadTexture("Exit_Off");
        this.exitOn = LoadTexture("Exit_On");
        this.exitPressed = LoadTexture("Exit_Pressed");
        this.passwordWindow = LoadTexture("Password_Window");
        this.searchWindow = LoadTexture("Search_Window");
        this.xOff = LoadTexture("X_Off");
        this.xOn = LoadTexture("X_On");
        this.xPressed = LoadTexture("X_Pressed");

        this.interfaceFont = new Phoenix.Ui.UniversalFont("Fonts/Actor-Regular");

        this.mouseClick1SFX = UnityEngine.Resources.Load("Audio/SFX/Common/computer-mouseclick1") as UnityEngine.AudioClip;
        this.mouseClick2SFX = UnityEngine.Resources.Load("Audio/SFX/Common/computer-mouseclick2") as UnityEngine.AudioClip;
    }

    /// <summary>
    /// Builds the Resources path, e.g. "X_On" becomes "Interfaces/Biblio/Biblio_X_On"; the as-cast
    /// gives null when the asset is missing or is not a texture.
    /// </summary>
    private UnityEngine.Texture2D LoadTexture(string textureName)
    {
        string path = "Interfaces/Biblio/Biblio_" + textureName;
        return UnityEngine.Resources.Load(path, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D;
    }

    /// <summary>
    /// A repeat call while the panel is open is ignored, so the state of an open panel is not
    /// wiped.
    /// </summary>
    public void Show()
    {
        if (!isOpen)
        {
            // Each visit starts with no inner window open, article 1, and no book or results.
            Reset();

            isOpen = true;

            // Until scripts set the info-requested flag, opening the panel immediately runs a
            // script, and its ReturnAction has to fire before any button responds.
            if (!PosScript.GetGlobalBool("Paris_Bibliotheque_CarolineInfoRequested"))
            {
                CallSubroutine("BiblioPC_NeedToRequestInfo");
            }
        }
    }

    /// <summary>
    /// Closes the inner windows and clears the book, results and librarian notice;
    /// passwordPromptTime and isCorrectPassword are left alone, so a running countdown keeps going.
    /// </summary>
    private void Reset()
    {
        isPasswordOpen = false;
        isArchivesOpen = false;
        isCarolineOpen = false;
        currentBook = string.Empty;
        currentArticle = 1;
        seeLibrarian = false;
        searchResults = string.Empty;
    }

    /// <summary>
    /// Hides the panel first, then hands off to the dismiss script; waitingOnSubroutine stays set
    /// until that script's ReturnAction fires.
    /// </summary>
    public void Dismiss()
    {
        isOpen = false;

        CallSubroutine("BiblioPC_Dismiss");
    }

    #endregion


    #region Resource Management

    /// <summary>
    /// The handler is added to a static event, so the panel stays referenced until Destroy removes
    /// it.
    /// </summary>
    public void Start()
    {
        Phoenix.Utilities.MemoryManager.OnMemoryLow += this.OnMemoryLow;
    }

    /// <summary>
    /// Removes the handler before unloading, so the static event no longer points at this instance.
    /// </summary>
    public void Destroy()
    {
        Phoenix.Utilities.MemoryManager.OnMemoryLow -= this.OnMemoryLow;

        UnloadResources();
    }

    /// <summary>
    /// Does nothing while the panel is open, because of the guard in UnloadResources.
    /// </summary>
    public void OnMemoryLow()
    {
        UnloadResources();
    }

    public void UnloadResources()
    {
        // A null background means nothing is loaded; only this one field is checked.
        if (this.backgroundTexture == null)
        {
            return;
        }

        // Textures stay loaded while the panel is open; after it closes they can be released, and
        // OnGUI reloads them on the next open.
        if (isOpen)
        {
            return;
        }

        UnityEngine.Resources.UnloadAsset(backgroundTexture);
        UnityEngine.Resources.UnloadAsset(archivesOff);
        UnityEngine.Resources.UnloadAsset(archivesOn);
        UnityEngine.Resources.UnloadAsset(archivesPressed);
        UnityEngine.Resources.UnloadAsset(arrowLeftOff);
        UnityEngine.Resources.UnloadAsset(arrowLeftOn);
        UnityEngine.Resources.UnloadAsset(arrowRightOff);
        UnityEngine.Resources.UnloadAsset(arrowRightOn);
        UnityEngine.Resources.UnloadAsset(carolineArticle1);
        UnityEngine.Resources.UnloadAsset(carolineArticle2);
        UnityEngine.Resources.UnloadAsset(carolineArticle3);
        UnityEngine.Resources.UnloadAsset(carolineOff);
        UnityEngine.Resources.UnloadAsset(carolineOn);
        UnityEngine.Resources.UnloadAsset(carolinePressed);
        UnityEngine.Resources.UnloadAsset(carolineWindow);
        UnityEngine.Resources.UnloadAsset(exitOff);
        UnityEngine.Resources.UnloadAsset(exitOn);
        UnityEngine.Resources.UnloadAsset(exitPressed);
        UnityEngine.Resources.UnloadAsset(passwordWindow);
        UnityEngine.Resources.UnloadAsset(searchWindow);
        UnityEngine.Resources.UnloadAsset(xOff);
        UnityEngine.Resources.UnloadAsset(xOn);
        UnityEngine.Resources.UnloadAsset(xPressed);

        // Clearing the fields is what makes OnGUI's null check call LoadResources again on the
        // next open.
        backgroundTexture = null;
        archivesOff = null;
        archivesOn = null;
        archivesPressed = null;
        arrowLeftOff = null;
        arrowLeftOn = null;
        arrowRightOff = null;
        arrowRightOn = null;
        carolineArticle1 = null;
        carolineArticle2 = null;
        carolineArticle3 = null;
        carolineOff = null;
        carolineOn = null;
        carolinePressed = null;
        carolineWindow = null;
        exitOff = null;
        exitOn = null;
        exitPressed = null;
        passwordWindow = null;
        searchWindow = null;
        xOff = null;
        xOn = null;
        xPressed = null;
    }

    #endregion


    #region OnGUI

    /// <summary>
    /// Volume is read from the preferences on each click, so a changed setting applies to the next
    /// click; one shared source means a new click cuts off the previous one.
    /// </summary>
    private void PlayAudioClip(UnityEngine.AudioClip audioClip)
    {
        sfxAudioSource.volume = PosPrefsManager.GetFullSFXVolume();
        sfxAudioSource.clip = audioClip;
        sfxAudioSource.Play();
    }

    /// <summary>
    /// Runs for each GUI event and redraws everything in a fixed order: background, exit, archives,
    /// the optional second button, then whichever inner window is open. Because buttons are tested
    /// in that order, the first one under the cursor wins a click.
    /// </summary>
    public void OnGUI()
    {
        UnityEngine.GUI.depth = 0;
        cursorManager = Phoenix.LogicManager.LogicManager.InterfaceManager.CursorManager;

        // A closed panel releases the hover flag on every event and draws nothing.
        if (!isOpen)
        {
            cursorManager.NotifyHoverGUIExited(base.gameObject);
            return;
        }
        cursorManager.NotifyHoverGUIEntered(base.gameObject);

        if (this.backgroundTexture == null)
        {
            LoadResources();
        }

        UnityEngine.Event e = UnityEngine.Event.current;

        usedEvent = false;

        mousePos = e.mousePosition;
        // Mouse state is sampled once here and shared by every button below.
        isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
        isMouseUp = PosGuiLayers.IsLeftMouseUp(true);
        isMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);

        // While a script is running, marking the event used keeps every button inert for this
        // pass.
        if (waitingOnSubroutine)
        {
            usedEvent = true;
        }

        scaleFactor = PosUiFitter.GetXScaleFactor();

        UnityEngine.Rect fullBounds = PosUiFitter.GetGUIRect();

        DisplayCenteredTexture(backgroundTexture, fullBounds.center.x, fullBounds.center.y);

        // Margin used throughout the layout, e.g. at scaleFactor 1.5 buttons sit 30 px from the
        // screen edges and 30 px apart.
        float leanAndMean = (20f * scaleFactor);
        float width;
        float height;
        UnityEngine.Rect buttonRect;
        
        // Buttons in the lower-left
        width = (exitOff.width * scaleFactor);
        height = (exitOff.height * scaleFactor);
        // Anchored to the lower-left corner: x is the left edge plus the margin, and y is the
        // bottom minus the height and the margin.
        buttonRect = new UnityEngine.Rect(fullBounds.x + leanAndMean, fullBounds.yMax - height - leanAndMean, width, height);
        // Hover and held states only choose which texture to draw; the click itself comes from
        // InterpretButton on mouse release.
        if (buttonRect.Contains(mousePos))
        {
            if (isMouseHeldDown)
            {
                UnityEngine.GUI.DrawTexture(buttonRect, this.exitPressed);
            }
            else
            {
                UnityEngine.GUI.DrawTexture(buttonRect, this.exitOn);
            }

            if (InterpretButton(buttonRect))
            {
                Dismiss();
            }
        }
        else
        {
            UnityEngine.GUI.DrawTexture(buttonRect, this.exitOff);
        }

        // Buttons in the upper-right
        width = (archivesOff.width * scaleFactor);
        height = (archivesOff.height * scaleFactor);
        // Anchored to the upper-right corner; the rect is kept because the second button is placed
        // below it and lined up with it.
        UnityEngine.Rect searchRect = new UnityEngine.Rect(fullBounds.xMax - width - leanAndMean, fullBounds.y + leanAndMean, width, height);
        if (searchRect.Contains(mousePos))
        {
            if (isMouseHeldDown)
            {
                UnityEngine.GUI.DrawTexture(searchRect, this.archivesPressed);
            }
            else
            {
                UnityEngine.GUI.DrawTexture(searchRect, this.archivesOn);
            }

            // Ignored while the password or archives window is already open, so clicking again
            // does not restart the flow; the global flag tells scripts the password is wanted.
            if (!isPasswordOpen && !isArchivesOpen && InterpretButton(searchRect))
            {
                Reset();

                isPasswordOpen = true;
                PosScript.SetGlobalBool("Paris_Bibliotheque_PasswordDesired", true);
            }
        }
        else
        {
            UnityEngine.GUI.DrawTexture(searchRect, this.archivesOff);
        }

        // The second button appears only after scripts set the info-requested flag; it sits one
        // margin below the archives button with its left edge aligned.
        if (PosScript.GetGlobalBool("Paris_Bibliotheque_CarolineInfoRequested"))
        {
            width = (carolineOff.width * scaleFactor);
            height = (carolineOff.height * scaleFactor);
            buttonRect = new UnityEngine.Rect(searchRect.x, searchRect.yMax + leanAndMean, width, height);
            if (buttonRect.Contains(mousePos))
            {
                if (isMouseHeldDown)
                {
                    UnityEngine.GUI.DrawTexture(buttonRect, this.carolinePressed);
                }
                else
                {
                    UnityEngine.GUI.DrawTexture(buttonRect, this.carolineOn);
                }

                // Ignored while the viewer is already open; after Reset currentArticle is 1, so
                // the first article's flag and script run right away.
                if (!isCarolineOpen && InterpretButton(buttonRect))
                {
                    Reset();

                    isCarolineOpen = true;
                    HandleCarolineArticles();
                }
            }
            else
            {
                UnityEngine.GUI.DrawTexture(buttonRect, this.carolineOff);
            }
        }

#region Caroline's Input
        if (isCarolineOpen)
        {
            // The window rect bounds the arrows and the close button, and each article texture is
            // drawn centred on the same point on top of it.
            UnityEngine.Rect carolineBounds = DisplayCenteredTexture(carolineWindow, fullBounds.center.x, fullBounds.center.y);

            if (currentArticle == 1)
            {
                DisplayCenteredTexture(carolineArticle1, fullBounds.center.x, fullBounds.center.y);
            }
            else if (currentArticle == 2)
            {
                DisplayCenteredTexture(carolineArticle2, fullBounds.center.x, fullBounds.center.y);
            }
            else
            {
                DisplayCenteredTexture(carolineArticle3, fullBounds.center.x, fullBounds.center.y);
            }

            width = (arrowLeftOff.width * scaleFactor);
            height = (arrowLeftOff.height * scaleFactor);

            // Arrows are centred vertically on the screen and inset one margin from the window
            // edges; both arrows use the left arrow's size.
            UnityEngine.Rect buttonLeftRect = new UnityEngine.Rect(carolineBounds.x + leanAndMean,
                fullBounds.center.y - height / 2.0f, width, height);
            if (buttonLeftRect.Contains(mousePos))
            {
                UnityEngine.GUI.DrawTexture(buttonLeftRect, this.arrowLeftOn);

                if (InterpretButton(buttonLeftRect))
                {
                    // Wraps around: stepping back from 1 gives 0, which becomes 3, while the right
                    // arrow takes 3 to 4, which becomes 1. Each step marks the new article as read
                    // and runs its script.
                    currentArticle--;
                    if (currentArticle < 1)
                    {
                        currentArticle = 3;
                    }

                    HandleCarolineArticles();
                }
            }
            else
            {
                UnityEngine.GUI.DrawTexture(buttonLeftRect, this.arrowLeftOff);
            }

            UnityEngine.Rect buttonRightRect = new UnityEngine.Rect(carolineBounds.xMax - leanAndMean - width,
                fullBounds.center.y - height / 2.0f, width, height);
            if (buttonRightRect.Contains(mousePos))
            {
                UnityEngine.GUI.DrawTexture(buttonRightRect, this.arrowRightOn);

                if (InterpretButton(buttonRightRect))
                {
                    currentArticle++;
                    if (currentArticle > 3)
                    {
                        currentArticle = 1;
                    }

                    HandleCarolineArticles();
                }
            }
            else
            {
                UnityEngine.GUI.DrawTexture(buttonRightRect, this.arrowRightOff);
            }


            // Close button in the window's upper-right corner; Reset closes this viewer and clears
            // every other inner state too.
            width = (xOff.width * scaleFactor);
            height = (xOff.height * scaleFactor);
            buttonRect = new UnityEngine.Rect(carolineBounds.xMax - height - leanAndMean,
                carolineBounds.y + leanAndMean, width, height);
            if (buttonRect.Contains(mousePos))
            {
                if (isMouseHeldDown)
                {
                    UnityEngine.GUI.DrawTexture(buttonRect, this.xPressed);
                }
                else
                {
                    UnityEngine.GUI.DrawTexture(buttonRect, this.xOn);
                }

                if (InterpretButton(buttonRect))
                {
                    Reset();
                }
            }
            else
            {
                UnityEngine.GUI.DrawTexture(buttonRect, this.xOff);
            }
        }
#endregion


#region Password

        if (isPasswordOpen)
        {
            // Font sizes are given in unscaled units, and DisplayLabel multiplies them by
            // scaleFactor.
            float fontSize = (36.0f);

            UnityEngine.Rect passwordBounds = DisplayCenteredTexture(passwordWindow, fullBounds.center.x, fullBounds.center.y);

            // The whole window acts as one button: without the password-obtained flag a script
            // runs, and with it the topic window is cleared and offered five password choices.
            if (InterpretButton(passwordBounds))
            {
                if (!PosScript.GetGlobalBool("Paris_Bibliotheque_PasswordObtained"))
                {
                    CallSubroutine("BiblioPC_NeedPassword");
                }
                else
                {
                    // Choices are numbered 1 to 5 and labelled through the keys
                    // "GUI_Biblio_Password1" to "GUI_Biblio_Password5"; only number 2 is a
                    // CorrectAction.
                    Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.ClearTopics(false, 0, false);
                    Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, 1), true, false, 0);
                    Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new CorrectAction(this, 2), true,  false, 0);
                    Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, 3), true, false, 0);
                    Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, 4), true, false, 0);
                    Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, 5), true, false, 0);
                }
            }

            DisplayLabel(passwordBounds.center.x, passwordBounds.y + 40f * scaleFactor,
                "PasswordTitle", UnityEngine.Color.white, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false);
            DisplayLabel(passwordBounds.center.x, passwordBounds.y + 200f * scaleFactor,
                "PleaseEnterPassword", UnityEngine.Color.white, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false);

            // The result is shown only while the countdown runs: the entered password label in the
            // larger 48 size, then a green or a red verdict line below it.
            if (passwordPromptTime > 0)
            {
                DisplayLabel(passwordBounds.center.x, passwordBounds.y + 400f * scaleFactor,
                    "Password", UnityEngine.Color.white, 48f, UnityEngine.TextAnchor.MiddleCenter, true, true);

                if (isCorrectPassword)
                {
                    DisplayLabel(passwordBounds.center.x, passwordBounds.y + 510f * scaleFactor,
                        "PasswordCorrect", UnityEngine.Color.green, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false, true);
                }
                else
                {
                    DisplayLabel(passwordBounds.center.x, passwordBounds.y + 510f * scaleFactor,
                        "PasswordIncorrect", UnityEngine.Color.red, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false, true);
                }
            }
        }
#endregion


#region Archives

        if (isArchivesOpen)
        {
            float fontSize = (36.0f);
            
            UnityEngine.Rect archivesBounds = DisplayCenteredTexture(searchWindow, fullBounds.center.x, fullBounds.center.y);

            // Clickable book area measured in the window texture's pixels, e.g. at scaleFactor 0.5
            // it starts 25 px right of and 163.5 px below the window's top-left corner and is 468
            // by 75.5 px.
            UnityEngine.Rect booksRect = new UnityEngine.Rect(archivesBounds.x + (50.0f * scaleFactor),
                archivesBounds.y + (327.0f * scaleFactor), (936.0f * scaleFactor), (151.0f * scaleFactor));
            if (InterpretButton(booksRect))
            {
                ListBooks();
            }

            DisplayLabel(archivesBounds.center.x, archivesBounds.y + 40f * scaleFactor,
                "ArchivesTitle", UnityEngine.Color.white, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false);
            DisplayLabel(archivesBounds.center.x, archivesBounds.y + 200f * scaleFactor,
                "SelectBook", UnityEngine.Color.white, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false);

            // The book Name is also passed through translation as a key, e.g. "GUI_Biblio_Mont
            // Froi", and falls back to the bare name.
            if (currentBook != string.Empty)
            {
                DisplayLabel(archivesBounds.center.x, archivesBounds.y + 400f * scaleFactor,
                    currentBook, UnityEngine.Color.white, 48f, UnityEngine.TextAnchor.MiddleCenter, true, true);
            }

            if (searchResults != string.Empty)
            {
                // The returned title rect positions the wrapped result text 10 scaled pixels below
                // it, wrapped at 900 scaled pixels.
                UnityEngine.Rect rect = DisplayLabel(archivesBounds.center.x,
                    archivesBounds.y + 510f * scaleFactor, "SearchResults", UnityEngine.Color.white,
                    fontSize, UnityEngine.TextAnchor.UpperCenter, true, false, true);
                DisplayLabel(archivesBounds.center.x, rect.yMax + 10f * scaleFactor, searchResults,
                    UnityEngine.Color.white, 32.0f, UnityEngine.TextAnchor.UpperCenter, true, false, true, true,
                    900.0f * scaleFactor);
            }

            // Shown only after the first request for a book, when the Handle method sets
            // seeLibrarian.
            if (seeLibrarian)
            {
                DisplayLabel(archivesBounds.center.x, archivesBounds.yMax - 120f * scaleFactor,
                    "SeeLibrarian", UnityEngine.Color.yellow, fontSize, UnityEngine.TextAnchor.UpperCenter, true, false, true);
            }
        }
#endregion

        // We eat the event so nothing else will deal with it.
        if (isMouseDown || isMouseUp)
        {
            // Consuming every press and release stops other GUI layers from reacting to clicks on
            // this full-screen panel, even where no button is hit.
            e.Use();
        }
    }

    /// <summary>
    /// Counts the result message down, e.g. a correct choice sets 2 s, and at 60 fps the value
    /// reaches 0 after about 120 frames. A correct result then swaps the password window for the
    /// archives window; a wrong one just hides the verdict and leaves the password window open.
    /// </summary>
    public void Update()
    {
        if (passwordPromptTime > 0)
        {
            passwordPromptTime -= UnityEngine.Time.deltaTime;

            if (passwordPromptTime <= 0f)
            {
                // Clamped to exactly 0 because InterpretButton tests passwordPromptTime == 0f.
                passwordPromptTime = 0f;

                if (isCorrectPassword)
                {
                    Reset();

                    isArchivesOpen = true;
                }
            }
        }
    }

    /// <summary>
    /// Runs when the book area is clicked. Each book is offered only while neither its requested
    /// flag nor its cant-be-requested flag is set, and the second book also needs the
    /// page-collected flag. Cancel is always added, so the list is never empty.
    /// </summary>
    public void ListBooks()
    {
        Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.ClearTopics(false, 0, false);

        if (!PosScript.GetGlobalBool("Paris_Bibliotheque_MontFroiBookRequested") &&
            !PosScript.GetGlobalBool("Paris_Bibliotheque_MontFroiBookCantBeRequested"))
        {
            Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new MontFroiAction(this), true, false, 0);
        }

        if (PosScript.GetGlobalBool("Paris_Bibliotheque_MontFroiPageCollected") &&
            !PosScript.GetGlobalBool("Paris_Bibliotheque_StArmandBookRequested") &&
            !PosScript.GetGlobalBool("Paris_Bibliotheque_StArmandBookCantBeRequested"))
        {
            Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new StArmandAction(this), true, false, 0);
        }

        Phoenix.LogicManager.LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new CancelAction(this), true, false, 0);
    }

    // 'Case sensitive', so don't forget to change this in the scripts!
    private void HandleCarolineArticles()
    {
        // Marks the current article as read and runs its script; any value other than 1 or 2
        // counts as the third article.
        if (currentArticle == 1)
        {
            PosScript.SetGlobalBool("Paris_Bibliotheque_EngagementArticleRead", true);
            CallSubroutine("BiblioPC_CarolineArticle1");
        }
        else if (currentArticle == 2)
        {
            PosScript.SetGlobalBool("Paris_Bibliotheque_DivorceArticleRead", true);
            CallSubroutine("BiblioPC_CarolineArticle2");
        }
        else
        {
            PosScript.SetGlobalBool("Paris_Bibliotheque_CallOffArticleRead", true);
            CallSubroutine("BiblioPC_CarolineArticle3");
        }
    }

    /// <summary>
    /// Called from MontFroiAction after currentBook is set. The first request sets both flags, so
    /// ListBooks stops offering the book, shows the librarian notice and runs the request script.
    /// Otherwise it runs the same-book script, whose callback only clears the waiting flag.
    /// </summary>
    private void HandleMontFroi()
    {
        searchResults = "MontFroiResults";

        if (!PosScript.GetGlobalBool("Paris_Bibliotheque_MontFroiBookRequested") &&
            !PosScript.GetGlobalBool("Paris_Bibliotheque_MontFroiBookCantBeRequested"))
        {
            seeLibrarian = true;

            PosScript.SetGlobalBool("Paris_Bibliotheque_MontFroiBookRequested", true);
            PosScript.SetGlobalBool("Paris_Bibliotheque_MontFroiBookCantBeRequested", true);

            CallSubroutine("BiblioPC_RequestMontFroi");
        }
        else
        {
            seeLibrarian = false;

            CallSubroutineSameBook("BiblioPC_RequestSameBook");
        }
    }

    /// <summary>
    /// Same pattern as HandleMontFroi, using the StArmand flags and scripts.
    /// </summary>
    private void HandleStArmand()
    {
        searchResults = "StArmandResults";

        if (!PosScript.GetGlobalBool("Paris_Bibliotheque_StArmandBookRequested") &&
            !PosScript.GetGlobalBool("Paris_Bibliotheque_StArmandBookCantBeRequested"))
        {
            seeLibrarian = true;

            PosScript.SetGlobalBool("Paris_Bibliotheque_StArmandBookRequested", true);
            PosScript.SetGlobalBool("Paris_Bibliotheque_StArmandBookCantBeRequested", true);

            CallSubroutine("BiblioPC_RequestStArmand");
        }
        else
        {
            seeLibrarian = false;

            CallSubroutineSameBook("BiblioPC_RequestSameBook");
        }
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Centres the label on (x, y) on both axes.
    /// </summary>
    private UnityEngine.Rect DisplayCenteredLabel(float x, float y, string text, UnityEngine.Color color,
        float fontSize)
    {
        return DisplayLabel(x, y, text, color, fontSize, UnityEngine.TextAnchor.MiddleCenter, true, true);
    }

    /// <summary>
    /// Treats x as the left edge and centres the label vertically on y.
    /// </summary>
    private UnityEngine.Rect DisplayLeftAlignedLabel(float x, float y, string text, UnityEngine.Color color,
        float fontSize)
    {
        return DisplayLabel(x, y, text, color, fontSize, UnityEngine.TextAnchor.MiddleLeft, false, true);
    }

    /// <summary>
    /// Gets the rect from the style's measurements. Without wrapping, the width is the single-line
    /// width from CalcMinMaxWidth; with wrapping, it is the caller's wrap width. The height comes
    /// from CalcHeight at that width, and the rect is returned so callers can stack labels.
    /// </summary>
    private UnityEngine.Rect DisplayLabel(float x, float y, string text, UnityEngine.Color color, float fontSize,
        UnityEngine.TextAnchor textAnchor, bool xCentered, bool yCentered, bool isBold = false, bool wordWrap = false,
        float wordWrapWidth = 0f)
    {
        // text is a key: the prefixed key is translated, and the bare key is the fallback, so the
        // returned text is never empty.
        string textToDisplay = PosTranslator.GetValue(translatorPrefix + text, text);

        UnityEngine.GUIContent label = new UnityEngine.GUIContent(textToDisplay);
        UnityEngine.GUIStyle style = new UnityEngine.GUIStyle();
        style.alignment = textAnchor;
        style.normal.textColor = color;
        // The font size is scaled and rounded up, e.g. 36 at scale 0.8 is 28.8, which becomes 29.
        interfaceFont.ForSize(style, (int)System.Math.Ceiling(fontSize * scaleFactor));
        style.wordWrap = wordWrap;
        style.fontStyle = UnityEngine.FontStyle.Bold;

        // Get width
        // First make sure we use autolayout to divine what the width is.
        float minWidth, maxWidth;

        if (wordWrap)
        {
            maxWidth = wordWrapWidth;
        }
        else
        {
            style.CalcMinMaxWidth(label, out minWidth, out maxWidth);
        }

        // Then get the appropriate height for our calculated width.
        float height = style.CalcHeight(label, maxWidth);


        // Centring moves the rect by half its size, e.g. a 200 by 40 label centred on (500, 300)
        // gets the rect (400, 280, 200, 40).
        if (xCentered)
        {
            x -= maxWidth / 2f;
        }

        if (yCentered)
        {
            y -= height / 2f;
        }

        // Right and lower anchors move the rect by its full width or height, in addition to any
        // centring shift above.
        if (textAnchor == UnityEngine.TextAnchor.UpperRight ||
            textAnchor == UnityEngine.TextAnchor.MiddleRight ||
            textAnchor == UnityEngine.TextAnchor.LowerRight)
        {
            x -= maxWidth;
        }

        if (textAnchor == UnityEngine.TextAnchor.LowerLeft ||
            textAnchor == UnityEngine.TextAnchor.LowerCenter ||
            textAnchor == UnityEngine.TextAnchor.LowerRight)
        {
            y -= height;
        }

        UnityEngine.Rect rect = new UnityEngine.Rect(x, y, maxWidth, height);

        UnityEngine.GUI.Label(rect, label, style);

        return rect;
    }

    /// <summary>
    /// Draws the texture, then reports a click; the offset overload moves only the hit area, not
    /// the drawn texture.
    /// </summary>
    private bool DisplayButton(UnityEngine.Rect buttonRect, UnityEngine.Texture2D button)
    {
        UnityEngine.GUI.DrawTexture(buttonRect, button);
        return InterpretButton(buttonRect);
    }

    private bool DisplayButton(UnityEngine.Rect buttonRect, UnityEngine.Texture2D button, UnityEngine.Vector2 offset)
    {
        UnityEngine.GUI.DrawTexture(buttonRect, button);
        return InterpretButton(buttonRect, offset);
    }

    private bool InterpretButton(UnityEngine.Rect buttonRect)
    {
        return InterpretButton(buttonRect, false, new UnityEngine.Vector2(0f, 0f));
    }

    private bool InterpretButton(UnityEngine.Rect buttonRect, bool isOverlay)
    {
        return InterpretButton(buttonRect, isOverlay, new UnityEngine.Vector2(0f, 0f));
    }

    private bool InterpretButton(UnityEngine.Rect buttonRect, UnityEngine.Vector2 offset)
    {
        return InterpretButton(buttonRect, false, offset);
    }

    /// <summary>
    /// Offset moves the hit rect, e.g. a rect at (100, 100) with offset (10, -5) is tested at (110,
    /// 95).
    /// </summary>
    private bool InterpretButton(UnityEngine.Rect buttonRect, bool isOverlay, UnityEngine.Vector2 offset)
    {
        bool returnBool = false;
        UnityEngine.Rect offsetRect = new UnityEngine.Rect(buttonRect.x + offset.x, buttonRect.y + offset.y,
            buttonRect.width, buttonRect.height);

        // No button responds while a script is running.
        if (!waitingOnSubroutine)
        {
            // Clicks are blocked only during the countdown after a correct password; during the
            // countdown after a wrong password they still work.
            if (passwordPromptTime == 0f
                || !isCorrectPassword)
            {
                // The hover flag is set whenever the cursor is over an untaken button, even
                // without a click.
                if (!usedEvent && offsetRect.Contains(mousePos))
                {
                    cursorManager.EnableHoverGUIFlag(base.gameObject);

                    // Fires on release: plays the click sound and takes the event so no later
                    // button in this pass can respond.
                    if (isMouseUp)
                    {
                        PlayAudioClip(mouseClick1SFX);

                        returnBool = true;
                        usedEvent = true;
                    }
                }
            }
        }
        return returnBool;
    }

    /// <summary>
    /// Press-time version: fires on mouse down, plays no sound, and refuses any press while the
    /// password window is open.
    /// </summary>
    private bool InterpretButtonDown(UnityEngine.Rect buttonRect, UnityEngine.Vector2 offset)
    {
        bool returnBool = false;
        UnityEngine.Rect offsetRect = new UnityEngine.Rect(buttonRect.x + offset.x, buttonRect.y + offset.y,
            buttonRect.width, buttonRect.height);

        if (!waitingOnSubroutine)
        {
            if (!usedEvent && !isPasswordOpen && offsetRect.Contains(mousePos))
            {
                cursorManager.EnableHoverGUIFlag(base.gameObject);

                if (isMouseDown)
                {
                    returnBool = true;
                    usedEvent = true;
                }
            }
        }
        return returnBool;
    }

    /// <summary>
    /// Scales the texture and centres it on (x, y), e.g. a 1000 by 600 texture at scale 0.5 around
    /// (640, 360) gives (390, 210, 500, 300); callers position child elements from the returned
    /// rect.
    /// </summary>
    private UnityEngine.Rect DisplayCenteredTexture(UnityEngine.Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        UnityEngine.Rect rect = new UnityEngine.Rect(x - (width / 2.0f), y - (height / 2.0f), width, height);

        UnityEngine.GUI.DrawTexture(rect, texture);

        return rect;
    }

    /// <summary>
    /// Centred horizontally on x, with y as the top edge.
    /// </summary>
    private UnityEngine.Rect DisplayHorizontallyCenteredTexture(UnityEngine.Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        UnityEngine.Rect rect = new UnityEngine.Rect(x - (width / 2.0f), y, width, height);

        UnityEngine.GUI.DrawTexture(rect, texture);

        return rect;
    }

    /// <summary>
    /// Centred vertically on y, with x as the left edge.
    /// </summary>
    private UnityEngine.Rect DisplayVerticallyCenteredTexture(UnityEngine.Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        UnityEngine.Rect rect = new UnityEngine.Rect(x, y - (height / 2.0f), width, height);

        UnityEngine.GUI.DrawTexture(rect, texture);

        return rect;
    }

    /// <summary>
    /// Drawn with its top-left corner at (x, y).
    /// </summary>
    private UnityEngine.Rect DisplayOffsetTexture(UnityEngine.Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        UnityEngine.Rect rect = new UnityEngine.Rect(x, y, width, height);

        UnityEngine.GUI.DrawTexture(rect, texture);

        return rect;
    }

    /// <summary>
    /// With no interface manager, or a null or empty name, nothing happens and waitingOnSubroutine
    /// keeps its current value. Otherwise it sets both flags, so no later button in the same OnGUI
    /// pass reacts, and passes a ReturnAction that clears the waiting flag.
    /// </summary>
    private void CallSubroutine(string subroutineName)
    {
        Phoenix.Ui.IInterfaceManager interfaceManager = Phoenix.LogicManager.LogicManager.InterfaceManager;
        if (interfaceManager == null
            || subroutineName == null
            || subroutineName == string.Empty)
        {
            return;
        }

        waitingOnSubroutine = true;
        usedEvent = true;
        interfaceManager.CallSubroutine(subroutineName, new ReturnAction(this));
    }

    /// <summary>
    /// Same as CallSubroutine except that the callback is a SameBookAction.
    /// </summary>
    private void CallSubroutineSameBook(string subroutineName)
    {
        Phoenix.Ui.IInterfaceManager interfaceManager = Phoenix.LogicManager.LogicManager.InterfaceManager;
        if (interfaceManager == null
            || subroutineName == null
            || subroutineName == string.Empty)
        {
            return;
        }

        waitingOnSubroutine = true;
        usedEvent = true;
        interfaceManager.CallSubroutine(subroutineName, new SameBookAction(this));
    }

    /// <summary>
    /// Callback for CallSubroutine; Trigger only reopens input, and Name and ScriptName are never
    /// set.
    /// </summary>
    private class ReturnAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public ReturnAction(PosMoeBiblioPC parent)
        {
            this.parent = parent;
        }
        
        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            parent.waitingOnSubroutine = false;
        }
    }

    /// <summary>
    /// Topic choice for the first book; Name is both the topic label and the value copied into
    /// currentBook.
    /// </summary>
    private class MontFroiAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public MontFroiAction(PosMoeBiblioPC parent)
        {
            this.parent = parent;
            Name = "Mont Froi";
        }

        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            parent.currentBook = Name;
            // Clears the waiting flag before HandleMontFroi, which calls a script and sets the
            // flag again.
            parent.waitingOnSubroutine = false;

            parent.HandleMontFroi();
        }
    }

    /// <summary>
    /// Topic choice for the second book, following the same pattern as MontFroiAction.
    /// </summary>
    private class StArmandAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public StArmandAction(PosMoeBiblioPC parent)
        {
            this.parent = parent;
            Name = "St Armand";
        }

        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            parent.currentBook = Name;
            parent.waitingOnSubroutine = false;

            parent.HandleStArmand();
        }
    }

    /// <summary>
    /// Callback for the same-book script; Trigger only reopens input.
    /// </summary>
    private class SameBookAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public SameBookAction(PosMoeBiblioPC parent)
        {
            this.parent = parent;
        }

        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            parent.waitingOnSubroutine = false;
        }
    }

    /// <summary>
    /// Cancel choice, labelled through translation when it is built; Trigger only reopens input and
    /// leaves the archives window as it was.
    /// </summary>
    private class CancelAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public CancelAction(PosMoeBiblioPC parent)
        {
            this.parent = parent;
            Name = PosTranslator.GetValue(translatorPrefix + "Cancel", "Cancel");
        }

        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            parent.waitingOnSubroutine = false;
        }
    }

    /// <summary>
    /// The password choice that is accepted; its label comes from the number passed in, like
    /// IncorrectAction's.
    /// </summary>
    private class CorrectAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public CorrectAction(PosMoeBiblioPC parent, int passwordNum)
        {
            this.parent = parent;
            Name = PosTranslator.GetValue(translatorPrefix + "Password" + passwordNum, "Password" + passwordNum);
        }

        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            // Starts a 2-second correct verdict, during which buttons stay blocked; the script
            // call then sets the waiting flag again, and Update opens the archives window when the
            // countdown ends.
            parent.passwordPromptTime = 2f;
            parent.isCorrectPassword = true;
            parent.waitingOnSubroutine = false;

            parent.CallSubroutine("BiblioPC_CorrectPassword");
        }
    }

    /// <summary>
    /// A password choice that is rejected; its label comes from the number passed in.
    /// </summary>
    private class IncorrectAction : Phoenix.Gameplay.IAction
    {
        private PosMoeBiblioPC parent;

        public IncorrectAction(PosMoeBiblioPC parent, int passwordNum)
        {
            this.parent = parent;
            Name = PosTranslator.GetValue(translatorPrefix + "Password" + passwordNum, "Password" + passwordNum);
        }

        public string Name { get; set; }

        public string ScriptName { get; set; }

        public void Trigger()
        {
            // Starts a 5-second red verdict and runs no script, so the password window stays open
            // and can be clicked again right away.
            parent.passwordPromptTime = 5f;
            parent.isCorrectPassword = false;
            parent.waitingOnSubroutine = false;
        }
    }

    #endregion

}
