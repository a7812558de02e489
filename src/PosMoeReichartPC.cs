using UnityEngine;
using System;
using Phoenix;
using Phoenix.Ui;
using Phoenix.Utilities;
using Phoenix.LogicManager;
using Phoenix.Gameplay;

// This class includes all of the interface elements that appear when you open
// the Reichart PC.

public class PosMoeReichartPC : MonoBehaviour
{
    private static PosMoeReichartPC posMoeReichartPC;
    private ICursorManager cursorManager;

    // PFonts contain GUI art for certain custom fonts.
    private UniversalFont interfaceFont;

    // These variables hold the textures that we'll use to draw the PC's interface.
    // They are assigned in LoadResources() below, and the fetching of textures
    // from the art files occurs in LoadTexture().
    private Texture2D backgroundTexture;
    private Texture2D exitIconTexture;
    private Texture2D fileIconTexture;
    private Texture2D folderIconTexture;
    private Texture2D moleWindowTexture;
    private Texture2D passwordWindowTexture;
    private Texture2D usbIconTexture;
    private Texture2D usbWindowTexture;

    private bool isOpen = false;

    private bool usedEvent = false;
    private Vector2 mousePos = new Vector2();
    private bool isMouseDown;
    private bool isMouseUp;
    private float scaleFactor;
    private bool waitingOnSubroutine = false;
    private bool isCorrectPassword = false;
    private float passwordPromptTime = 0f;

    // prefixes for translation reference (representing "section" of game)
    private static string translatorPrefix = "GUI_ReichartPC_";
    private string encryptedHint;

    private bool isPasswordOpen = false;
    private bool isUSBOpen = false;
    private bool isMoleOpen = false;

    // Need a constructor in PC (Monodevelop) version.
    public PosMoeReichartPC()
    {
    }

    // Singletons are a simple way to provide global access to a class instance.
    public static PosMoeReichartPC Create()
    {
        if (posMoeReichartPC == null)
        {
            posMoeReichartPC = PosGuiLayers.CreateGUILayer<PosMoeReichartPC>("Moe Reichart PC");
        }
        return posMoeReichartPC;
    }

    public static void Close()
    {
        if (posMoeReichartPC != null)
        {
            posMoeReichartPC.Dismiss();
        }
    }

    public void LoadResources()
    {
        backgroundTexture = LoadTexture("BG");
        exitIconTexture = LoadTexture("ExitIcon");
        fileIconTexture = LoadTexture("FileIcon");
        folderIconTexture = LoadTexture("FolderIcon");
        moleWindowTexture = LoadTexture("MoleWindow");
        passwordWindowTexture = LoadTexture("PasswordWindow");
        usbIconTexture = LoadTexture("USBIcon");
        usbWindowTexture = LoadTexture("USBWindow");

        interfaceFont = new UniversalFont("Fonts/Actor-Regular");
    }

    private Texture2D LoadTexture(string textureName)
    {
        return Resources.Load("Interfaces/ReichartPC/" + textureName, typeof(Texture2D)) as Texture2D;
    }

    // Display the window and associated elements.
    public void Show()
    {
        if (!isOpen)
        {
            // Show always opens on the password window, with the other windows closed and the hint
            // rebuilt.
            Reset();
            isPasswordOpen = true;

            isOpen = true;
            // This sets waitingOnSubroutine, so all clicks are blocked until the script's
            // ReturnAction fires.
            CallSubroutine("ReichartPC_Opened");
        }
    }

    /// <summary>
    /// Closes every window and rebuilds the encoded hint from the current translation of the
    /// maiden-name key, so a language change takes effect the next time this runs.
    /// </summary>
    private void Reset()
    {
        isPasswordOpen = false;
        isUSBOpen = false;
        isMoleOpen = false;

        // Only uppercase ASCII letters are shifted. Other characters, including lowercase and
        // accented letters, are copied unchanged.
        string MarilynMaidenName = PosTranslator.GetValue("GUI_Cryptology_MarilynMaidenName");
        // Each digit of this key shifts one letter back by that digit's value, and the key repeats
        // every four letters.
        string Key = "1994";
        encryptedHint = string.Empty;
        // This index moves forward only when a letter is shifted, so spaces and punctuation do not
        // use up key digits.
        int keyIndex = 0;

        foreach (char ch in MarilynMaidenName)
        {
            int keyValue = 0;
            char keyChar = Key[keyIndex];

            // A digit gives a shift of 0 to -9, and a key letter gives -1 to -26. Any other key
            // character leaves keyValue at 0, so that letter is unchanged.
            if (keyChar >= '0' && keyChar <= '9')
            { keyValue = -(keyChar - '0'); }
            else if (keyChar >= 'A' && keyChar <= 'Z')
            { keyValue = -(keyChar - 'A' + 1); }
            else if (keyChar >= 'a' && keyChar <= 'z')
            { keyValue = -(keyChar - 'a' + 1); }

            if (ch >= 'A' && ch <= 'Z')
            {
                // With a shift of -1, 'C' becomes 'B'. With a shift of -9, 'A' becomes char 56,
                // which is below 'A', so adding 26 wraps it to 'R'.
                char encryptedLetter = (char)(ch + keyValue);
                // One wrap is enough because the largest shift is 26, so the result never goes
                // past 'Z'.
                if (encryptedLetter < 'A') { encryptedLetter = (char)(encryptedLetter + 26); }
                encryptedHint += encryptedLetter;
                // This modulo wraps the key, so the fifth shifted letter uses the key's first
                // digit again.
                keyIndex = (keyIndex + 1) % Key.Length;
            }
            else
            {
                encryptedHint += ch;
            }
        }
    }

    // Unload resources and hide all elements.
    public void Dismiss()
    {
        // The textures stay loaded here. They are freed only by UnloadResources, which refuses to
        // run while isOpen is true.
        isOpen = false;
    }

    public void Start()
    {
        // If memory runs low while the screen is open, the isOpen guard in UnloadResources keeps
        // the textures loaded.
        MemoryManager.OnMemoryLow += OnMemoryLow;
    }

    public void Destroy()
    {
        MemoryManager.OnMemoryLow -= OnMemoryLow;
        UnloadResources();
    }

    public void OnMemoryLow()
    {
        UnloadResources();
    }

    public void UnloadResources()
    {
        // If our resources are unassigned, there is nothing for us to do.
        if (backgroundTexture == null)
        {
            // backgroundTexture stands for the whole set because LoadResources and UnloadResources
            // always assign and clear all textures together.
            return;
        }

        // Do not unload resources if we are still being displayed.
        if (isOpen == true)
        {
            return;
        }

        Resources.UnloadAsset(backgroundTexture);
        Resources.UnloadAsset(exitIconTexture);
        Resources.UnloadAsset(fileIconTexture);
        Resources.UnloadAsset(folderIconTexture);
        Resources.UnloadAsset(moleWindowTexture);
        Resources.UnloadAsset(passwordWindowTexture);
        Resources.UnloadAsset(usbIconTexture);
        Resources.UnloadAsset(usbWindowTexture);

        backgroundTexture = null;
        exitIconTexture = null;
        fileIconTexture = null;
        folderIconTexture = null;
        moleWindowTexture = null;
        passwordWindowTexture = null;
        usbIconTexture = null;
        usbWindowTexture = null;
    }

    // This subroutine happens whenever the LayerManager instructs the GUI system
    // to render elements in a GUILayer. It is an artifact of Unity, and introduces
    // an extra framerate dependence in PC versions.
    public void OnGUI()
    {
        // Depth 0 draws this layer in front of layers with a higher depth.
        GUI.depth = 0;

        // A cursor manager is a necessity for changing what the cursor looks like
        // in different situations within the game.
        cursorManager = LogicManager.InterfaceManager.CursorManager;

        if (isOpen == false)
        {
            // Even while closed, OnGUI runs every frame to release the hover flag, so the cursor
            // does not stay in GUI mode.
            cursorManager.NotifyHoverGUIExited(this.gameObject);

            return;
        }
        cursorManager.NotifyHoverGUIEntered(this.gameObject);

        // If resources are not yet loaded (i.e. initial display) it is time to do so.
        if (backgroundTexture == null)
        {
            // Textures are loaded lazily on the first open frame, and again after a low-memory
            // unload.
            LoadResources();
        }

        Event e = Event.current;

        // If we use an event, we shouldn't let it "pass through" to the game beneath.
        // Hence, we have a marker variable.
        usedEvent = false;

        // Read the mouse's positions, for id-ing mouseovers and mouseclicks.
        mousePos = e.mousePosition;
        // Both flags are read once per OnGUI pass, and every button check in this frame uses them.
        isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
        isMouseUp = PosGuiLayers.IsLeftMouseUp(true);

        // If we are waiting on something and trying to access these elements,
        // we should block any clicks from being read, in the GUI and through there
        // to the game's world.
        if (waitingOnSubroutine)
        {
            // Setting usedEvent first makes every InterpretButton call this frame return false.
            // The event is still consumed at the end, so the click does not reach the world.
            usedEvent = true;
        }

        // It is essential to get the current scale factor. This tells us how to make
        // everything show up at the correct size on the user's monitor.
        scaleFactor = PosUiFitter.GetXScaleFactor();

        Rect guiRect = PosUiFitter.GetGUIRect();

        // First, display a background.
        DisplayCenteredTexture(backgroundTexture, guiRect.center.x, guiRect.center.y);

        // Next display the exit icon.
        float exitIconBorder = 20f * scaleFactor;
        // This size is used only by the Mole window's body text.
        float exitIconLabelFontSize = 26f;
        float exitButtonFontSize = 30f;
        float exitIconIconWidth = exitIconTexture.width * scaleFactor;
        float exitIconIconHeight = exitIconTexture.height * scaleFactor;
        // The icon is raised by two borders from the bottom so the "Exit" label drawn under it
        // stays on screen.
        Rect exitIconRect = new Rect(guiRect.x + exitIconBorder, guiRect.yMax - exitIconIconHeight - exitIconBorder * 2f, exitIconIconWidth, exitIconIconHeight);
        GUI.DrawTexture(exitIconRect, exitIconTexture);
        DisplayLabel(exitIconRect.center.x, exitIconRect.yMax, "Exit", Color.black, exitButtonFontSize, TextAnchor.UpperCenter, true, false);
        // Exit only hides the screen. The window flags persist until Show calls Reset again.
        if (InterpretButton(exitIconRect) == true)
        {
            Dismiss();
        }

        if (PosScript.GetGlobalBool("Ch6_DataKeyPluggedIn"))
        {
            float usbIconIconWidth = usbIconTexture.width * scaleFactor;
            float usbIconIconHeight = usbIconTexture.height * scaleFactor;
            Rect usbIconRect = new Rect(guiRect.xMax - usbIconIconWidth - exitIconBorder, guiRect.y + exitIconBorder, usbIconIconWidth, usbIconIconHeight);
            GUI.DrawTexture(usbIconRect, usbIconTexture);

            // The USB icon can be clicked only when no window is open. This stops a click on an
            // overlapping window from also going to the icon.
            if (isPasswordOpen == false && isUSBOpen == false && isMoleOpen == false && InterpretButton(usbIconRect) == true)
            {
                Reset();
                isUSBOpen = true;
            }
        }

        if (isPasswordOpen)
        {
            // The whole window is one button. A click refills the topic list with password
            // choices.
            Rect passwordWindowRect = DisplayCenteredTexture(passwordWindowTexture, guiRect.center.x, guiRect.center.y);

            if (InterpretButton(passwordWindowRect))
            {
                // The list is cleared first, so clicking the window several times does not stack
                // duplicate topics.
                LogicManager.InterfaceManager.TopicWindow.ClearTopics(false);
                LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "AMBLE"), true, false);

                // This choice appears only once the player has found the matching clue, and it
                // plays its own script.
                if (PosScript.GetGlobalBool("Crypto_Found_Lewis"))
                {
                    LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new LewisAction(this, "LEWIS"), true, false);
                }

                LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "FITAS"), true, false);

                // The correct password is offered only after the cryptology puzzle is solved.
                // Either way, the list keeps the same set of wrong choices.
                if (PosScript.GetGlobalBool("Ch6_CryptologyPuzzleSolved"))
                {
                    LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new CorrectAction(this, "KVNER"), true, false);
                    LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "NYCNY"), true, false);
                    LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "PLOSK"), true, false);
                }
                else
                {
                    LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "NYCNY"), true, false);
                    LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "PLOSK"), true, false);
                }

                LogicManager.InterfaceManager.TopicWindow.AddAndShowTopic(new IncorrectAction(this, "RCHRT"), true, false);
            }

            float passwordWindowBorder = 25f * scaleFactor;
            float passwordLabelFontSize = 30f;
            DisplayLabel(passwordWindowRect.x + passwordWindowBorder, passwordWindowRect.y + passwordLabelFontSize * scaleFactor, "PasswordTitle", Color.black, passwordLabelFontSize, TextAnchor.UpperLeft, false, false);

            string passwordMessage = string.Empty;
            Color printColor = Color.black;
            // While a result is showing, the hint is replaced by a correct or incorrect message.
            // The hint comes back after Update counts passwordPromptTime down to 0.
            if (passwordPromptTime > 0)
            {
                DisplayLabel(passwordWindowRect.center.x, passwordWindowRect.y + 180f * scaleFactor, "Password", Color.black, 48f, TextAnchor.MiddleCenter, true, true, false);
                if (isCorrectPassword == true)
                {
                    passwordMessage = "PasswordCorrect";
                    printColor = new Color(0f, 0.7f, 0f);
                }
                else
                {
                    passwordMessage = "PasswordIncorrect";
                    printColor = new Color(0.7f, 0f, 0f);
                }
            }
            else
            {
                // The hint is composed here, not through the translator prefix used by
                // DisplayLabel. Because it has no matching key, DisplayLabel's fallback shows the
                // text as it is.
                passwordMessage = PosTranslator.GetValue(translatorPrefix + "PasswordHint") + ": " + encryptedHint;
                printColor = Color.black;
            }

            DisplayLabel(passwordWindowRect.center.x, passwordWindowRect.y + 320f * scaleFactor, passwordMessage, printColor, passwordLabelFontSize, TextAnchor.UpperCenter, true, false, true);
        }

        if (isUSBOpen)
        {
            Rect usbWindowRect = DisplayCenteredTexture(usbWindowTexture, guiRect.center.x, guiRect.center.y);

            float usbDirIconWidth = folderIconTexture.width * scaleFactor;
            float usbDirIconHeight = folderIconTexture.height * scaleFactor;
            // Offsets are in unscaled texture pixels times scaleFactor, so the layout follows the
            // window art at any resolution. The folder's bottom edge sits at 242 pixels.
            Rect usbDirRect = new Rect(usbWindowRect.x + 138f * scaleFactor, usbWindowRect.y + 242f * scaleFactor - usbDirIconHeight, usbDirIconWidth, usbDirIconHeight);
            GUI.DrawTexture(usbDirRect, folderIconTexture);
            DisplayLabel(usbDirRect.center.x, usbDirRect.yMax, "FITAEmployees", Color.black, 30f, TextAnchor.UpperCenter, true, false);
            if (InterpretButton(usbDirRect))
            {
                CallSubroutine("ReichartPC_ViewedEmployees");
            }

            // Next display the file icon.
            float usbFileIconWidth = fileIconTexture.width * scaleFactor;
            float usbFileIconHeight = fileIconTexture.height * scaleFactor;
            // The file icon is bottom-aligned with the folder icon, 110 scaled pixels to its
            // right.
            Rect usbFileRect = new Rect(usbDirRect.xMax + 110f * scaleFactor, usbDirRect.yMax - usbFileIconHeight, usbFileIconWidth, usbFileIconHeight);
            GUI.DrawTexture(usbFileRect, fileIconTexture);

            DisplayLabel(usbFileRect.center.x, usbFileRect.yMax, "Mole", Color.black, 30f, TextAnchor.UpperCenter, true, false);
            if (InterpretButton(usbFileRect))
            {
                // Reset closes the USB window, so only the Mole window draws from the next frame
                // on.
                Reset();
                isMoleOpen = true;
                CallSubroutine("ReichartPC_ViewedMole");
            }
        }

        if (isMoleOpen)
        {
            Rect moleWindowRect = DisplayCenteredTexture(moleWindowTexture, guiRect.center.x, guiRect.center.y);

            float moleTitleFontSize = 30f;
            DisplayLabel(moleWindowRect.x + 115f * scaleFactor, moleWindowRect.y + 16f * scaleFactor, "Mole", Color.black, moleTitleFontSize, TextAnchor.UpperLeft, false, false);

            DisplayLabel(moleWindowRect.x + 220f * scaleFactor, moleWindowRect.y + 220f * scaleFactor, "MoleContent", Color.black, exitIconLabelFontSize, TextAnchor.UpperLeft, false, false, false, true, 790f * scaleFactor);

            // This close box is an invisible hit area placed over the window art's close glyph.
            // Returning here reopens the USB window.
            Rect moleCloseRect = new Rect(moleWindowRect.x + 1266f * scaleFactor, moleWindowRect.y + 17f * scaleFactor, 36f * scaleFactor, 36f * scaleFactor);
            if (InterpretButton(moleCloseRect))
            {
                Reset();
                isUSBOpen = true;
            }
        }

        // Any left press or release while the screen is open is consumed, even one that missed
        // every button, so clicks never reach the game world below.
        if (isMouseDown || isMouseUp)
        {
            e.Use();
        }
    }

    public void Update()
    {
        // Update counts the result message down. After a correct password, Reset closes the
        // password window once the countdown ends.
        if (passwordPromptTime > 0)
        {
            passwordPromptTime -= Time.deltaTime;
            // The value is clamped to exactly 0 because InterpretButton tests passwordPromptTime
            // == 0.
            if (passwordPromptTime <= 0)
            {
                passwordPromptTime = 0;
                if (isCorrectPassword == true)
                {
                    Reset();
                }
            }
        }
    }

    // Display a text string centered on a set position.
    private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
    {
        // The text argument is a translation key, not display text. See DisplayLabel.
        return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
    }

    // Display a text string at a set position, typically for prose that should be left-aligned.
    private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
    {
        return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
    }

    // Display a text string at a set position, using all available parameters.
    private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered, bool isBold = false, bool wordWrap = false, float wordWrapWidth = 0f)
    {
        // Display only the translation corresponding with the passed refderence sigil.
        string translation = PosTranslator.GetValue(translatorPrefix + text, text);
        GUIContent guiText = new GUIContent(translation);
        GUIStyle guiStyle = new GUIStyle();
        guiStyle.alignment = textAnchor;
        guiStyle.normal.textColor = color;
        // The font size is scaled by scaleFactor and rounded up, so text keeps its proportion to
        // the art.
        interfaceFont.ForSize(guiStyle, Mathf.CeilToInt(fontSize * scaleFactor));       // ensure reasonable text size
        guiStyle.wordWrap = wordWrap;
        // Every label is drawn bold no matter what isBold says.
        guiStyle.fontStyle = FontStyle.Bold;

        float minContentWidth = 0;
        float maxContentWidth = 0;
        if (wordWrap == true)
        {
            maxContentWidth = wordWrapWidth;
        }
        else
        {
            // Without wrapping, the label is one line wide. With wrapping, the caller's width is
            // used and the height grows to fit.
            guiStyle.CalcMinMaxWidth(guiText, out minContentWidth, out maxContentWidth);         // compute as one line
        }

        float contentHeight = guiStyle.CalcHeight(guiText, maxContentWidth);

        if (xCentered == true)
        {
            x -= maxContentWidth / 2f;                  // allow for the fact that GUI.Label start at upper-left
        }
        if (yCentered == true)
        {
            y -= contentHeight / 2f;                  // allow for the fact that GUI.Label start at upper-left
        }

        // Right and bottom anchors shift the rectangle so that (x, y) marks its right or bottom
        // edge.
        if (textAnchor == TextAnchor.UpperRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.LowerRight)
        {
            x -= maxContentWidth;
        }
        if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerRight)
        {
            y -= contentHeight;
        }

        Rect textRect = new Rect(x, y, maxContentWidth, contentHeight);
        GUI.Label(textRect, guiText, guiStyle);

        return textRect;
    }

    // For texture buttons. Draws the button art, returning a boolean indicating
    // whether the button was pressed this frame.
    private bool DisplayButton(Rect buttonRect, Texture2D button)
    {
        GUI.DrawTexture(buttonRect, button);

        return InterpretButton(buttonRect, new Vector2(0f, 0f));
    }

    // Draw a texture button with an offset.
    private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
    {
        GUI.DrawTexture(buttonRect, button);

        return InterpretButton(buttonRect, offset);
    }

    // Determine whether the passed button chunk was pressed this frame, returning
    // a boolean indicating whether it was.
    private bool InterpretButton(Rect buttonRect)
    {
        return InterpretButton(buttonRect, false, new Vector2(0f, 0f));
    }

    private bool InterpretButton(Rect buttonRect, bool isOverlay)
    {
        return InterpretButton(buttonRect, isOverlay, new Vector2(0f, 0f));
    }

    private bool InterpretButton(Rect buttonRect, Vector2 offset)
    {
        return InterpretButton(buttonRect, false, offset);
    }

    private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
    {
        bool result = false;
        Rect checkRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

        if (waitingOnSubroutine == false)
        {
            // Once a correct password is shown, all buttons are disabled until the countdown
            // reaches 0. After a wrong one, buttons stay active during the countdown.
            if (passwordPromptTime == 0 || isCorrectPassword == false)
            {
                if (usedEvent == false)
                {
                    if (checkRect.Contains(mousePos))
                    {
                        cursorManager.EnableHoverGUIFlag(this.gameObject);

                        // A button fires on mouse up, not down. Marking the event used lets only
                        // the first matching button this frame respond.
                        if (isMouseUp)
                        {
                            result = true;
                            usedEvent = true;
                        }
                    }
                }
            }
        }

        return result;
    }

    // Determine whether the passed button chunk had its mouse button depressed this frame, returning
    // a boolean indicating whether it did.
    private bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
    {
        bool result = false;

        if (waitingOnSubroutine == false)
        {
            // Press-style buttons are ignored while the password window is open.
            if (usedEvent == false && isPasswordOpen == false)
            {
                Rect checkRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y, buttonRect.width, buttonRect.height);

                if (checkRect.Contains(mousePos))
                {
                    cursorManager.EnableHoverGUIFlag(this.gameObject);

                    if (isMouseDown)
                    {
                        result = true;
                        usedEvent = true;
                    }
                }
            }
        }

        return result;
    }

    // Display a texture based on this class's special scaling rules.
    private Rect DisplayCenteredTexture(Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        // A rectangle of the texture's scaled size, centred on (x, y). The returned rectangle
        // doubles as that element's hit area.
        Rect displayRect = new Rect(x - width / 2f, y - height / 2f, width, height);

        GUI.DrawTexture(displayRect, texture);

        return displayRect;
    }

    private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        Rect displayRect = new Rect(x - width / 2f, y, width, height);

        GUI.DrawTexture(displayRect, texture);

        return displayRect;
    }

    private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        Rect displayRect = new Rect(x, y - height / 2f, width, height);

        GUI.DrawTexture(displayRect, texture);

        return displayRect;
    }

    private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
    {
        float width = texture.width * scaleFactor;
        float height = texture.height * scaleFactor;

        Rect displayRect = new Rect(x, y, width, height);

        GUI.DrawTexture(displayRect, texture);

        return displayRect;
    }

    // Direct the InterfaceManager to call out to a subroutine (i.e. jump to the
    // appropriate label within the game's world). This subroutine has to offered a
    // Return callback so that it knows what to do once it is done.
    private void CallSubroutine(string subroutineName)
    {
        IInterfaceManager interfaceMgr = LogicManager.InterfaceManager;
        // A missing interface manager or an empty name does nothing, and the waiting flag is not
        // set.
        if (interfaceMgr != null && subroutineName != null && subroutineName != string.Empty)
        {
            // This flag is set before the call, so if the script finishes immediately and
            // ReturnAction clears it, it stays cleared.
            waitingOnSubroutine = true;
            usedEvent = true;
            interfaceMgr.CallSubroutine(subroutineName, new ReturnAction(this));
        }
    }

    // This little class implements the return that allows subroutines to notify
    // the game when they are done, so that the player can resume moving around.
    private class ReturnAction : IAction
    {
        PosMoeReichartPC parent;

        public ReturnAction(PosMoeReichartPC parent)
        {
            this.parent = parent;
        }

        public string Name
        {
            get;
            set;
        }

        public string ScriptName
        {
            get;
            set;
        }

        public void Trigger()
        {
            parent.waitingOnSubroutine = false;
        }
    }

    /// <summary>
    /// A topic entry for the correct password. It shows the result message for 1 second and then
    /// plays the success script.
    /// </summary>
    private class CorrectAction : IAction
    {
        PosMoeReichartPC parent;

        public CorrectAction(PosMoeReichartPC parent, string passwordChoice)
        {
            this.parent = parent;
            Name = passwordChoice;
        }

        public string Name
        {
            get;
            set;
        }

        public string ScriptName
        {
            get;
            set;
        }

        public void Trigger()
        {
            parent.passwordPromptTime = 1f;
            parent.isCorrectPassword = true;
            // The flag is cleared before CallSubroutine sets it again for the new script.
            parent.waitingOnSubroutine = false;
            parent.CallSubroutine("ReichartPC_GotPassword");
        }
    }

    /// <summary>
    /// A wrong password choice. Its message lasts 5 seconds, and buttons stay active during that
    /// time.
    /// </summary>
    private class IncorrectAction : IAction
    {
        PosMoeReichartPC parent;

        public IncorrectAction(PosMoeReichartPC parent, string passwordChoice)
        {
            this.parent = parent;
            Name = passwordChoice;
        }

        public string Name
        {
            get;
            set;
        }

        public string ScriptName
        {
            get;
            set;
        }

        public void Trigger()
        {
            parent.passwordPromptTime = 5f;
            parent.isCorrectPassword = false;
            parent.waitingOnSubroutine = false;
            parent.CallSubroutine("ReichartPC_NeedPassword");
        }
    }

    /// <summary>
    /// Behaves like a wrong password, but plays its own script for this clue.
    /// </summary>
    private class LewisAction : IAction
    {
        PosMoeReichartPC parent;

        public LewisAction(PosMoeReichartPC parent, string passwordChoice)
        {
            this.parent = parent;
            Name = passwordChoice;
        }

        public string Name
        {
            get;
            set;
        }

        public string ScriptName
        {
            get;
            set;
        }

        public void Trigger()
        {
            parent.passwordPromptTime = 5f;
            parent.isCorrectPassword = false;
            parent.waitingOnSubroutine = false;
            parent.CallSubroutine("ReichartPC_TriedLewis");
        }
    }
}
