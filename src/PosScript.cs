/*
 * Keeps the game's script state across scenes in static fields: a global variable context,
 * inventory bags, a hint book, character teleport slots and triggered node uuids. Each scene's
 * PosScript also builds its own global-diagram and local-diagram contexts from generated types,
 * chosen by name. Awake connects these contexts to the global one and refills them from
 * unloadedScriptValues, and OnDestroy stores their values back there. SaveScriptData and
 * LoadScriptData copy all of this state to and from a ScriptData, which writes itself to XML. Hint
 * book access is guarded by hintLock, and AddHintPage queues a single notice that Update shows
 * once the GUI is free.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Phoenix.Script;
using Phoenix.Gameplay;
using CharacterData = Phoenix.SaveGame.CharacterData;

/// <summary>
/// This class defines methods and variables avaliable to all diagrams in a scene
/// </summary>
[AddComponentMenu("Sample Studio/Logic Manager/PosScript")]
public class PosScript : MonoBehaviour
{
	/// <summary>
	/// Name of the global string variable that holds the selected item's name; CurrentItem reads
	/// and writes it.
	/// </summary>
	public const string CURRENT_ITEM_VARIABLE_NAME = "Current Inventory Item Name";

	/// <summary>
	/// Used only in the error message logged when the local diagram type cannot be resolved.
	/// </summary>
	[HideInInspector] public string VisualScriptName;
	/// <summary>
	/// Selects the generated type "Diagram_" plus this uuid, and keys this scene's stashed values
	/// in unloadedScriptValues.
	/// </summary>
	[HideInInspector] public string VisualScriptUuid;
	/// <summary>
	/// Set to true by LoadScriptData; nothing in this class sets it back to false.
	/// </summary>
	[HideInInspector] public static bool LoadedFromSave;
	/// <summary>
	/// Pending hint notice, set by AddHintPage and cleared by Update; a second page added before
	/// Update runs replaces the first.
	/// </summary>
	private static HintPage newHintPage;

	//------------------------------------------------------------------------------
	protected Phoenix.Script.Context localDiagramContext;
	/// <summary>
	/// An instance field, so each scene's PosScript creates its own global-diagram context; its
	/// values move between scenes only through unloadedScriptValues.
	/// </summary>
	protected Phoenix.Script.Context globalDiagramContext;
	/// <summary>
	/// Static, so it outlives scene changes; the GlobalContext getter creates it once.
	/// </summary>
	protected static Phoenix.Script.Context globalContext;
	//------------------------------------------------------------------------------
	
	protected static IDictionary<string, IDictionary<string, object>> unloadedScriptValues = new Dictionary<string, IDictionary<string, object>>();
	/// <summary>
	/// Maps a character name to a list of saved poses indexed by slot; SaveTeleportData pads the
	/// list so any slot up to the highest used one exists.
	/// </summary>
	private static IDictionary<string, IList<CharacterData>> teleportData = new Dictionary<string, IList<CharacterData>>();
	/// <summary>
	/// List of uuids; Trigger keeps each uuid at most once.
	/// </summary>
	private static IList<string> triggeredNodes = new List<string>();
	/// <summary>
	/// Bag index to item snapshots; the live state of the current bag is in the global context, and
	/// its entry here is rewritten only when SwitchInventoryBag(int) leaves it.
	/// </summary>
	private static IDictionary<int, IList<InventoryItem>> inventoryBags = new Dictionary<int, IList<InventoryItem>>();
	/// <summary>
	/// Bags count from 1; FullReset and ScriptData also use 1 as the default.
	/// </summary>
	private static int currentInventoryBag = 1;
	private static int currentHintBag = 1;
	/// <summary>
	/// uuid to HintPage for lookup; orderedHintBook keeps the same pages in insertion order, so
	/// every change must update both under hintLock.
	/// </summary>
	private static Hashtable hintBook = new Hashtable();
	private static List<HintPage> orderedHintBook = new List<HintPage>();
	private static object hintLock = new object();
	//------------------------------------------------------------------------------
	
	private static string GlobalDiagramContextUuid = "Global Diagrams";

	/// <summary>
	/// Returns true if the triggered node with the specified uuid has been triggered on map load
	/// </summary>
	public static bool IsTriggered(string uuid)
	{
		// Linear search through the list.
		return triggeredNodes.Contains(uuid);
	}
	
	/// <summary>
	/// Marks the triggered node with the specified uuid.
	/// </summary>
	public static void Trigger(string uuid)
	{
		if (!triggeredNodes.Contains(uuid))
		{
			triggeredNodes.Add(uuid);
		}
	}
	
	/// <summary>
	/// Clears the hint book.
	/// </summary>
	public static void ClearHintBook(int HintBagIndex = 0)
	{
		// Index 0 clears every bag; any other index removes only pages whose bagIndex matches.
		lock(hintLock)
		{
			if (HintBagIndex == 0)
			{
				hintBook.Clear();
				orderedHintBook.Clear();
			}
			else
			{
				// The nested lock on hintLock re-enters on the same thread, and the returned copy
				// lets pages be removed from orderedHintBook during the loop.
				List<HintPage> hintsToDelete = GetHintBook(HintBagIndex);

				foreach (HintPage hintEntry in hintsToDelete)
				{
					orderedHintBook.Remove(hintEntry);
					hintBook.Remove(hintEntry.uuid);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds a new hint page to the hint book
	/// </summary>
	public static void AddHintPage(string uuid, int totalAnswers, int totalRevealedAnswers, int bagIndex, bool triggeredByEvent)
	{
		lock(hintLock)
		{
			// A repeated uuid is ignored, even when the bag index differs, and the existing page
			// is kept.
			if(!hintBook.ContainsKey(uuid))
			{
				HintPage newHintPage = new HintPage(uuid, totalAnswers, totalRevealedAnswers, bagIndex);
				hintBook[uuid] = newHintPage;
				orderedHintBook.Add(newHintPage);
				
				// LoadScriptData passes false here, so pages restored from a save raise no notice.
				if (triggeredByEvent && Phoenix.LogicManager.LogicManager.InterfaceManager != null)
					PosScript.newHintPage = newHintPage;
			}
		}
	}

	/// <summary>
	/// Remove a hint from the hint book with the specified uuid
	/// </summary>
	public static void RemoveHintPage(string uuid)
	{
		lock(hintLock)
		{
			if(hintBook.ContainsKey(uuid))
			{
				HintPage hintPage = hintBook[uuid] as HintPage;
				hintBook.Remove(uuid);
				orderedHintBook.Remove(hintPage);
			}
		}
	}

	/// <summary>
	///  Reveal an answer on a page
	/// </summary>
	public static void RevealAnswer(string uuid)
	{
		lock (hintLock)
		{
			// An unknown uuid is ignored.
			if (hintBook.ContainsKey(uuid))
			{
				(hintBook[uuid] as HintPage).RevealAnswer();
			}
		}
	}

	/// <summary>
	/// Gets the current hint book.
	/// </summary>
	/// <returns>
	/// The hint book.
	/// </returns>
	public static List<HintPage> GetHintBook()
	{
		lock(hintLock)
			{
			// Filters by the current hint bag, read inside the lock.
			return GetHintBook(currentHintBag);
			}
		}

	/// <summary>
	/// Gets all hint books
	/// </summary>
	/// <returns>
	/// The hint book.
	/// </returns>
	public static List<HintPage> GetHintBooks()
	{
		lock(hintLock)
		{
			// Returns a new list so callers can iterate without the lock, but the HintPage objects
			// are shared with the book.
			List<HintPage> tempHintBook = new List<HintPage>();
			foreach (HintPage hintEntry in orderedHintBook)
			{
				tempHintBook.Add(hintEntry);
			}
			return tempHintBook;
		}
	}
	
	/// <summary>
	/// Gets the hint book for the selected bag.
	/// </summary>
	/// <returns>
	/// The hint book.
	/// </returns>
	public static List<HintPage> GetHintBook(int hintBagIndex)
	{
		lock(hintLock)
		{
			// Keeps insertion order and drops pages of other bags; an index with no pages gives an
			// empty list.
			List<HintPage> tempHintBook = new List<HintPage>();
			foreach (HintPage hintEntry in orderedHintBook)
				{
				if (hintEntry.bagIndex == hintBagIndex)
				{
					tempHintBook.Add(hintEntry);
				}
			}
			return tempHintBook;
		}
	}
	
	/// <summary>
	/// Saves clones of all live items into the outgoing bag, then restores each live item that has
	/// a stored copy in the target bag, and sets every other item to NotOwned with index -1.
	/// Example: owning only a Key in bag 1 and switching to a new bag 2 saves the Key as Own in bag
	/// 1, then sets every live item to NotOwned.
	/// </summary>
	public static void SwitchInventoryBag(int Index)
	{
		// Switching to the bag already in use does nothing, not even a UI refresh.
		if (currentInventoryBag != Index)
		{
			List<InventoryItem> oldBag = new List<InventoryItem>();
			// The outgoing bag's snapshot is replaced completely instead of merged.
			inventoryBags[currentInventoryBag] = new List<InventoryItem>();
			Context context = PosScript.GlobalContext;

			if (context != null)
			{
				foreach (ContextVariable variable in context.VariablesWithType(typeof(InventoryItem)))
				{
					string itemName = variable.Name;
					InventoryItem item = context.Get<InventoryItem>(itemName);
					// Clones keep the snapshot unchanged when the live item changes later.
					inventoryBags[currentInventoryBag].Add((InventoryItem)item.Clone());
					oldBag.Add(item);
				}
			}

			// A bag seen for the first time is empty, so every live item ends up NotOwned.
			if (!inventoryBags.ContainsKey(Index))
			{
				inventoryBags[Index] = new List<InventoryItem>();
			}

			if (context != null)
			{
				foreach( InventoryItem i in inventoryBags[Index])
				{
					try
					{
						// Any exception from the lookup or restore is swallowed and that stored
						// item is skipped.
						InventoryItem currItem = context.Get<InventoryItem>(i.Name);
						if(currItem != null)
						{
							InventoryItem.Restore(ref currItem, i);
							// Whatever remains in oldBag after this loop had no stored copy in the
							// target bag.
							oldBag.Remove(currItem);
						}
					}
					catch
					{
					}
				}

					// These items were live but absent from the target bag, so they are marked not
					// owned.
					foreach (InventoryItem leftover in oldBag)
					{
						InventoryItem temp = context.Get<InventoryItem>(leftover.Name);
						InventoryItem.Restore(ref temp, new InventoryItem(leftover.Name, InventoryItemStatus.NotOwned, -1));
					}
				}
			// Set only after the live items reflect the new bag.
			currentInventoryBag = Index;
			Phoenix.Ui.IInterfaceManager im = Phoenix.LogicManager.LogicManager.InterfaceManager;
				if (im != null)
				{
				im.InventoryWindow.Refresh();
				}
			}
		}
		
	/// <summary>
	/// Moves one item into bag Index without swapping the other items. Every bag's first Own copy
	/// of the item becomes EverOwned, the target bag's copy becomes Own, and the live item follows
	/// the target bag. Example: moving a Lamp from current bag 1 to bag 2 leaves bag 2's Lamp Own
	/// and the live Lamp EverOwned.
	/// </summary>
	public static void SwitchInventoryBag(int Index, InventoryItem movingItem)
	{
		Context context = PosScript.GlobalContext;

		// A target bag that does not exist yet is seeded from clones of every live item, with owned
		// clones set to EverOwned, so the moving item is found in it below.
		if (!inventoryBags.ContainsKey(Index))
		{
			inventoryBags[Index] = new List<InventoryItem>();
			foreach (ContextVariable variable in context.VariablesWithType(typeof(InventoryItem)))
			{
				string itemName = variable.Name;
				InventoryItem item = context.Get<InventoryItem>(itemName);
				InventoryItem clone = (InventoryItem)item.Clone();
				if (clone.Status == InventoryItemStatus.Own)
				{
					clone.SetStatus(InventoryItemStatus.EverOwned);
				}
				inventoryBags[Index].Add(clone);
			}
		}

		// The break leaves only the inner loop, so each bag gives up at most one Own copy.
		foreach (IList<InventoryItem> bag in inventoryBags.Values)
		{
			foreach (InventoryItem item in bag)
			{
				if (item.Name.Equals(movingItem.Name) && item.Status == InventoryItemStatus.Own)
				{
					item.SetStatus(InventoryItemStatus.EverOwned);
					break;
				}
			}
		}

		// If the target bag has no item with this name, no copy there becomes Own.
		foreach (InventoryItem item in inventoryBags[Index])
		{
			if (item.Name.Equals(movingItem.Name))
			{
				item.SetStatus(InventoryItemStatus.Own);
				break;
			}
		}

		InventoryItem currItem = context.Get<InventoryItem>(movingItem.Name);

		// Only an owned live item is downgraded; moving into the current bag makes it Own whatever
		// its earlier status.
		if (currentInventoryBag != Index && currItem.Status == InventoryItemStatus.Own)
		{
			currItem.SetStatus(InventoryItemStatus.EverOwned);
		}
		else if (currentInventoryBag == Index)
		{
			currItem.SetStatus(InventoryItemStatus.Own);
		}

		Phoenix.Ui.IInterfaceManager im = Phoenix.LogicManager.LogicManager.InterfaceManager;
		if (im != null)
	{
			im.InventoryWindow.Refresh();
	}
	}

	public static int GetCurrentInventoryBag()
	{
		return currentInventoryBag;
	}
	
	public static void SwitchHintBag(int Index)
	{
		// No check is made; the index only changes which pages GetHintBook() returns.
		currentHintBag = Index;
	}
	
	public static int GetCurrentHintBag()
	{
		return currentHintBag;
	}

	/// <summary>
	/// Saves a characters current position and rotation in a numbered slot
	/// </summary>
	/// <params>
	/// characterName: the name of the character to save
	/// slot: the index of the save slot
	/// </params>
	public static void SaveTeleportData(string characterName, int slot)
	{
		// The character is found by object name, and a missing object means nothing is saved.
		GameObject character = GameObject.Find(characterName);
		if (character != null)
		{
			CharacterData characterData = new CharacterData(character.transform.position, character.transform.rotation);
			if (!teleportData.ContainsKey(characterName))
			{
				teleportData[characterName] = new List<CharacterData>();
			}

			IList<CharacterData> dataList = teleportData[characterName];

			// Pads with default entries so the slot index exists; saving slot 3 into an empty list
			// adds four entries and overwrites index 3.
			while (dataList.Count <= slot)
			{
				dataList.Add(new CharacterData());
			}
			dataList[slot] = characterData;
		}
	}

	/// <summary>
	/// Loads a character from a numbered save slot
	/// </summary>
	/// <params>
	/// characterName: the name of the character to load
	/// slot: the index of the save slot
	/// </params>
	public static void LoadTeleportData(string characterName, int slot)
	{
		GameObject character = GameObject.Find(characterName);

		// Does nothing when the character or the slot is missing; a padded slot that was never
		// saved applies whatever new CharacterData() holds.
		if (character != null && teleportData.ContainsKey(characterName) && teleportData[characterName].Count > slot)
		{
			CharacterData characterData = teleportData[characterName][slot];
			character.transform.position = characterData.Position;
			character.transform.rotation = characterData.Rotation;
		}
	}

	//------ Used by the global diagrams
	
	public static Context GlobalContext
	{
		get
		{
			// Created on first use only; later calls return the cached instance until a new one is
			// assigned.
			if (globalContext == null)
			{
				// Resolves the generated type by name; Awake loads the script assembly first.
				System.Type type = Phoenix.Utilities.PosTypes.Resolve("Phoenix.Script.Generated.GlobalVariableContext");
				
				if (type == null)
				{
					UnityEngine.Debug.LogError("Failed to load global variables");
				}

				globalContext = (Context)System.Activator.CreateInstance(type);
				
				if (globalContext == null)
				{
					UnityEngine.Debug.LogError("Failed to instantiate global variables");
				}
			}
			return globalContext;
		}
	}
	
	public static List<string> OwnedInventoryItems
	{
		get
		{
			// Collects items with Own status, sorts them by Index and returns their names.
			List<InventoryItem> ownedItems = new List<InventoryItem>();
			Context context = PosScript.GlobalContext;

			if (context != null)
			{
				foreach (ContextVariable variable in context.VariablesWithType(typeof(InventoryItem)))
				{
					string itemName = variable.Name;
					InventoryItem item = context.Get<InventoryItem>(itemName);
					if (item.Status == InventoryItemStatus.Own)
					{
						ownedItems.Add(item);
					}
				}
			}

			ownedItems.Sort(delegate(InventoryItem a, InventoryItem b) { return CompareItems(a, b); } );
			List<string> names = new List<string>();
			foreach (InventoryItem item in ownedItems)
			{
				names.Add(item.Name);
			}
			return names;
		}
	}

	public static List<string> GlobalStrings
	{
		get
		{
			List<string> names = new List<string>();
			Context context = PosScript.GlobalContext;

			if (context != null)
			{
				// The list holds the values of all string-typed global variables, not their names.
				foreach (ContextVariable variable in context.VariablesWithType(typeof(string)))
				{
					string itemName = variable.Name;
					names.Add(context.Get<string>(itemName));
				}
			}
			return names;
		}
	}
	private static int CompareItems(InventoryItem a, InventoryItem b)
	{
		// Ascending Index order; List.Sort is unstable, so items with equal Index can appear in
		// any order.
		return a.Index.CompareTo(b.Index);
	}


	/// <value>
	/// Get and set the value of the inventory item to be used/combined with
	/// </value>
	public static string CurrentItem
	{
		// Returns the stored name only while that item is still owned; otherwise it clears the
		// variable, so the selection ends once the item is lost. Example: "Rope" selected but
		// EverOwned gives null and clears the variable.
		get
		{
			Context context = PosScript.GlobalContext;
			if(context == null)
				return null;

			string itemName = context.Get<string>(CURRENT_ITEM_VARIABLE_NAME);
			if (itemName != null)
			{
				InventoryItem item = PosScript.GlobalContext.Get<InventoryItem>(itemName);

				if (item.Status == InventoryItemStatus.Own)
					return itemName;

				context.Set<string>(CURRENT_ITEM_VARIABLE_NAME, null);
			}
			return null;
		}
		// Stores any value as given, including null or an item that is not owned; the getter
		// filters it later.
		set
		{
			Context context = PosScript.GlobalContext;
			if (context == null)
				return;

			context.Set<string>(CURRENT_ITEM_VARIABLE_NAME, value);
		}
	}

	/// <summary>
	/// Changes only the live item in the global context; bag snapshots are left alone.
	/// </summary>
	public static void AddItem(string itemName)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			Debug.LogWarning("Can't add item: Missing global context.");
			return;
		}

		InventoryItem item = PosScript.GlobalContext.Get<InventoryItem>(itemName);
		if (item == null)
		{
			Debug.LogWarning("Can't add item: " + itemName + " does not exist.");
			return;
		}
		item.SetStatus(InventoryItemStatus.Own);
	}
	
	//wrappers to do context.Get
	public static bool GetGlobalBool(string name)
	{
		// Uses false when the variable is missing or cannot be read as a bool.
		return GetGlobalBool(name, false);
	}
	public static bool GetGlobalBool(string name, bool defaultValue)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return false;
		}
		// Any exception from Get, such as a wrong type or a missing name, returns the default.
		try
		{
			return context.Get<bool>(name);
		}
		catch
		{
			return defaultValue;
		}
	}

	public static void SetGlobalBool(string name, bool val)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return;
		}
		// A failed Set is logged and the variable keeps its previous value.
		try
		{
			context.Set<bool>(name, val);
		}
		catch
		{
			Debug.LogError(name + " cannot be set to " + val);
		}
	}
	
	//wrappers to do context.Get
	public static int GetGlobalInt(string name, int defaultValue)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return defaultValue;
		}
		try
		{
			return context.Get<int>(name);
		}
		catch
		{
			return defaultValue;
		}
	}

	//wrappers to do context.Set
	public static void SetGlobalInt(string name, int val)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return;
		}
		try
		{
			context.Set<int>(name, val);
		}
		catch
		{
			Debug.LogError(name + " cannot be set to " + val);
		}
	}

	//wrappers to do context.Get
	public static string GetGlobalString(string name, string defaultValue)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return defaultValue;
		}
		try
		{
			string val = context.Get<string>(name);
			// A stored null is treated the same as a missing variable.
			if (val == null)
			{
				return defaultValue;
			}
			return val;
		}
		catch
		{
			return defaultValue;
		}
	}

	//wrappers to do context.Set
	public static void SetGlobalString(string name, string val)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return;
		}
		try
		{
			context.Set<string>(name, val);
		}
		catch
		{
			Debug.LogError(name + " cannot be set to " + val);
		}
	}
	
	//wrappers to do context.Get
	public static float GetGlobalFloat(string name, float defaultValue)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return defaultValue;
		}
		try
		{
			return context.Get<float>(name);
		}
		catch
		{
			return defaultValue;
		}
	}

	//wrappers to do context.Set
	public static void SetGlobalFloat(string name, float val)
	{
		Context context = PosScript.GlobalContext;
		if (context == null)
		{
			return;
		}
		try
		{
			context.Set<float>(name, val);
		}
		catch
		{
			Debug.LogError(name + " cannot be set to " + val);
		}
	}
	
	/// <summary>
	/// Reads the integer "&lt;key&gt;_Index" (default 0) and tries the translation
	/// "&lt;key&gt;_&lt;index&gt;", then falls back to "&lt;key&gt;". Example: key "Door" with
	/// Door_Index 2 tries "Door_2", then "Door". A null or empty key gives null.
	/// </summary>
	public static string GetHoverText(string hotspotKey)
	{
		if (hotspotKey != null && hotspotKey.Length > 0)
		{
			int index = PosScript.GetGlobalInt(hotspotKey + "_Index", 0);
			string hoverText = PosTranslator.GetValue(hotspotKey + "_" + index, null);
			if (hoverText == null)
			{
				hoverText = PosTranslator.GetValue(hotspotKey, null);
			}
			return hoverText;
		}
		return null;
	}

	/// <summary>
	/// Mutes all ambience in the scene
	/// </summary>
	/// <param name="mute">if ture, all ambience in the scene will be muted</param>
	public static void MuteAmbience(bool mute)
	{
		GameObject ambience = GameObject.Find("Ambience");
		// Objects are searched as "Ambience", "Ambience 2", "Ambience 3" and so on, and the scan
		// stops at the first name not found.
		int i = 2;
		while (ambience != null)
		{
			AudioSource ambienceSource = ambience.GetComponent<AudioSource>();
			if (ambienceSource != null)
			{
				// Objects without an AudioSource are skipped but do not end the scan.
				ambienceSource.GetComponent<VolumeSetter>().Mute = mute;
			}
			ambience = GameObject.Find("Ambience " + i++);
		}
	}

	private static void ClearSubroutines()
	{
		// Both helpers below pass the call to the interface manager, and log a warning and return
		// when it is missing.
		Phoenix.Ui.IInterfaceManager im = Phoenix.LogicManager.LogicManager.InterfaceManager;
		if (im == null)
		{
			Debug.LogWarning("Failed to clear subroutines. Can't obtain the interface manager.");
			return;
		}
		im.ClearSubroutines();
	}

	private static void Reset()
	{
		Phoenix.Ui.IInterfaceManager im = Phoenix.LogicManager.LogicManager.InterfaceManager;
		if (im == null)
		{
			Debug.LogWarning("Failed to clear subroutines. Can't obtain the interface manager.");
			return;
		}
		im.Reset();
	}

	/// <summary>
	/// Global and global-diagram values are saved only if persistent, while the current scene also
	/// saves non-persistent values; LoadScriptData loads each with the same flag.
	/// </summary>
	public ScriptData SaveScriptData()
	{
		ScriptData scriptData = new ScriptData();

		DictionarySaver globalDictionarySaver = new DictionarySaver(false);
		GlobalContext.Save(globalDictionarySaver);
		scriptData.globalScriptValues = globalDictionarySaver.dict;

		DictionarySaver globalDiagramDictionarySaver = new DictionarySaver(false);
		GlobalDiagramContext.Save(globalDiagramDictionarySaver);
		scriptData.globalDiagramScriptValues = globalDiagramDictionarySaver.dict;

		DictionarySaver currentSceneDictionarySaver = new DictionarySaver(true);
		LocalDiagramContext.Save(currentSceneDictionarySaver);
		scriptData.currentSceneScriptValues = currentSceneDictionarySaver.dict;

		// These collections are stored by reference, so the ScriptData shares them with the live
		// state, while the hint book is a copy.
		scriptData.unloadedScriptValues = unloadedScriptValues;
		scriptData.teleportData = teleportData;
		scriptData.triggeredNodes = triggeredNodes;
		scriptData.hintBook = GetHintBooks();
		scriptData.inventoryBags = inventoryBags;
		scriptData.currentInventoryBag = currentInventoryBag;
		scriptData.currentHintBag = currentHintBag;
		scriptData.inventoryItemIndex = InventoryItem.GlobalIndex;
		return scriptData;
	}

	/// <summary>
	/// Replaces all static state, rebuilds the hint book, then resets and loads the contexts. The
	/// global context comes first because the diagram contexts are connected to it through
	/// SetGlobalVariables.
	/// </summary>
	public void LoadScriptData(ScriptData scriptData)
	{
		LoadedFromSave = true;

		ClearSubroutines();
		Reset();

		teleportData = scriptData.teleportData;
		// The live collections become the instances loaded from the save.
		triggeredNodes = scriptData.triggeredNodes;

		ClearHintBook(0);
		foreach (HintPage hintEntry in scriptData.hintBook)
		{
			// Rebuilding through AddHintPage keeps both hint structures in step and adds pages
			// without notices.
			AddHintPage(hintEntry.uuid, hintEntry.totalAnswers, hintEntry.GetTotalRevealedAnswers(), hintEntry.bagIndex, false);
		}

		inventoryBags = scriptData.inventoryBags;
		currentInventoryBag = scriptData.currentInventoryBag;
		currentHintBag = scriptData.currentHintBag;

		InventoryItem.GlobalIndex = scriptData.inventoryItemIndex;

		// Stash unloaded scriptValues for non-local diagram contexts
		unloadedScriptValues = scriptData.unloadedScriptValues;

		// Reset comes before Load, so variables missing from the save get their defaults instead
		// of keeping old values.
		GlobalContext.Reset();
		GlobalContext.Load(new DictionaryLoader(GlobalContext, scriptData.globalScriptValues, false));

		GlobalDiagramContext.Reset();
		GlobalDiagramContext.SetGlobalVariables(GlobalContext);
		GlobalDiagramContext.Load(new DictionaryLoader(GlobalDiagramContext, scriptData.globalDiagramScriptValues, false));
		InitGlobalDiagramContext();

		LocalDiagramContext.Reset();
		LocalDiagramContext.SetGlobalVariables(GlobalContext);
		// true matches the current-scene saver, so non-persistent scene variables are restored
		// too.
		LocalDiagramContext.Load(new DictionaryLoader(LocalDiagramContext, scriptData.currentSceneScriptValues, true));
		InitLocalDiagramContext();

		SetupMusic();
	}
	
	
	/// <summary>
	/// New-game reset of all shared state; GlobalIndex -1 matches the ScriptData default.
	/// </summary>
	private void FullReset()
	{
		ClearSubroutines();
		Reset();
		teleportData.Clear();
		triggeredNodes.Clear();
		ClearHintBook();
		inventoryBags.Clear();
		currentInventoryBag = 1;
		currentHintBag = 1;
		InventoryItem.GlobalIndex = -1;

		Phoenix.Ui.IInterfaceManager im = Phoenix.LogicManager.LogicManager.InterfaceManager;
		if (im != null)
		{
				// Custom save elements go back to their defaults.
				im.CustomSaveElements.SetSaveElements(im.CustomSaveElements.GetDefaultSaveElements());
		}

		unloadedScriptValues.Clear();
		GlobalContext.Reset();
		GlobalDiagramContext.Reset();
		LocalDiagramContext.Reset();
	}
	public static PosScript CurrentSceneScript
	{
		get
		{
			// If several PosScript objects exist, the first in the returned array is used.
			UnityEngine.Object[] objs = UnityEngine.Object.FindSceneObjectsOfType(typeof(PosScript));
			if (objs == null)
			{
				return null;
			}
			if (objs.Length == 0)
			{
				return null;
			}
			return (objs[0] as PosScript);
		}
	}

	public void Awake()
	{		
		// Must run before any generated type is resolved through PosTypes.
		Phoenix.Utilities.PosTypes.EnsurePosScriptAssemblyLoaded();

		ClearSubroutines();
		// While a save is loading, context setup is left to LoadScriptData.
		if (!Phoenix.SaveGame.IsLoading)
		{
			if (Phoenix.SaveGame.IsNewGame)
			{
				FullReset();
				// The flag is cleared so FullReset runs for only one scene.
				Phoenix.SaveGame.IsNewGame = false;
			}

			GlobalContext.Set<string>("CurrentScene", Application.loadedLevelName);

			GlobalDiagramContext.SetGlobalVariables(GlobalContext);
			if (unloadedScriptValues.ContainsKey(GlobalDiagramContextUuid))
			{
				// Stashed values are loaded without non-persistent ones, matching how OnDestroy
				// saved them.
				GlobalDiagramContext.Load(new DictionaryLoader(GlobalDiagramContext, unloadedScriptValues[GlobalDiagramContextUuid], false));
			}
			InitGlobalDiagramContext();

			LocalDiagramContext.SetGlobalVariables(GlobalContext);
			if (unloadedScriptValues.ContainsKey(VisualScriptUuid))
			{
				LocalDiagramContext.Load(new DictionaryLoader(LocalDiagramContext, unloadedScriptValues[VisualScriptUuid], false));
			}
			// Runs after the LocalDiagramContext getter above has created localDiagramContext,
			// which the Init call needs.
			InitLocalDiagramContext();

			SetupMusic();
		}		
	}
	
	public void Update()
	{
		// The notice waits while the GUI is busy, and at most one is sent per frame.
		if (!PosGuiLayers.IsBusy && PosScript.newHintPage != null)
		{
			Phoenix.LogicManager.LogicManager.InterfaceManager.NotifyOnNewHint(PosScript.newHintPage);
			PosScript.newHintPage = null;
		}
	}

	/// <summary>
	/// Stores persistent values so a later Awake with the same uuid, or any scene for the global
	/// diagrams, can load them again.
	/// </summary>
	public void OnDestroy()
	{
		DictionarySaver globalDiagramSaver = new DictionarySaver(false);
		GlobalDiagramContext.Save(globalDiagramSaver);
		unloadedScriptValues[GlobalDiagramContextUuid] = globalDiagramSaver.dict;

		DictionarySaver localDiagramSaver = new DictionarySaver(false);
		LocalDiagramContext.Save(localDiagramSaver);
		unloadedScriptValues[VisualScriptUuid] = localDiagramSaver.dict;
	}
	
	private Phoenix.Script.Context GlobalDiagramContext
	{
		get
		{
			if (globalDiagramContext == null)
			{
				// Resolved again for each PosScript instance, since this cache is an instance
				// field.
				System.Type type = Phoenix.Utilities.PosTypes.Resolve("Phoenix.Script.Generated.GlobalDiagrams");

				if (type == null)
				{
					UnityEngine.Debug.LogError("Failed to load global diagrams");
				}

				globalDiagramContext = (Phoenix.Script.Context)System.Activator.CreateInstance(type);
				
				if (globalDiagramContext == null)
				{
					UnityEngine.Debug.LogError("Failed to instantiate global diagrams");
				}
			}
			return globalDiagramContext;
		}
	}

	//----
	private void InitGlobalDiagramContext()
	{
		// Reuses the object named "Global Diagrams" if the scene has one, otherwise creates it.
		GameObject gameObject = GameObject.Find(GlobalDiagramContextUuid);
		if (gameObject == null)
		{
			gameObject = new GameObject(GlobalDiagramContextUuid);
		}
		GlobalDiagramContext.Init(gameObject);
	}
	
	private Phoenix.Script.Context LocalDiagramContext
	{
		get
		{
			if (localDiagramContext == null)
			{
				System.Type type = Phoenix.Utilities.PosTypes.Resolve("Phoenix.Script.Generated.Diagram_" + VisualScriptUuid);

				if (type == null)
				{
					UnityEngine.Debug.LogError(String.Format("Failed to load pscript {0} ({1})", VisualScriptName, VisualScriptUuid));
				}

				localDiagramContext = (Phoenix.Script.Context)System.Activator.CreateInstance(type);
				if (localDiagramContext == null)
				{
					UnityEngine.Debug.LogError("Failed to instantiate local diagram");
				}
			}
			return localDiagramContext;
		}
	}
	
	private void InitLocalDiagramContext()
	{
		// Reads the field directly, so the LocalDiagramContext getter must have run first, as it
		// does in Awake and LoadScriptData.
		localDiagramContext.Init(gameObject);
	}
	
	private void SetupMusic()
	{
		// Does nothing if the scene has no SceneMusicManager.
		SceneMusicManager musicManager = FindObjectOfType(typeof(SceneMusicManager)) as SceneMusicManager;

		if (musicManager != null)
		{
			musicManager.StartTheMusic();
		}
	}
	
	/// <summary>
	/// Feeds stored values into a context by variable name; variables that are missing, or
	/// non-persistent while doNonPersistent is false, get their defaults.
	/// </summary>
	protected class DictionaryLoader : IContextLoader
	{
		protected Phoenix.Script.Context context;
		protected IDictionary<string, object> dict;
		protected bool doNonPersistent;
		
		public DictionaryLoader(Phoenix.Script.Context context, IDictionary<string, object> dict, bool doNonPersistent)
		{
			this.context = context;
			this.dict = dict;
			this.doNonPersistent = doNonPersistent;
		}
		
		public object Load(Type type, string name, bool persistent, object defaultVal)
		{
			if (!persistent && !doNonPersistent)
			{
				return defaultVal;
			}
			
			if (!dict.ContainsKey(name))
			{
				return defaultVal;
			}
			
			return dict[name];
		}
	}
	
	/// <summary>
	/// Collects variable values by name; a name already saved logs an error and keeps the first
	/// value.
	/// </summary>
	protected class DictionarySaver : IContextSaver
	{
		public IDictionary<string, object> dict;
		protected bool doNonPersistent;
		
		public DictionarySaver(bool doNonPersistent)
		{
			this.dict = new Dictionary<string, object>();
			this.doNonPersistent = doNonPersistent;
		}
		
		public void Save(Type type, string name, bool persistent, object value)
		{
			if (!persistent && !doNonPersistent)
			{
				return;
			}
			if (!dict.ContainsKey(name))
			{
				dict.Add(name, value);
			}
			else
			{
				UnityEngine.Debug.LogError("Can't save dictionary key: " + name + " as it already exists.");
			}
		}
	}

	/// <summary>
	/// Holds a full snapshot for the save file; Deserialize fills fresh collections and falls back
	/// to 1, 1 and -1 for missing integers.
	/// </summary>
	public class ScriptData : Phoenix.Utilities.IXmlSerializable
	{
		public IDictionary<string, object> globalScriptValues;
		public IDictionary<string, object> globalDiagramScriptValues;
		public IDictionary<string, object> currentSceneScriptValues;
		public IDictionary<string, IDictionary<string, object>> unloadedScriptValues;
		public IDictionary<string, IList<CharacterData>> teleportData;
		public IList<string> triggeredNodes;
		public IList<HintPage> hintBook;
		public IDictionary<int, IList<InventoryItem>> inventoryBags;
		public int currentInventoryBag;
		public int currentHintBag = 1;
		public int inventoryItemIndex;

		public void Serialize(System.Xml.XmlElement e)
		{
			Phoenix.Utilities.PosXml.WriteObject(e, "globalScriptValues", globalScriptValues);
			Phoenix.Utilities.PosXml.WriteObject(e, "globalDiagramScriptValues", globalDiagramScriptValues);
			Phoenix.Utilities.PosXml.WriteObject(e, "currentSceneScriptValues", currentSceneScriptValues);
			Phoenix.Utilities.PosXml.WriteObject(e, "unloadedScriptValues", unloadedScriptValues);
			Phoenix.Utilities.PosXml.WriteObject(e, "teleportData", teleportData);
			Phoenix.Utilities.PosXml.WriteObject(e, "triggeredNodes", triggeredNodes);
			Phoenix.Utilities.PosXml.WriteObject(e, "hintBook", hintBook);
			Phoenix.Utilities.PosXml.WriteObject(e, "inventoryBags", inventoryBags);
			Phoenix.Utilities.PosXml.WriteObject(e, "currentInventoryBag", currentInventoryBag);
			Phoenix.Utilities.PosXml.WriteObject(e, "currentHintBag", currentHintBag);
			Phoenix.Utilities.PosXml.WriteObject(e, "inventoryItemIndex", inventoryItemIndex);
		}

		public void Deserialize(System.Xml.XmlElement e)
		{
			// Each field is assigned a new collection, which ReadObject then fills in place.
			Phoenix.Utilities.PosXml.ReadObject(e, "globalScriptValues", globalScriptValues = new Dictionary<string, object>());
			Phoenix.Utilities.PosXml.ReadObject(e, "globalDiagramScriptValues", globalDiagramScriptValues = new Dictionary<string, object>());
			Phoenix.Utilities.PosXml.ReadObject(e, "currentSceneScriptValues", currentSceneScriptValues = new Dictionary<string, object>());
			Phoenix.Utilities.PosXml.ReadObject(e, "unloadedScriptValues", unloadedScriptValues = new Dictionary<string,  IDictionary<string, object>>());
			Phoenix.Utilities.PosXml.ReadObject(e, "teleportData", teleportData = new Dictionary<string,  IList<CharacterData>>());
			Phoenix.Utilities.PosXml.ReadObject(e, "triggeredNodes", triggeredNodes = new List<string>());
			Phoenix.Utilities.PosXml.ReadObject(e, "hintBook", hintBook = new List<HintPage>());
			Phoenix.Utilities.PosXml.ReadObject(e, "inventoryBags", inventoryBags = new Dictionary<int, IList<InventoryItem>>());

			currentInventoryBag = Phoenix.Utilities.PosXml.ReadInt(e, "currentInventoryBag", 1);
			currentHintBag = Phoenix.Utilities.PosXml.ReadInt(e, "currentHintBag", 1);
			inventoryItemIndex = Phoenix.Utilities.PosXml.ReadInt(e, "inventoryItemIndex", -1);
		}
	}
}
