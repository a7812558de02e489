using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using Phoenix.Gameplay;



/// <summary>
/// Screen for the two-phase code-breaking puzzle. One instance is shared through Create, and the
/// puzzle's progress lives in the saved game, not in this object.
/// </summary>
public class PosMoeCryptology : MonoBehaviour
{
    /// <summary>
    /// Single shared instance, created on first Create and reused after that.
    /// </summary>
    private static PosMoeCryptology posMoeCryptology;

    // The manager that controls the cursor
    private ICursorManager cursorManager;

    // Fonts
    private UniversalFont interfaceFont;

    // Background Texture
    private Texture2D backgroundTexture;
    private Texture2D lineTexture;

    // Dialog state variables
    private bool isOpen;
    private bool usedEvent;

    // Dialog mouse data
    private Vector2 mousePos;
    private bool isMouseDown;
    private bool isMouseUp;

    // Controls whether to wait on a subroutine or not
    private bool waitingOnSubroutine;

    //scale of stuff relative to size of interface
    private float scaleFactor;

    //name of this current puzzle. gets filled in Show();
    private string puzzleName;

    //info from xml
    private string correctCipher;
    private string correctKeyword;
    private string prefix;
    private string phase1;
    private string phase1Encrypted;
    private string phase2;
    private string phase2Encrypted;
    private string badSubroutineName; //triggered when the puzzle is failed
    private string phase1SubroutineName;
    private string phase2SubroutineName;
    private string phase2StartSubroutineName; //triggered when phase 2 begins
    /// <summary>
    /// Compared only in phase two, against currentAlmost.
    /// </summary>
    private string phase2AlmostSubroutineName; //triggered when you input the phase 2 answer, but with the wrong keyword
    private string phase2Variable;

    private List<Cipher> ciphers;

    private List<char> mapChars;
    /// <summary>
    /// Maps each permuted letter back to a plain letter. For the keyword "COMMIT", 'C' maps to 'A'
    /// and 'O' maps to 'B'.
    /// </summary>
    private Dictionary<char, char> keywordCipherMap;

    //the sequence of text to be input
    private string currentDecryption;


    /// <summary>
    /// Built only for the Caesar cipher. It is the phase two text shifted forward by the correct
    /// keyword, the opposite direction from phase2Encrypted.
    /// </summary>
    private string currentAlmost; //answer to show subroutine "almost"

    //defers triggering phase two until the called subroutine returns

    private bool triggerPhaseTwo;
    /// <summary>
    /// When true, ciphers, keywords and the phase two input are shown whatever their story
    /// variables say. Nothing here ever sets it.
    /// </summary>
    private bool overrideBooleans;

    class Cipher
    {
        public string Name;
        public string VariableName;
        public List<Keyword> Keywords;

        public bool IsAvailable()
        {
            // A cipher with no VariableName is always listed. Otherwise it appears only once that
            // story variable is true.
            return VariableName == null || PosScript.GetGlobalBool(VariableName);
        }
    }

    class Keyword
    {
        public string Name;
        public string Description;
        public string VariableName;
        //the resulting string in phase 1, after the correct cipher and this keyword are applied
        public string Phase1Decrypted;

        public bool IsAvailable()
        {
            return VariableName == null || PosScript.GetGlobalBool(VariableName);
        }
    }

    private static string translatorPrefix = "GUI_Cryptology_";

    /// <summary>
    /// Creates and initializes the Cryptology puzzle
    /// </summary>
    /// <returns>
    /// The instance of the Cryptology puzzle class.
    /// </returns>
    public static PosMoeCryptology Create()
    {
        // Lazily creates the GUI layer, so every call returns the same object.
        if (posMoeCryptology == null)
        {
            posMoeCryptology = PosGuiLayers.CreateGUILayer<PosMoeCryptology>("Moe Cryptology");
        }

        return posMoeCryptology;
    }



    /// <summary>
    /// Closes the Cryptology puzzle.
    /// </summary>
    public static void Close()
    {
        if (posMoeCryptology != null)
        {
            // Goes through Dismiss, so the exit subroutine still runs when the puzzle is closed
            // from outside.
            posMoeCryptology.Dismiss();
        }
    }


    /// <summary>
    /// Loads the Cryptology puzzle resources
    /// </summary>
    public void LoadResources()
    {
        // Load the Background texture
        backgroundTexture = LoadTexture("YellowLinedPaper");

        //line texture
        lineTexture = new Texture2D(1, 1);
        // A 1x1 black texture, stretched to draw underlines, strikethroughs and the answer blanks.
        lineTexture.SetPixel(0, 0, Color.black);
        lineTexture.wrapMode = TextureWrapMode.Repeat;
        lineTexture.Apply();

        // Create the UI fonts
        interfaceFont = new UniversalFont("Fonts/NothingYouCouldDo");
    }


    /// <summary>
    /// Loads a texture from the Cryptology folder
    /// </summary>
    /// <param name="textureName">
    /// The name of the texture to load
    /// </param>
    /// <returns>
    /// The texture that was loaded
    /// </returns>
    private Texture2D LoadTexture(string textureName)
    {
        // Paths are relative to a Resources folder. The result is null if the asset is missing or
        // is not a Texture2D.
        return Resources.Load("Interfaces/Cryptology/" + textureName, typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Shows the Cryptology puzzle
    /// </summary>
    public void Show(string puzzleName)
    {
        // A second Show while open is ignored. The puzzle name and XML are read again only when it
        // reopens.
        if (!isOpen)
        {
            this.puzzleName = puzzleName;
            InitPuzzle();

            isOpen = true;
        }
    }

    /// <summary>
    /// Initializes the puzzle
    /// </summary>
    private void InitPuzzle()
    {

        //parse xml

        XmlDocument doc = PosXml.LoadXmlDocument("Interfaces/Cryptology/Cryptology");

        // If the file fails to load, nothing is parsed, and ciphers and the phase strings keep
        // whatever they held before.
        if (doc != null)
        {
            foreach (XmlNode node in doc.DocumentElement)
            {
                if (node is XmlElement)
                {
                    XmlElement element = (XmlElement)node;
                    string nodeName = PosXml.ReadParameter(element, "Name");
                    // ReadParameter is called without a default here. If an element has no Name,
                    // nodeName may be null and Equals would throw.
                    if (nodeName.Equals(puzzleName))
                    {
                        correctCipher = PosXml.ReadParameter(element, "CorrectCipher", string.Empty);
                        correctKeyword = PosXml.ReadParameter(element, "CorrectKeyword", string.Empty);
                        prefix = PosXml.ReadParameter(element, "Prefix", string.Empty);
                        // Phase texts are translation keys. The displayed sentence comes from the
                        // translator, not from the XML itself.
                        phase1 = PosTranslator.GetValue(translatorPrefix + PosXml.ReadParameter(element, "Phase1", string.Empty));
                        phase2 = PosTranslator.GetValue(translatorPrefix + PosXml.ReadParameter(element, "Phase2", string.Empty));
                        // These subroutine names have no default, so they can be null.
                        // CallSubroutine skips null or empty names, so a missing entry means no
                        // script runs and input is not blocked.
                        badSubroutineName = PosXml.ReadParameter(element, "BadSubroutineName");
                        phase1SubroutineName = PosXml.ReadParameter(element, "Phase1SubroutineName");
                        phase2SubroutineName = PosXml.ReadParameter(element, "Phase2SubroutineName");
                        phase2StartSubroutineName = PosXml.ReadParameter(element, "Phase2StartSubroutineName");
                        phase2AlmostSubroutineName = PosXml.ReadParameter(element, "Phase2AlmostSubroutineName");
                        phase2Variable = PosXml.ReadParameter(element, "Phase2Variable", string.Empty);

                        //set up phase 1 and 2 for the Caesar cipher
                        // because we know up front what the keyword will be
                        if (correctCipher == "Caesar")
                        {
                            phase1Encrypted = string.Empty;
                            // The keyword position advances only on A–Z letters, so spaces and
                            // punctuation do not use up a keyword character.
                            int keywordIndex = 0;
                            foreach (char c in phase1)
                            {
                                int offset = 0;
                                char e = correctKeyword[keywordIndex];
                                // Shift amounts: a digit shifts by its value, and a letter by its
                                // alphabet position ('A' or 'a' is 1). Any other character gives
                                // 0. The sign is negative because this step encrypts.
                                if (e >= '0' && e <= '9')
                                {
                                    offset = -(e - '0');
                                }
                                else if (e >= 'A' && e <= 'Z')
                                {
                                    offset = -(e - 'A' + 1);
                                }
                                else if (e >= 'a' && e <= 'z')
                                {
                                    offset = -(e - 'a' + 1);
                                }

                                if (c >= 'A' && c <= 'Z')
                                {
                                    char f = (char)(c + offset);
                                    // Wraps below 'A'. With keyword "B" (shift -2), 'A' becomes
                                    // '?' and then 'Y' after adding 26.
                                    if (f < 'A')
                                    {
                                        f += (char)26;
                                    }
                                    phase1Encrypted += f;
                                    keywordIndex = (keywordIndex + 1) % correctKeyword.Length;
                                }
                                else
                                {
                                    // Non-letters, including lowercase, pass through unchanged and
                                    // do not advance the keyword.
                                    phase1Encrypted += c;
                                }
                            }

                            // Same backward shift, applied to phase two. This is the text the
                            // player must type in phase two, while phase2 itself is what is shown.
                            phase2Encrypted = string.Empty;
                            keywordIndex = 0;
                            foreach (char c in phase2)
                            {

                                int offset = 0;
                                char e = correctKeyword[keywordIndex];
                                if (e >= '0' && e <= '9')
                                {
                                    offset = -(e - '0');
                                }
                                else if (e >= 'A' && e <= 'Z')
                                {
                                    offset = -(e - 'A' + 1);
                                }
                                else if (e >= 'a' && e <= 'z')
                                {
                                    offset = -(e - 'a' + 1);
                                }

                                if (c >= 'A' && c <= 'Z')
                                {
                                    char f = (char)(c + offset);
                                    if (f < 'A')
                                    {
                                        f += (char)26;
                                    }
                                    phase2Encrypted += f;
                                    keywordIndex = (keywordIndex + 1) % correctKeyword.Length;
                                }
                                else
                                {
                                    phase2Encrypted += c;
                                }
                            }

                            //the answer for "almost"
                            currentAlmost = string.Empty;

                            // Forward shift with the same keyword, so currentAlmost is the
                            // opposite result of phase2Encrypted.
                            keywordIndex = 0;
                            foreach (char c in phase2)
                            {

                                int offset = 0;
                                char e = correctKeyword[keywordIndex];
                                if (e >= '0' && e <= '9')
                                {
                                    offset = e - '0';
                                }
                                else if (e >= 'A' && e <= 'Z')
                                {
                                    offset = e - 'A' + 1;
                                }
                                else if (e >= 'a' && e <= 'z')
                                {
                                    offset = e - 'a' + 1;
                                }

                                if (c >= 'A' && c <= 'Z')
                                {
                                    char f = (char)(c + offset);
                                    // Wraps above 'Z'. A shift of 3 turns 'Y' into '\' and then
                                    // into 'B'.
                                    if (f > 'Z')
                                    {
                                        f -= (char)26;
                                    }
                                    currentAlmost += f;
                                    keywordIndex = (keywordIndex + 1) % correctKeyword.Length;
                                }
                                else
                                {
                                    currentAlmost += c;
                                }
                            }
                        }

                        // Rebuilt on every Show, so the lists do not pile up across openings.
                        ciphers = new List<Cipher>();

                        foreach (XmlNode innerNode in element.ChildNodes)
                        {
                            if (innerNode is XmlElement)
                            {
                                XmlElement innerNodeElement = (XmlElement)innerNode;
                                if (innerNodeElement.Name == "Cipher")
                                {
                                    Cipher cipher = new Cipher();
                                    cipher.Name = PosXml.ReadParameter(innerNodeElement, "Name", string.Empty);
                                    cipher.VariableName = PosXml.ReadParameter(innerNodeElement, "VariableName");
                                    cipher.Keywords = new List<Keyword>();

                                    foreach (XmlNode innermostNode in innerNode.ChildNodes)
                                    {
                                        if (innermostNode is XmlElement)
                                        {
                                            XmlElement innermostNodeElement = (XmlElement)innermostNode;
                                            if (innermostNodeElement.Name == "Keyword")
                                            {
                                                Keyword keyword = new Keyword();
                                                keyword.Name = PosXml.ReadParameter(innermostNodeElement, "Name", string.Empty);
                                                // If the XML gives no Description, the keyword's
                                                // Name is shown instead.
                                                keyword.Description = PosXml.ReadParameter(innermostNodeElement, "Description", keyword.Name);
                                                keyword.VariableName = PosXml.ReadParameter(innermostNodeElement, "VariableName");

                                                //set up decrypted strings for each keyword, so we can just treat it like a substitution cipher
                                                // and avoid special treatment in the game loop for the Caesar cipher
                                                if(cipher.Name == "Keyword")
                                                {
                                                    // This overwrites mapChars and keywordCipherMap for
                                                    // every keyword in the loop. The map for the saved
                                                    // keyword is rebuilt after the loop for that reason.
                                                    InitKeywordCipherMap(keyword.Name);
                                                    keyword.Phase1Decrypted = string.Empty;
                                                    foreach(char c in phase1Encrypted)
                                                    {
                                                        if (c >= 'A' && c <= 'Z')
                                                        {
                                                            // Every letter is looked up. This relies on the map
                                                            // covering all 26 capital letters.
                                                            keyword.Phase1Decrypted += keywordCipherMap[c];
                                                        }
                                                        else
                                                        {
                                                            keyword.Phase1Decrypted += c;
                                                        }

                                                    }
                                                }
                                                else if (cipher.Name == "Caesar")
                                                {

                                                    keyword.Phase1Decrypted = string.Empty;
                                                    int keywordIndex = 0;
                                                    // The forward shift undoes the encryption above.
                                                    // With the correct keyword, Phase1Decrypted equals
                                                    // phase1.
                                                    foreach (char c in phase1Encrypted)
                                                    {
                                                        int offset = 0;
                                                        char e = keyword.Name[keywordIndex];
                                                        if (e >= '0' && e <= '9')
                                                        {
                                                            offset = e - '0';
                                                        }
                                                        else if (e >= 'A' && e <= 'Z')
                                                        {
                                                            offset = e - 'A' + 1;
                                                        }
                                                        else if (e >= 'a' && e <= 'z')
                                                        {
                                                            offset = e - 'a' + 1;
                                                        }

                                                        if (c >= 'A' && c <= 'Z')
                                                        {
                                                            char f = (char)(c + offset);
                                                            if (f > 'Z')
                                                            {
                                                                f -= (char)26;
                                                            }
                                                            keyword.Phase1Decrypted += f;
                                                            keywordIndex = (keywordIndex + 1) % keyword.Name.Length;
                                                        }
                                                        else
                                                        {
                                                            keyword.Phase1Decrypted += c;
                                                        }
                                                    }
                                                }
                                                else if(cipher.Name == "Null")
                                                {
                                                    // A Null keyword's Name must be an integer.
                                                    // int.Parse throws on anything else.
                                                    int nthChar = int.Parse(keyword.Name);
                                                    keyword.Phase1Decrypted = string.Empty;
                                                    // Keeps only the nth letter of each word and blanks
                                                    // the rest, so word lengths stay the same. With n=2,
                                                    // "THE CAT" becomes " H   A ".
                                                    int charIndex = 1; //loop from 1 to n
                                                    foreach (char c in phase1Encrypted)
                                                    {
                                                        if (c == ' ')
                                                        {
                                                            keyword.Phase1Decrypted += " ";
                                                            // Set to 0 because the increment below turns it into
                                                            // 1 for the first letter of the next word.
                                                            charIndex = 0;
                                                        }
                                                        else if (charIndex == nthChar)
                                                        {
                                                            keyword.Phase1Decrypted += c;
                                                        }
                                                        else
                                                        {
                                                            keyword.Phase1Decrypted += " ";
                                                        }
                                                        charIndex++;
                                                    }
                                                }

                                                cipher.Keywords.Add(keyword);
                                            }
                                        }

                                    }

                                    ciphers.Add(cipher);
                                }
                            }

                        }

                    }

                }
            }
        }

        // Restores the map for a Keyword cipher chosen in an earlier session, after the parsing
        // loop overwrote it.
        if(GetSaveElements().currentCipher == "Keyword" && GetSaveElements().currentKeyword != null)
        {
            InitKeywordCipherMap(GetSaveElements().currentKeyword);
        }

        //already in phase two from last time this script was run, use phase 2 subroutine
        if(GetSaveElements().cryptoIsPhaseTwo)
        {
            // Reopening in phase two runs the phase two start script again, so the story state can
            // be set up once more.
            CallSubroutine(phase2StartSubroutineName);
        }

    }

	private PosMoeSaveElementsObject GetSaveElements()
	{
		// Assumes the interface manager's custom save elements are PosMoeSaveElements. Any other
		// type makes this line throw.
		return (LogicManager.InterfaceManager.CustomSaveElements as PosMoeSaveElements).SaveElements;
	}

    /// <summary>
    /// Populate mapChars and keywordCipherMap based on a certain keyword.
    /// This is the internal representation of the keyword cipher.
    /// 
    /// mapChars contains the alphabet, with the unique letters in the keyword moved to the front.
    /// So in this representation, the keyword "COMMIT" turns into "COMITABDEFGHJKLNPQRSUVWXYZ".
    /// 
    /// keywordCipherMap makes a dictionary between every letter of the actual alphabet, 
    /// and those letters permuted the way described above.
    /// </summary>
    /// <param name="keyword">The keyword to build the map from</param>
    private void InitKeywordCipherMap(string keyword)
    {
        // Duplicate letters in the keyword are kept only once, so the first 26 entries stay a
        // permutation of the alphabet when the keyword is made of letters.
        mapChars = new List<char>();
        foreach (char c in keyword)
        {
            char c_ = c;
            if (c >= 'a' && c <= 'z')
            {
                // Lowercase is folded to uppercase so "commit" and "COMMIT" give the same map.
                c_ = c_ = (char)(c - 'a' + 'A');
            }
            if (!mapChars.Contains(c_))
            {
                mapChars.Add(c_);
            }
        }
        for (char c = 'A'; c <= 'Z'; c++)
        {
            if (!mapChars.Contains(c))
            {
                mapChars.Add(c);
            }
        }

        keywordCipherMap = new Dictionary<char, char>();
        // Only the first 26 entries are mapped, and the map goes from the permuted letter to a
        // plain letter.
        for (int i = 0; i < 26; i++)
        {
            keywordCipherMap.Add(mapChars[i], (char)('A' + i));
        }
    }

    /// <summary>
    /// Dismisses the Cryptology puzzle.
    /// </summary>
    public void Dismiss()
    {
        // Closing twice does not run the exit script twice.
        if (isOpen)
        {
            isOpen = false;

            // The exit script name is built from the puzzle name, such as "Crypto_<name>_OnExit".
            // No XML entry is needed for it.
            CallSubroutine("Crypto_" + puzzleName + "_OnExit");
        }
    }


    /// <summary>
    /// Called when the Cryptology puzzle object instantiated in GUI system is started
    /// </summary>
    public void Start() { MemoryManager.OnMemoryLow += OnMemoryLow; }


    /// <summary>
    /// Called when the Cryptology puzzle object is destroyed in the GUI system
    /// </summary>
    public void Destroy()
    {
        // Unsubscribes so the static event does not keep calling back into a destroyed object.
        MemoryManager.OnMemoryLow -= OnMemoryLow;

        UnloadResources();
    }



    /// <summary>
    /// Handles unloading resources if low on memory
    /// </summary>
    public void OnMemoryLow() { UnloadResources(); }


    /// <summary>
    /// Unloads the Cryptology puzzle resources
    /// </summary>
    public void UnloadResources()
    {
        // Were resources already unloaded?
        if (backgroundTexture == null)
        {
            // backgroundTexture being null marks the unloaded state. OnGUI reloads everything when
            // it sees that.
            return;
        }

        // Don't unload, we're currently using the resources
        if (isOpen)
        {
            // A low-memory event while the puzzle is open is ignored. Unloading happens on a later
            // call once it is closed.
            return;
        }

        // Unload the Background resources
        Resources.UnloadAsset(backgroundTexture);
        // lineTexture was created in code, not loaded, so it is destroyed instead of unloaded.
        Destroy(lineTexture);
        backgroundTexture = null;
        lineTexture = null;
    }

    /// <summary>
    /// Called to update and instantiate the graphical user interface
    /// </summary>
    public void OnGUI()
    {
        // Overlay the GUI over everything
        GUI.depth = 0;

        // Get the cursor manager if we don't already have it
        cursorManager = LogicManager.InterfaceManager.CursorManager;

        // Don't display cryptology puzzle interface if not open
        if (!isOpen)
        {
            // Reported every frame while closed, so the cursor manager does not keep treating this
            // layer as hovered.
            cursorManager.NotifyHoverGUIExited(gameObject);
            return;
        }
        else
        {
            cursorManager.NotifyHoverGUIEntered(gameObject);
        }

        // Load the appropriate resources if needed
        if (backgroundTexture == null)
        {
            LoadResources();
        }

        // Grab the current GUI event
        Event currentEvent = Event.current;

        // Haven't used an event yet
        usedEvent = false;

        // Get mouse position
        mousePos = currentEvent.mousePosition;

        // Grab the mouse states
        isMouseDown = PosGuiLayers.IsLeftMouseDown(true);
        isMouseUp = PosGuiLayers.IsLeftMouseUp(true);

        // While a story script runs, the event counts as already used, so InterpretButton ignores
        // every click until ReturnAction clears the flag.
        if (waitingOnSubroutine)
        {
            usedEvent = true;
        }

        scaleFactor = PosUiFitter.GetYScaleFactor();
        float xRelativeScale = PosUiFitter.GetXScaleFactor();

        Rect guiRect = PosUiFitter.GetGUIRect();



        // draw background
        float bgW = backgroundTexture.width * xRelativeScale;
        // Both dimensions use the x scale, which keeps the paper's aspect ratio.
        float bgH = backgroundTexture.height * xRelativeScale;
        Rect backgroundRect = new Rect(guiRect.center.x - bgW / 2f, guiRect.center.y - bgH / 2f, bgW, bgH);
        GUI.DrawTexture(backgroundRect, backgroundTexture);



        float buttonPadding = 20f * scaleFactor;
        float leftSideX = guiRect.x + 500f * xRelativeScale;


        //list the ciphers

        Rect lastButton = DisplayLabel(leftSideX, guiRect.y + buttonPadding, "_Ciphers", Color.black, 30f, TextAnchor.MiddleLeft,
                false, false, false, false, true);
        float ciphersY = lastButton.yMax;
        foreach (Cipher c in ciphers)
        {
            if (!overrideBooleans && !c.IsAvailable())
            {
                continue;
            }

            // In phase two every cipher except the correct one is grayed out, and cipher switching
            // is locked below.
            bool grayout = GetSaveElements().cryptoIsPhaseTwo && c.Name != correctCipher;

            Rect cipherButton = DisplayLabel(lastButton.x, ciphersY, "Cipher_" + c.Name, Color.black, 30f, TextAnchor.MiddleLeft,
                false, false, c.Name == GetSaveElements().currentCipher, grayout);


            if (!GetSaveElements().cryptoIsPhaseTwo && c.Name != GetSaveElements().currentCipher && InterpretButton(cipherButton))
            {
                GetSaveElements().currentCipher = c.Name;
                // Changing cipher drops the keyword. The tutorial then asks for a key and the
                // input row is hidden.
                GetSaveElements().currentKeyword = null;
            }
            ciphersY = cipherButton.yMax;

            // Keywords are listed only under the selected cipher. A cipher that is hidden as
            // unavailable shows no keywords even if it is selected.
            if (GetSaveElements().currentCipher != null && GetSaveElements().currentCipher == c.Name)
            {
                //header
                Rect keyWordListHeaderRect = DisplayLabel(lastButton.x + 350f * scaleFactor, lastButton.y,
                    "Cipher_" + c.Name + "_Header", Color.black, 30f, TextAnchor.MiddleLeft, false, false);

                float keywordsY = keyWordListHeaderRect.yMax;

                foreach (Keyword k in c.Keywords)
                {
                    if (!overrideBooleans && !k.IsAvailable())
                    {
                        continue;
                    }

                    // A keyword is grayed out if it is wrong in phase two, or if it was ruled out
                    // by a failed answer. Precedence: the && binds before the ||.
                    grayout = GetSaveElements().cryptoIsPhaseTwo && k.Name != correctKeyword 
                        || GetSaveElements().eliminatedKeywords.Contains(k.Name);

                    // currentDecryption is not saved. It is set again here every frame from the
                    // selected keyword, which is how it comes back after loading a save.
                    if(k.Name == GetSaveElements().currentKeyword)
                    {
                        if (GetSaveElements().cryptoIsPhaseTwo)
                        {
                            currentDecryption = phase2Encrypted;
                        }
                        else
                        {
                            currentDecryption = k.Phase1Decrypted;
                        }

                    }

                    Rect keywordButton = DisplayLabel(keyWordListHeaderRect.x, keywordsY, k.Description, Color.black, 30f, TextAnchor.MiddleLeft,
                    false, false, k.Name == GetSaveElements().currentKeyword, grayout);


                    // Ruled-out keywords and any keyword in phase two cannot be chosen. Choosing a
                    // keyword clears the typed answer.
                    if (!GetSaveElements().cryptoIsPhaseTwo && k.Name != GetSaveElements().currentKeyword && !grayout && InterpretButton(keywordButton))
                    {
                        GetSaveElements().currentKeyword = k.Name;

                        if (GetSaveElements().cryptoIsPhaseTwo)
                        {
                            currentDecryption = phase2Encrypted;
                        }
                        else
                        {
                            currentDecryption = k.Phase1Decrypted;
                        }

                        GetSaveElements().currentCryptoAnswer = string.Empty;

                        if(GetSaveElements().currentCipher == "Keyword")
                        {
                            InitKeywordCipherMap(GetSaveElements().currentKeyword);
                        }
                    }
                    keywordsY = keywordButton.yMax;
                }
            }
        }


        float currentPairValuesY = guiRect.y + 280f * scaleFactor;

        string tutorialText = string.Empty;
        if (GetSaveElements().currentCipher != null && GetSaveElements().currentKeyword != null)
        {
            // Translation keys follow the form "Cipher_<name>_Tutorial", with "2" added in phase
            // two.
            tutorialText = "Cipher_" + GetSaveElements().currentCipher + "_Tutorial";
            if (GetSaveElements().cryptoIsPhaseTwo)
            {
                tutorialText += "2";
            }
        }
        else if (GetSaveElements().currentCipher != null)
        {
            tutorialText = "_SelectKey";
        }
        else
        {
            tutorialText = "_SelectCipher";
        }

        Rect tutorialRect = DisplayLabel(leftSideX, currentPairValuesY, tutorialText, Color.black, 28f, TextAnchor.MiddleLeft,
         false, false, false, false, false, true, 920f * xRelativeScale);

        currentPairValuesY = tutorialRect.yMax + 30f * scaleFactor;

        //the alphabet

        float alphabetXStart = leftSideX + buttonPadding;
        float alphabetYStart = currentPairValuesY;
        currentPairValuesY += 120f * scaleFactor;

        // The keyword row under the alphabet takes 30 more units, so both alphabet rows and the
        // text below move down.
        if (GetSaveElements().currentCipher == "Keyword" && GetSaveElements().currentKeyword != null)
        {
            currentPairValuesY += 30f * scaleFactor;
        }
        float alphabetKeywordYStart = currentPairValuesY;

        currentPairValuesY += 100 * scaleFactor;
        if (GetSaveElements().currentCipher == "Keyword" && GetSaveElements().currentKeyword != null)
        {
            currentPairValuesY += 30f * scaleFactor;
        }

        // Two rows of 13 columns: A–M on the first row and N–Z on the second. With a Keyword
        // cipher, mapChars is shown under each letter.
        for (int i = 0; i < 13; i++)
        {
            char c = (char)('A' + i);
            Rect characterRect = DisplayLabel(alphabetXStart, alphabetYStart, c + string.Empty, Color.black, 50f, TextAnchor.MiddleCenter,
                true, false);

            if(GetSaveElements().currentCipher == "Keyword" && GetSaveElements().currentKeyword != null)
            {
                DisplayLabel(alphabetXStart, characterRect.yMax, mapChars[i] + string.Empty, Color.black, 28f, TextAnchor.MiddleCenter,
                    true, false);
            }

            // A letter is only typed through AddLetter, which checks again whether input is
            // allowed.
            if (InterpretButton(characterRect))
            {
                AddLetter(c);
            }

            c = (char)('N' + i);

            Rect characterRectTop = DisplayLabel(alphabetXStart, alphabetKeywordYStart, c + string.Empty, Color.black, 50f, TextAnchor.MiddleCenter,
                true, false);


            if (GetSaveElements().currentCipher == "Keyword" && GetSaveElements().currentKeyword != null)
            {
                DisplayLabel(alphabetXStart, characterRectTop.yMax, mapChars[i + 13] + string.Empty, Color.black, 28f, TextAnchor.MiddleCenter,
                    true, false);
            }

            if (InterpretButton(characterRectTop))
            {
                AddLetter(c);
            }

            alphabetXStart += 60f * scaleFactor;
        }

        //the encryptedtext
        if (GetSaveElements().cryptoIsPhaseTwo)
        {
            // In phase two the solved phase one sentence is shown as the heading. In phase one the
            // prefix is shown instead.
            DisplayLabel(leftSideX, currentPairValuesY, phase1, Color.black, 30f, TextAnchor.MiddleLeft, false, false);
        }
        else
        {
            DisplayLabel(leftSideX, currentPairValuesY, prefix, Color.black, 30f, TextAnchor.MiddleLeft, false, false);
        }



        currentPairValuesY += 50f * scaleFactor;
        // Phase two input appears only once its story variable is true.
        if (!GetSaveElements().cryptoIsPhaseTwo || PosScript.GetGlobalBool(phase2Variable) || overrideBooleans)
        {
            float charInputXStart = leftSideX + buttonPadding;
            float charInputYStart = currentPairValuesY;

            float keywordYStart = currentPairValuesY + 60 * scaleFactor;
            float charAnswerYStart = currentPairValuesY + 60 * scaleFactor;
            // A Caesar cipher shows the keyword row between the text and the answer, so the answer
            // row moves down another 60.
            if (GetSaveElements().currentCipher == "Caesar" && GetSaveElements().currentKeyword != null)
            {
                charAnswerYStart = currentPairValuesY + 120 * scaleFactor;
            }

            string originalString = phase1Encrypted;
            if (GetSaveElements().cryptoIsPhaseTwo)
            {
                // In phase two the shown text is phase2, while the required answer is
                // phase2Encrypted. The index below assumes both are the same length.
                originalString = phase2;
            }
            int keywordIndex = 0;
            for (int i = 0; i < originalString.Length; i++)
            {
                char c = originalString[i];
                DisplayLabel(charInputXStart, charInputYStart, c + string.Empty, Color.black, 30f, TextAnchor.MiddleCenter, true, false);
                if(GetSaveElements().currentCipher != null && GetSaveElements().currentKeyword != null)
                {
                    char d = currentDecryption[i];
                    char answer = ' ';

                    if (i < GetSaveElements().currentCryptoAnswer.Length)
                    {
                        answer = GetSaveElements().currentCryptoAnswer[i];
                    }
                    else if (d < 'A' || d > 'Z')
                    {
                        answer = d;
                    }

                    bool encrypted = d >= 'A' && d <= 'Z';

                    if(encrypted && GetSaveElements().currentCipher == "Caesar" && GetSaveElements().currentKeyword != null)
                    {
                        // The keyword character is placed only over letters and advances like the
                        // cipher, so each letter sits under the shift that decodes it.
                        DisplayLabel(charInputXStart, keywordYStart, GetSaveElements().currentKeyword[keywordIndex] + string.Empty,
                            Color.black, 30f, TextAnchor.MiddleCenter, true, false);
                        keywordIndex = (keywordIndex + 1) % GetSaveElements().currentKeyword.Length;
                    }

                    if (encrypted)
                    {
                        // Draws a blank line under every position the player must fill.
                        Rect lineRect = new Rect(charInputXStart - 12 * scaleFactor, charAnswerYStart + 41 * scaleFactor, 24 * scaleFactor, 1);
                        GUI.DrawTexture(lineRect, lineTexture);
                    }
                    if (answer != ' ')
                    {
                        DisplayLabel(charInputXStart, charAnswerYStart, answer + string.Empty, Color.black, 30f, TextAnchor.MiddleCenter, true, false);
                    }
                }

                charInputXStart += 30 * scaleFactor;
            }
        }



        // Display and interpret the close button
        Rect closeButton = DisplayLabel(leftSideX + 920f * xRelativeScale, guiRect.yMax - buttonPadding, "_Exit", Color.black, 30f, TextAnchor.LowerRight,
            false, false);


        if (InterpretButton(closeButton))
        {
            Dismiss();
        }


        // Erasing is offered only while a keyword is chosen and the puzzle is unsolved.
        if (!GetSaveElements().cryptoIsSolved && GetSaveElements().currentCipher != null && GetSaveElements().currentKeyword != null)
        {
            if (!GetSaveElements().cryptoIsPhaseTwo || PosScript.GetGlobalBool(phase2Variable) || overrideBooleans)
            {
                Rect eraseLastButton = DisplayLabel(guiRect.center.x - 100f * scaleFactor, guiRect.yMax - buttonPadding, "_EraseLast", Color.black, 30f, TextAnchor.LowerRight,
            false, false);

                // After a failed answer the keyword is ruled out and its wrong answer stays on
                // screen. Erasing is blocked until another keyword is chosen.
                if (!GetSaveElements().eliminatedKeywords.Contains(GetSaveElements().currentKeyword) && InterpretButton(eraseLastButton))
                {
                    RemoveLetter();
                }

                Rect eraseAllButton = DisplayLabel(guiRect.center.x + 100f * scaleFactor, guiRect.yMax - buttonPadding, "_EraseAll", Color.black, 30f, TextAnchor.LowerLeft,
            false, false);


                if (!GetSaveElements().eliminatedKeywords.Contains(GetSaveElements().currentKeyword) && InterpretButton(eraseAllButton))
                {
                    GetSaveElements().currentCryptoAnswer = string.Empty;
                }
            }
        }

        

        // Use the event if we interacted with the interface at all
        if (isMouseDown || isMouseUp) currentEvent.Use();
    }

    //tries to input a letter into the answer, autmatically accepting "fake" spaces right after
    private void AddLetter(char letter)
    {
        // Rejects input until both a cipher and a keyword are chosen.
        if (GetSaveElements().currentCipher == null || GetSaveElements().currentKeyword == null)
        {
            return;
        }


        if (GetSaveElements().cryptoIsPhaseTwo && !PosScript.GetGlobalBool(phase2Variable) && !overrideBooleans)
        {
            return;
        }

        // Fills in the non-letters up to the next blank first, so the typed letter lands in a
        // letter position.
        if (GetSaveElements().currentCryptoAnswer.Length < currentDecryption.Length)
        {
            char nextLetter = currentDecryption[GetSaveElements().currentCryptoAnswer.Length];

            while (GetSaveElements().currentCryptoAnswer.Length < currentDecryption.Length
                && (nextLetter < 'A' || nextLetter > 'Z'))
            {
                GetSaveElements().currentCryptoAnswer += nextLetter;

                if (GetSaveElements().currentCryptoAnswer.Length == currentDecryption.Length)
                {
                    break;
                }

                nextLetter = currentDecryption[GetSaveElements().currentCryptoAnswer.Length];
            }
        }

        // The letter is added even when the answer is already full. It then can no longer equal
        // currentDecryption until erased.
        GetSaveElements().currentCryptoAnswer += letter;

        // Then fills in the non-letters after it. For "AB, CD", typing B also adds ", " in the
        // same step.
        if (GetSaveElements().currentCryptoAnswer.Length < currentDecryption.Length)
        {
            char nextLetter = currentDecryption[GetSaveElements().currentCryptoAnswer.Length];

            while (GetSaveElements().currentCryptoAnswer.Length < currentDecryption.Length
                && (nextLetter < 'A' || nextLetter > 'Z'))
            {
                GetSaveElements().currentCryptoAnswer += nextLetter;

                if (GetSaveElements().currentCryptoAnswer.Length == currentDecryption.Length)
                {
                    break;
                }

                nextLetter = currentDecryption[GetSaveElements().currentCryptoAnswer.Length];
            }
        }

        // The answer is checked only when complete. The full answer keeps the letters the player
        // typed.
        if (GetSaveElements().currentCryptoAnswer == currentDecryption)
        {
            if (GetSaveElements().cryptoIsPhaseTwo)
            {
                //phasetwo
                GetSaveElements().cryptoIsSolved = true;
                // Marked solved before the script runs, so the erase buttons disappear and the
                // puzzle is not solved again.
                CallSubroutine(phase2SubroutineName);
            }
            else if (GetSaveElements().currentCipher == correctCipher && GetSaveElements().currentKeyword == correctKeyword)
            {
                //phase one completed

                //phase two starts once the called subroutine returns
                triggerPhaseTwo = true;
                // Phase two cannot start until the script returns. ReturnAction then calls
                // TriggerPhaseTwo.
                CallSubroutine(phase1SubroutineName);
            }
            else
            {
                //reached with wrong encryption as non-phasetwo
                CallSubroutine(badSubroutineName);
                // The wrong answer stays, and the keyword is added to the ruled-out list in the
                // save.
                GetSaveElements().eliminatedKeywords.Add(GetSaveElements().currentKeyword);
            }
        }
        else if (GetSaveElements().cryptoIsPhaseTwo && GetSaveElements().currentCryptoAnswer == currentAlmost)
        {
            //reached the "almost" answer
            CallSubroutine(phase2AlmostSubroutineName);
        }


    }

    //removes the last letter of the answer, automatically removing "fake" spaces before that
    private void RemoveLetter()
    {
        if (GetSaveElements().currentCipher == null|| GetSaveElements().currentKeyword == null)
        {
            return;
        }

        // Removes trailing non-letters plus exactly one letter. Removing from "AB, " leaves "A".
        while (GetSaveElements().currentCryptoAnswer.Length > 0)
        {

            char c = GetSaveElements().currentCryptoAnswer[GetSaveElements().currentCryptoAnswer.Length - 1];
            GetSaveElements().currentCryptoAnswer = GetSaveElements().currentCryptoAnswer.Substring(0, GetSaveElements().currentCryptoAnswer.Length - 1);
            //spaces are deleted with no penalty
            if (c >= 'A' && c <= 'Z')
            {
                break;
            }
        }

    }

    /// <summary>
    /// Runs after every subroutine returns. The flag makes it act only after the phase one success
    /// script.
    /// </summary>
    private void TriggerPhaseTwo()
    {
        if(triggerPhaseTwo)
        {
            // Switches to the phase two answer right away, since the keyword loop in OnGUI does
            // the same only from the next frame on.
            currentDecryption = phase2Encrypted;
            GetSaveElements().currentCryptoAnswer = string.Empty;
            GetSaveElements().cryptoIsPhaseTwo = true;
            triggerPhaseTwo = false;
            CallSubroutine(phase2StartSubroutineName);
        }
    }

    /// <summary>
    /// Called to update the Cryptology puzzle
    /// </summary>
    public void Update()
    {
    }

    /// <summary>
    /// Displays a center aligned text at the specified position and size
    /// </summary>
    /// <param name="x">
    /// The x position at which to display the text
    /// </param>
    /// <param name="y">
    /// The y position at which to display the text
    /// </param>
    /// <param name="text">
    /// The text to display
    /// </param>
    /// <param name="fontSize">
    /// The size of the text
    /// </param>
    private Rect DisplayCenteredLabel(float x, float y, string text, Color color, float fontSize)
    {
        return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleCenter, true, true);
    }


    /// <summary>
    /// Displays a left aligned text at the specified position,
    /// vertically centered, with the specified size
    /// </summary>
    /// <param name="y">
    /// The y position at which to display the text
    /// </param>
    /// <param name="text">
    /// The text to display
    /// </param>
    /// <param name="fontSize">
    /// The size of the text
    /// </param>
    private Rect DisplayLeftAlignedLabel(float x, float y, string text, Color color, float fontSize)
    {
        return DisplayLabel(x, y, text, color, fontSize, TextAnchor.MiddleLeft, false, true);
    }


    /// <summary>
    /// Displays a text at the specified position and size
    /// </summary>
    /// <param name="x">
    /// The x position at which to display the text
    /// </param>
    /// <param name="y">
    /// The y position at which to display the text
    /// </param>
    /// <param name="text">
    /// The text to display
    /// </param>
    /// <param name="fontSize">
    /// The size of the text
    /// </param>
    /// <param name="textAnchor">
    /// Align the text in the container
    /// </param>
    private Rect DisplayLabel(float x, float y, string text, Color color, float fontSize, TextAnchor textAnchor, bool xCentered, bool yCentered,
    bool isBold = false, bool hasStrikethrough = false, bool isUnderlined = false, bool wordWrap = false, float wordWrapWidth = 0f)
    {
        // Translate the text
        string translatedText = PosTranslator.GetValue(translatorPrefix + text, text);

        // Create the content
        GUIContent content = new GUIContent(translatedText);

        // Create the GUI style
        GUIStyle style = new GUIStyle();
        style.alignment = textAnchor;
        style.normal.textColor = color;
        // The font size is scaled and rounded up. A size of 30 at scale 0.5 gives 15.
        interfaceFont.ForSize(style, Mathf.CeilToInt(fontSize * scaleFactor));
        style.wordWrap = wordWrap; //do not use wordwrap for main text on alphabet in grid. wordWrap is only used for text with variable length and no margins

        if (isBold)
        {
            style.fontStyle = FontStyle.Bold;
        }

        float minWidth;
        float maxWidth;

        // With word wrap on, the caller's width is used. Otherwise the widest single-line width is
        // measured.
        if (wordWrap)
        {
            maxWidth = wordWrapWidth;
        }
        else
        {
            // Find the minimum and maximum width the text will require at the current font size
            style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
        }

        // The height follows the width chosen above, so wrapped text grows downward.
        float textHeight = style.CalcHeight(content, maxWidth);

        if (xCentered)
        {
            // Centering uses the measured width, so centered letters line up on x in the alphabet
            // grid.
            x -= maxWidth / 2;
        }

        if (yCentered)
        {
            y -= textHeight / 2;
        }

        // For right and bottom anchors, x and y mark the far edge of the label, as with the Exit
        // button at the bottom right.
        if (textAnchor == TextAnchor.LowerRight || textAnchor == TextAnchor.MiddleRight || textAnchor == TextAnchor.UpperRight)
        {
            x -= maxWidth;
        }

        if (textAnchor == TextAnchor.LowerCenter || textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerRight)
        {
            y -= textHeight;
        }

        // The returned rect is both where the text is drawn and the click area callers check.
        Rect textHitbox = new Rect(x, y, maxWidth, textHeight);

        // Draw the text
        GUI.Label(textHitbox, content, style);

        if (hasStrikethrough)
        {
            Rect strikethroughRect = new Rect(textHitbox.x, textHitbox.center.y, textHitbox.width, 3);
            GUI.DrawTexture(strikethroughRect, lineTexture);
        }

        if (isUnderlined)
        {
            Rect strikethroughRect = new Rect(textHitbox.x, textHitbox.yMax, textHitbox.width, 1);
            GUI.DrawTexture(strikethroughRect, lineTexture);
        }

        return textHitbox;
    }


    /// <summary>
    /// Displays the specified button and handles interpreting its events
    /// </summary>
    /// <param name="buttonRect">
    /// The rectangle of the button
    /// </param>
    /// <param name="button">
    /// The texture of the button
    /// </param>
    /// <returns>
    /// Whether or not this button was clicked
    /// </returns>
    private bool DisplayButton(Rect buttonRect, Texture2D button)
    {
        // Draw the button
        GUI.DrawTexture(buttonRect, button);

        // Interpret the button
        return InterpretButton(buttonRect);
    }

    /// <summary>
    /// Displays the specified button and handles interpreting its events
    /// </summary>
    /// <param name="buttonRect">
    /// The rectangle of the button
    /// </param>
    /// <param name="button">
    /// The texture of the button
    /// </param>
    /// <param name="offset">
    /// A small offset to allow for interpreting inexact buttons
    /// </param>
    /// <returns>
    /// Whether or not this button was clicked
    /// </returns>
    private bool DisplayButton(Rect buttonRect, Texture2D button, Vector2 offset)
    {
        // Draw the button
        GUI.DrawTexture(buttonRect, button);

        // Interpret the button
        return InterpretButton(buttonRect, offset);
    }


    /// <summary>
    /// Interprets a button event based upon the mouse's current state
    /// </summary>
    /// <param name="buttonRect">
    /// The button rect to interpret events for
    /// </param>
    /// <returns>
    /// Whether or not the button was clicked
    /// </returns>
    private bool InterpretButton(Rect buttonRect)
    {
        return InterpretButton(buttonRect, false, new Vector2(0, 0));
    }


    /// <summary>
    /// Interprets a button event based upon the mouse's current state
    /// </summary>
    /// <param name="buttonRect">
    /// The button rect to interpret events for
    /// </param>
    /// <returns>
    /// Whether or not the button was clicked
    /// </returns>
    private bool InterpretButton(Rect buttonRect, bool isOverlay)
    {
        return InterpretButton(buttonRect, isOverlay, new Vector2(0, 0));
    }

    /// <summary>
    /// Interprets a button event based upon the mouse's current state
    /// with an offset
    /// </summary>
    /// <param name="buttonRect">
    /// The button rect to interpret events for
    /// </param>
    /// <param name="offset">
    /// A small offset to allow for interpreting inexact buttons
    /// </param>
    /// <returns>
    /// Whether or not the button was clicked
    /// </returns>
    private bool InterpretButton(Rect buttonRect, Vector2 offset)
    {
        return InterpretButton(buttonRect, false, offset);
    }


    /// <summary>
    /// Interprets a button event based upon the mouse's current state
    /// with an offset
    /// </summary>
    /// <param name="buttonRect">
    /// The button rect to interpret events for
    /// </param>
    /// <param name="offset">
    /// A small offset to allow for interpreting inexact buttons
    /// </param>
    /// <returns>
    /// Whether or not the button was clicked
    /// </returns>
    private bool InterpretButton(Rect buttonRect, bool isOverlay, Vector2 offset)
    {
        bool interpretResult = false;

        Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y,
                                            buttonRect.width, buttonRect.height);

        // Check if the mouse is over the button
        if (!waitingOnSubroutine && !usedEvent && offsetButtonRect.Contains(mousePos))
        {
            cursorManager.EnableHoverGUIFlag(this.gameObject);

            // Did we click it?
            if (isMouseUp)
            {
                interpretResult = true;
                // Marks the event used, so at most one button reacts per event.
                usedEvent = true;
            }
        }

        return interpretResult;
    }


    /// <summary>
    /// Interprets a button event based upon the mouse's current state
    /// with an offset
    /// </summary>
    /// <param name="buttonRect">
    /// The button rect to interpret events for
    /// </param>
    /// <param name="offset">
    /// A small offset to allow for interpreting inexact buttons
    /// </param>
    /// <returns>
    /// Whether or not the button was clicked
    /// </returns>
    private bool InterpretButtonDown(Rect buttonRect, Vector2 offset)
    {
        bool interpretResult = false;

        Rect offsetButtonRect = new Rect(buttonRect.x + offset.x, buttonRect.y + offset.y,
                                            buttonRect.width, buttonRect.height);

        // Check if the mouse is over the button
        if (!waitingOnSubroutine && !usedEvent && offsetButtonRect.Contains(mousePos))
        {
            cursorManager.EnableHoverGUIFlag(this.gameObject);

            // Did we click it?
            if (isMouseDown)
            {
                interpretResult = true;
                usedEvent = true;
            }
        }

        return interpretResult;
    }

    /// <summary>
    /// Displays a horizontally centered texture at the specified coordinates
    /// </summary>
    /// <param name="texture">
    /// The texture to display
    /// </param>
    /// <param name="x">
    /// The x position at which to display the center of the texture
    /// </param>
    /// <param name="y">
    /// The y position at which to display the top of the texture
    /// </param>
    /// <returns>
    /// The rectangle of the displayed texture
    /// </returns>
    private Rect DisplayHorizontallyCenteredTexture(Texture2D texture, float x, float y)
    {
        // Compute the size of the texture
        float textureWidth = texture.width * scaleFactor;
        float textureHeight = texture.height * scaleFactor;

        // Compute the position of the panel
        Rect textureRect = new Rect(x - (textureWidth / 2f), y, textureWidth, textureHeight);

        // Render the texture
        GUI.DrawTexture(textureRect, texture);

        return textureRect;
    }


    /// <summary>
    /// Displays a vertically centered texture at the specified coordinates
    /// </summary>
    /// <param name="texture">
    /// The texture to display
    /// </param>
    /// <param name="x">
    /// The x position at which to display the left / right side of the texture
    /// </param>
    /// <param name="y">
    /// The y position at which to display the center of the texture
    /// </param>
    /// <returns>
    /// The rectangle of the displayed texture
    /// </returns>
    private Rect DisplayVerticallyCenteredTexture(Texture2D texture, float x, float y)
    {
        // Compute the size of the texture
        float textureWidth = texture.width * scaleFactor;
        float textureHeight = texture.height * scaleFactor;

        // Compute the position of the panel
        Rect textureRect = new Rect(x, y - (textureHeight / 2f), textureWidth, textureHeight);

        // Render the texture
        GUI.DrawTexture(textureRect, texture);

        return textureRect;
    }

    /// <summary>
    /// Displays an offset texture at the specified coordinates
    /// </summary>
    /// <param name="texture">
    /// The texture to display
    /// </param>
    /// <param name="x">
    /// The x position at which to display the left side of the texture
    /// </param>
    /// <param name="y">
    /// The y position at which to display the top of the texture
    /// </param>
    /// <returns>
    /// The rectangle of the displayed texture
    /// </returns>
    private Rect DisplayOffsetTexture(Texture2D texture, float x, float y)
    {
        // Compute the size of the texture
        float textureWidth = texture.width * scaleFactor;
        float textureHeight = texture.height * scaleFactor;

        // Compute the position of the panel
        Rect textureRect = new Rect(x, y, textureWidth, textureHeight);

        // Render the texture
        GUI.DrawTexture(textureRect, texture);

        return textureRect;
    }


    /// <summary>
    /// Calls the specified script subroutine
    /// </summary>
    /// <param name="subroutineName">
    /// The name of the subroutine to call
    /// </param>
    private void CallSubroutine(string subroutineName)
    {
        IInterfaceManager manager = LogicManager.InterfaceManager;

        // Call the subroutine if one was specified
        if (manager != null && subroutineName != null
                    && subroutineName != string.Empty)
        {
            // The flag is set before the call, so clicks stay blocked even if the script returns
            // at once and clears it.
            waitingOnSubroutine = true;
            usedEvent = true;
            manager.CallSubroutine(subroutineName, new ReturnAction(this));
        }
    }

    /// <summary>
    /// Called back by the interface manager when the script ends. It unblocks input and may start
    /// phase two.
    /// </summary>
    private class ReturnAction : IAction
    {
        private PosMoeCryptology parent;
        public ReturnAction(PosMoeCryptology parent)
        {
            this.parent = parent;
        }

        public string Name { get; set; }
        public string ScriptName { get; set; }
        public void Trigger()
        {
            // The order matters. Input is unblocked first, because TriggerPhaseTwo may call a new
            // subroutine that blocks it again.
            parent.waitingOnSubroutine = false; parent.TriggerPhaseTwo();
        }
    }
}
