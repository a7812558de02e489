/*
 * Serialize writes every field straight onto the given element through PosXml, and Deserialize
 * reads each one back under the same name, so a name changed in one method must change in the
 * other. Numbers and flags become culture-invariant attributes. Strings also become attributes,
 * and a null string writes none. Each list or dictionary becomes a child element tagged with its
 * type, nested as deep as its declared generic type goes. Deserialize gives every collection a
 * fresh concrete instance before PosXml fills it, and the declared generic arguments of that
 * instance decide which types the nested values are built as.
 */
using System.Collections.Generic;
using System.Xml;

using Phoenix.Utilities;

/// <summary>
/// This game's own save data: chapter, score and play time, the phone's alerts and lists, the
/// analysis and cryptology progress, and which tutorials were shown. A new object is the state of a
/// new game. It is written straight into the save game's root element, next to SaveGame's own
/// values, so its names must not be any of those (version, currentScene, currentCamera, scriptData,
/// characterData, interactionData, volumeSetterData, lightData).
/// </summary>
public class PosMoeSaveElementsObject : IXmlSerializable
{
    public int chapter;
    public int score;
    /// <summary>
    /// Floats are written with the round-trip "R" format, so the play time reads back to the same
    /// value.
    /// </summary>
    public float totalTimePlayed;

    // Cellphone
    public bool cellphoneAlert;
    public bool contactAlert;
    public bool messageAlert;
    public bool hintAlert;
    public bool dossierAlert;
    public bool browserAlert;
    public bool hintsEnabled;
    public IList<string> allContacts = new List<string>();
    public IList<string> allBrowserTopics = new List<string>();
    /// <summary>
    /// Message threads, most recent first.
    /// </summary>
    public IList<string> contactList = new List<string>();
    /// <summary>
    /// Stored as nested elements, for example key "A" with list ["x"] becomes a messageMap element
    /// of type "dictionary" holding an "entry" with key="A" and type="list", which holds an "item"
    /// with type="string" and value="x".
    /// </summary>
    public IDictionary<string, IList<string>> messageMap = new Dictionary<string, IList<string>>();
    /// <summary>
    /// Each bool in a thread's list is stored as its own "item" element of type "bool", in list
    /// order.
    /// </summary>
    public IDictionary<string, IList<bool>> messageParityMap = new Dictionary<string, IList<bool>>();
    public IList<string> viewedHintCategories = new List<string>();
    public IList<string> viewedDossiers = new List<string>();
    public IList<string> viewedBrowserTopics = new List<string>();
    public IList<string> viewedTutorials = new List<string>();
    /// <summary>
    /// An empty string is still written as an empty attribute, so it reads back as empty rather
    /// than falling to the reader's default.
    /// </summary>
    public string currentHintCategoryName = string.Empty;

    // Analysis
    public IDictionary<string, IDictionary<string, int>> itemAnalysisMap = new Dictionary<string, IDictionary<string, int>>();
    public IDictionary<string, IDictionary<string, bool>> itemValidationMap = new Dictionary<string, IDictionary<string, bool>>();
    public IDictionary<string, IList<string>> insetAnalysisMap = new Dictionary<string, IList<string>>();
    public IDictionary<string, IDictionary<string, int>> insetChoiceMap = new Dictionary<string, IDictionary<string, int>>();
    public IDictionary<string, IList<string>> peopleAnalysisMap = new Dictionary<string, IList<string>>();
    public IDictionary<string, IList<string>> peopleAnalysisFinalMap = new Dictionary<string, IList<string>>();
    public IDictionary<string, IDictionary<string, int>> peopleAnalysisSpecialMap = new Dictionary<string, IDictionary<string, int>>();

    // Cryptology: null cipher or keyword means none is chosen yet.
    public string currentCipher;
    public string currentKeyword;
    public string currentCryptoAnswer = string.Empty;
    public bool cryptoIsPhaseTwo;
    public bool cryptoIsSolved;
    public IList<string> eliminatedKeywords = new List<string>();

    // Inventory tutorials
    public bool mainInventoryTutorialShown;
    public bool lookInventoryTutorialShown;
    public bool handInventoryTutorialShown;
    public bool combineInventoryTutorialShown;

    /// <summary>
    /// PosXml.ReadValue needs this parameterless constructor when it builds an IXmlSerializable
    /// from its stored type name with Activator.CreateInstance.
    /// </summary>
    public PosMoeSaveElementsObject()
    {
    }

    public void Serialize(XmlElement e)
    {
        PosXml.WriteInt(e, "chapter", chapter);
        PosXml.WriteInt(e, "score", score);
        PosXml.WriteFloat(e, "totalTimePlayed", totalTimePlayed);

        PosXml.WriteBool(e, "cellphoneAlert", cellphoneAlert);
        PosXml.WriteBool(e, "contactAlert", contactAlert);
        PosXml.WriteBool(e, "messageAlert", messageAlert);
        PosXml.WriteBool(e, "hintAlert", hintAlert);
        PosXml.WriteBool(e, "dossierAlert", dossierAlert);
        PosXml.WriteBool(e, "browserAlert", browserAlert);
        PosXml.WriteBool(e, "hintsEnabled", hintsEnabled);
        // A null collection writes nothing. An empty one still writes its element, with a type and
        // no children, and either way it reads back empty.
        PosXml.WriteObject(e, "allContacts", allContacts);
        PosXml.WriteObject(e, "allBrowserTopics", allBrowserTopics);
        PosXml.WriteObject(e, "contactList", contactList);
        PosXml.WriteObject(e, "messageMap", messageMap);
        PosXml.WriteObject(e, "messageParityMap", messageParityMap);
        PosXml.WriteObject(e, "viewedHintCategories", viewedHintCategories);
        PosXml.WriteObject(e, "viewedDossiers", viewedDossiers);
        PosXml.WriteObject(e, "viewedBrowserTopics", viewedBrowserTopics);
        PosXml.WriteObject(e, "viewedTutorials", viewedTutorials);
        PosXml.WriteParameter(e, "currentHintCategoryName", currentHintCategoryName);

        PosXml.WriteObject(e, "itemAnalysisMap", itemAnalysisMap);
        PosXml.WriteObject(e, "itemValidationMap", itemValidationMap);
        PosXml.WriteObject(e, "insetAnalysisMap", insetAnalysisMap);
        PosXml.WriteObject(e, "insetChoiceMap", insetChoiceMap);
        PosXml.WriteObject(e, "peopleAnalysisMap", peopleAnalysisMap);
        PosXml.WriteObject(e, "peopleAnalysisFinalMap", peopleAnalysisFinalMap);
        PosXml.WriteObject(e, "peopleAnalysisSpecialMap", peopleAnalysisSpecialMap);

        // A null cipher or keyword removes the attribute rather than writing an empty one.
        PosXml.WriteParameter(e, "currentCipher", currentCipher);
        PosXml.WriteParameter(e, "currentKeyword", currentKeyword);
        PosXml.WriteParameter(e, "currentCryptoAnswer", currentCryptoAnswer);
        PosXml.WriteBool(e, "cryptoIsPhaseTwo", cryptoIsPhaseTwo);
        PosXml.WriteBool(e, "cryptoIsSolved", cryptoIsSolved);
        PosXml.WriteObject(e, "eliminatedKeywords", eliminatedKeywords);

        PosXml.WriteBool(e, "mainInventoryTutorialShown", mainInventoryTutorialShown);
        PosXml.WriteBool(e, "lookInventoryTutorialShown", lookInventoryTutorialShown);
        PosXml.WriteBool(e, "handInventoryTutorialShown", handInventoryTutorialShown);
        PosXml.WriteBool(e, "combineInventoryTutorialShown", combineInventoryTutorialShown);
    }

    /// <summary>
    /// A value missing from the XML keeps its current value, but each collection is rebuilt from the
    /// XML alone. An absent cipher or keyword reads as null, which is how none is written.
    /// </summary>
    public void Deserialize(XmlElement e)
    {
        // Each read passes the field's current value as the default, so an attribute missing from
        // the element leaves the field unchanged.
        chapter = PosXml.ReadInt(e, "chapter", chapter);
        score = PosXml.ReadInt(e, "score", score);
        totalTimePlayed = PosXml.ReadFloat(e, "totalTimePlayed", totalTimePlayed);

        cellphoneAlert = PosXml.ReadBool(e, "cellphoneAlert", cellphoneAlert);
        contactAlert = PosXml.ReadBool(e, "contactAlert", contactAlert);
        messageAlert = PosXml.ReadBool(e, "messageAlert", messageAlert);
        hintAlert = PosXml.ReadBool(e, "hintAlert", hintAlert);
        dossierAlert = PosXml.ReadBool(e, "dossierAlert", dossierAlert);
        browserAlert = PosXml.ReadBool(e, "browserAlert", browserAlert);
        hintsEnabled = PosXml.ReadBool(e, "hintsEnabled", hintsEnabled);
        // The fresh list is assigned to the field before the call, and PosXml fills that same
        // instance in place. The return value can therefore be ignored, and entries from the state
        // before loading are never kept or duplicated.
        PosXml.ReadObject(e, "allContacts", allContacts = new List<string>());
        PosXml.ReadObject(e, "allBrowserTopics", allBrowserTopics = new List<string>());
        PosXml.ReadObject(e, "contactList", contactList = new List<string>());
        // Trace: the field's runtime type, Dictionary<string, IList<string>>, gives the key type
        // string and the value type IList<string>. Each entry's "list" value is then made as
        // List<string> and filled item by item.
        PosXml.ReadObject(e, "messageMap", messageMap = new Dictionary<string, IList<string>>());
        PosXml.ReadObject(e, "messageParityMap", messageParityMap = new Dictionary<string, IList<bool>>());
        PosXml.ReadObject(e, "viewedHintCategories", viewedHintCategories = new List<string>());
        PosXml.ReadObject(e, "viewedDossiers", viewedDossiers = new List<string>());
        PosXml.ReadObject(e, "viewedBrowserTopics", viewedBrowserTopics = new List<string>());
        PosXml.ReadObject(e, "viewedTutorials", viewedTutorials = new List<string>());
        currentHintCategoryName = PosXml.ReadParameter(e, "currentHintCategoryName", currentHintCategoryName);

        PosXml.ReadObject(e, "itemAnalysisMap", itemAnalysisMap = new Dictionary<string, IDictionary<string, int>>());
        PosXml.ReadObject(e, "itemValidationMap", itemValidationMap = new Dictionary<string, IDictionary<string, bool>>());
        PosXml.ReadObject(e, "insetAnalysisMap", insetAnalysisMap = new Dictionary<string, IList<string>>());
        PosXml.ReadObject(e, "insetChoiceMap", insetChoiceMap = new Dictionary<string, IDictionary<string, int>>());
        PosXml.ReadObject(e, "peopleAnalysisMap", peopleAnalysisMap = new Dictionary<string, IList<string>>());
        PosXml.ReadObject(e, "peopleAnalysisFinalMap", peopleAnalysisFinalMap = new Dictionary<string, IList<string>>());
        PosXml.ReadObject(e, "peopleAnalysisSpecialMap", peopleAnalysisSpecialMap = new Dictionary<string, IDictionary<string, int>>());

        // No default is passed here, so an absent attribute reads as null even when a cipher was
        // chosen before loading.
        currentCipher = PosXml.ReadParameter(e, "currentCipher");
        currentKeyword = PosXml.ReadParameter(e, "currentKeyword");
        // Unlike the cipher and keyword, a missing answer keeps its current value (empty on a new
        // object).
        currentCryptoAnswer = PosXml.ReadParameter(e, "currentCryptoAnswer", currentCryptoAnswer);
        cryptoIsPhaseTwo = PosXml.ReadBool(e, "cryptoIsPhaseTwo", cryptoIsPhaseTwo);
        cryptoIsSolved = PosXml.ReadBool(e, "cryptoIsSolved", cryptoIsSolved);
        PosXml.ReadObject(e, "eliminatedKeywords", eliminatedKeywords = new List<string>());

        // An attribute that is not "true" or "false" in any letter case makes bool.Parse throw,
        // which stops the rest of the load.
        mainInventoryTutorialShown = PosXml.ReadBool(e, "mainInventoryTutorialShown", mainInventoryTutorialShown);
        lookInventoryTutorialShown = PosXml.ReadBool(e, "lookInventoryTutorialShown", lookInventoryTutorialShown);
        handInventoryTutorialShown = PosXml.ReadBool(e, "handInventoryTutorialShown", handInventoryTutorialShown);
        combineInventoryTutorialShown = PosXml.ReadBool(e, "combineInventoryTutorialShown", combineInventoryTutorialShown);
    }
}
