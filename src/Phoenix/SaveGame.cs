/*
 * Saves and restores scene state through a static facade over one lazily created instance that
 * holds a save snapshot, a load snapshot and listener GameObjects. Saving captures the scene into
 * SaveGameData, writes it under a "saveGame" XML root and hands the document to the ISaveGames
 * backend, which is a PosSaveGameFile unless SetSaveGameType replaces it. Loading takes two steps:
 * Load deserializes and starts loading the saved scene, then LoadData applies the snapshot to
 * whatever scene is current. Listeners receive "SaveGameSaved", "SaveGameLoaded" and
 * "SaveGameDeleted".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;
using Object = UnityEngine.Object;
namespace Phoenix
{
	public class SaveGame
	{
		/// <summary>
		/// Only the first construction claims the shared instance and creates both snapshots, which
		/// is what the Instance getter relies on.
		/// </summary>
		public SaveGame()
		{
			if (instance == null)
			{
				instance = this;
				saveData = new SaveGameData();
				loadData = new SaveGameData();
			}
		}
		
		static SaveGame()
		{
			saveGames = new PosSaveGameFile();
			saveGames = new PosSaveGameFile();
		}
		
		public static bool IsLoading
		{
			get
			{
				return isLoading;
			}
		}
		public static bool IsNewGame { get; set; }
		
		private static SaveGame Instance
		{
			get
			{
				if (instance == null)
				{
					new SaveGame();
				}
				
				return instance;
			}
		}
		
		public static void SetSaveGameType(ISaveGames saveGameType) {
			saveGames = saveGameType;
		}
		
		/// <summary>
		/// Duplicates are not filtered, so an object registered twice gets each message twice.
		/// </summary>
		public static GameObject RegisterListener(GameObject listener)
		{
			Instance.listeners.Add(listener);
			return listener;
		}
		
		public static bool UnregisterListener(GameObject listener)
		{
			if (!Instance.listeners.Contains(listener))
			{
				return false;
			}

			Instance.listeners.Remove(listener);
			return true;
		}
		
		/// <summary>
		/// Unity's SendMessage calls the method of this name on every script of each listener.
		/// </summary>
		private static void SendMessages(string message)
		{
			foreach (GameObject listener in Instance.listeners)
			{
				listener.SendMessage(message);
			}
		}
		
		public static Texture2D ScreenshotFor(string name)
		{
			return saveGames.LoadScreenshot(name);
		}
	
		/// <summary>
		/// Turns the scene name into display text, e.g. "MainHall_East" becomes "Main Hall East".
		/// </summary>
		public static string GetFilesafeSceneName()
		{
			string name = Application.loadedLevelName;
			//Get rid off underscores
			name = name.Replace("_", " ");
			
			//Add a space in front of each capital letter
			for (int i = 1; i < name.Length; i++)
			{
				if (name[i] >= 'A' && name[i] <= 'Z' &&
					name[i-1] >= 'a' && name[i-1] <= 'z')
				{
					// After an insertion the capital sits at i+1 behind a space, so it is not
					// split again.
					name = name.Substring(0, i) + " " + name.Substring(i, name.Length - i);
				}
			}
			
			return name;
		}

		public static List<SaveGameInfo> SaveGames {
			get {
				return saveGames.Saves;
			}
		}
		
		/// <summary>
		/// Captures the scene into the reused save snapshot, then serializes it. Only the backend
		/// write is guarded, so capture errors propagate. Returns the name on success and null on a
		/// failed write.
		/// </summary>
		public static string Save(string name) 
		{
			XmlDocument xmlDoc = new XmlDocument();
			
			xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes"));
			xmlDoc.AppendChild(xmlDoc.CreateElement("saveGame"));
			
			Instance.saveData.Save();
			Instance.saveData.Serialize(xmlDoc.DocumentElement);
			
			try
			{
				saveGames.Save(name, xmlDoc);
				Debug.Log ("Saved game " + name);
				SendMessages("SaveGameSaved");
				return name;
			}
			catch (Exception ex)
			{
				Debug.LogError ("Failed to serialize object to savegame " + name + " (Reason: " + ex.ToString() + ")");
				return null;
			}
		}
		
		public static void SaveScreenshot(string name, float multiplier) {
			saveGames.SaveScreenshot(name, multiplier);
		}
		
		/// <summary>
		/// A fresh SaveGameData keeps old entries from surviving. A true result means only that the
		/// scene load has started; the state is applied by LoadData.
		/// </summary>
		public static bool Load(XmlDocument doc) 
		{
			isLoading = true;
			
			try 
			{
				Instance.loadData = new SaveGameData();
				Instance.loadData.Deserialize(doc.DocumentElement);
 			}
			catch 
			{
				isLoading = false;
				throw;
			}
			PosUI.LoadLevel(Instance.loadData.currentScene, true);
			
			return true;
		}
		
		/// <summary>
		/// Returns false when the backend has no document or when Load(XmlDocument) throws; errors
		/// from the backend read itself are not caught here.
		/// </summary>
		public static bool Load(string name) 
		{
			XmlDocument xmlDoc = saveGames.Load(name);
			bool success = false;
				
			if (xmlDoc == null)
			{
				return false;
			}

			try
			{
				success = Load(xmlDoc);
			}
			catch (Exception ex)
			{
				Debug.LogError ("Failed to deserialize file " + name + " to object (Reason: " + ex.ToString() + ")");
			}

			if (success)
			{
				Debug.Log ("Loaded game " + name);
			}
			
			return success;
		}
		
		/// <summary>
		/// Second loading step: applies what the last Load read, then clears isLoading and notifies
		/// listeners.
		/// </summary>
		public static void LoadData() 
		{
			Instance.loadData.Load();
			
			isLoading = false;
			SendMessages("SaveGameLoaded");
		}
		
		public static bool Delete(string name) 
		{
			if (saveGames.Delete(name))
			{
				SendMessages("SaveGameDeleted");
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Rejects null, blank names and names containing path separators or wildcard and reserved
		/// file-name characters; "Slot 1" passes, "a/b" fails.
		/// </summary>
		public static bool IsValidSaveGameName(string name)
		{
			if (name == null)
			{
				return false;
			}
			
			if (name.Trim().Length == 0)
			{
				return false;
			}
			
			if (name.Contains("\\") ||
				name.Contains("/") ||
				name.Contains("?") ||
				name.Contains("%") ||
				name.Contains("*") ||
				name.Contains(":") ||
				name.Contains("|") ||
				name.Contains("\"") ||
				name.Contains("<") ||
				name.Contains(">"))
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Index 1 looks for "AutoSave", index 3 for "AutoSave3". An exact match wins; otherwise
		/// the first save in backend order starting with that name plus "_", like "AutoSave3_Hall",
		/// is returned. The function returns null if neither match is found. "AutoSave2" never
		/// matches index 1 because the underscore is required.
		/// </summary>
		public static string GetAutoSaveName(int index = 1)
		{			
			string autoSaveName = "AutoSave";
			if (index > 1)
				autoSaveName += index;
			
			foreach (SaveGameInfo saveGameInfo in SaveGames)
			{
				if (saveGameInfo.name.Equals(autoSaveName))
				{
					return saveGameInfo.name;
				}
			}

			foreach (SaveGameInfo saveGameInfo in SaveGames)
			{
				if (saveGameInfo.name.StartsWith(autoSaveName + "_"))
				{
					return saveGameInfo.name;
				}
			}			
			
			return null;
		}
		
		
		/// <summary>
		/// Position and quaternion stored as seven plain floats for PosXml; the properties build
		/// new structs on each access.
		/// </summary>
		[System.Serializable]
		public class CharacterData : IXmlSerializable
		{
			public float px, py, pz, rx, ry, rz, rw;
			
			public CharacterData() { }
			public CharacterData(Vector3 position, Quaternion rotation) {
				px = position.x;
				py = position.y;
				pz = position.z;
				
				rx = rotation.x;
				ry = rotation.y;
				rz = rotation.z;
				rw = rotation.w;
			}
			
			public Vector3 Position { get { return new Vector3(px, py, pz); } }
			public Quaternion Rotation { get { return new Quaternion(rx, ry, rz, rw); } }
			
			public void Serialize(XmlElement e)
			{
				PosXml.WriteFloat(e, "px", px);
				PosXml.WriteFloat(e, "py", py);
				PosXml.WriteFloat(e, "pz", pz);
				PosXml.WriteFloat(e, "rx", rx);
				PosXml.WriteFloat(e, "ry", ry);
				PosXml.WriteFloat(e, "rz", rz);
				PosXml.WriteFloat(e, "rw", rw);
			}
			
			public void Deserialize(XmlElement e) 
			{
				px = PosXml.ReadFloat(e, "px", px);
				py = PosXml.ReadFloat(e, "py", py);
				pz = PosXml.ReadFloat(e, "pz", pz);
				rx = PosXml.ReadFloat(e, "rx", rx);
				ry = PosXml.ReadFloat(e, "ry", ry);
				rz = PosXml.ReadFloat(e, "rz", rz);
				rw = PosXml.ReadFloat(e, "rw", rw);
			}
		}
		
		[System.Serializable]
		public class VolumeSetterData : IXmlSerializable
		{
			public float FadeMultiplier;
			public bool Mute;
		
			public VolumeSetterData() { }
			public VolumeSetterData(float FadeMultiplier, bool Mute) 
			{
				this.FadeMultiplier = FadeMultiplier;
				this.Mute = Mute;
			}
		
			public void Serialize(XmlElement e)
			{
				PosXml.WriteFloat(e, "FadeMultiplier", FadeMultiplier);
				PosXml.WriteBool(e, "Mute", Mute);
			}
			
			public void Deserialize(XmlElement e) 
			{
				FadeMultiplier = PosXml.ReadFloat(e, "FadeMultiplier", FadeMultiplier);
				Mute = PosXml.ReadBool(e, "Mute", Mute);
			}		
		}
		
		/// <summary>
		/// One snapshot of scene state, matched to scene objects only by name when saving and
		/// loading.
		/// </summary>
		[System.Serializable]
		private class SaveGameData : IXmlSerializable
		{
			public double version = .1;
			public string currentScene;
			public string currentCamera;
			
			public PosScript.ScriptData scriptData;
			
			/// <summary>
			/// Serialized straight into the same XML element as the rest of the snapshot, not under
			/// a named child.
			/// </summary>
			public IXmlSerializable customSaveElementsObject;
			
			public IDictionary<string, CharacterData> characterData = new Dictionary<string, CharacterData>();
			public IDictionary<string, int> interactionData = new Dictionary<string, int>();
			public IDictionary<string, VolumeSetterData> volumeSetterData = new Dictionary<string, VolumeSetterData>();
			public IDictionary<string, bool> lightData = new Dictionary<string, bool>();
			
			public SaveGameData() { }
			
			/// <summary>
			/// Requires a main camera and a current scene script.
			/// </summary>
			public void Save() 
			{
				currentScene = Application.loadedLevelName;
				currentCamera = Camera.main.name;
				
				PosScript script = PosScript.CurrentSceneScript;
				{
					scriptData = script.SaveScriptData();
				}
				
				customSaveElementsObject = LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetSaveElements();
				
				characterData.Clear();
				GameObject chars = GameObject.Find("Characters");
				if (chars != null) 
				{
					foreach (Transform node in chars.transform) 
					{
							// A duplicate character name is logged and the first transform is
							// kept.
							if (characterData.ContainsKey(node.name))
							{
								Debug.LogError("Can't have multiple " + node.name + "s in scene!!!!");
							}
						else 
						{
							characterData.Add(node.name, new CharacterData(node.position, node.rotation));
						}
					}
				}
				
				interactionData.Clear();
				List<string> droppedInteractions = new List<string>();
				GameObject interactions = GameObject.Find("Interactions");
				if (interactions != null)
				{
					foreach (Transform node in interactions.transform)
					{
						// A repeated name is removed and remembered, so children A, B, A, A store
						// only B; the third A finds A absent from the data but present in
						// droppedInteractions.
						if (interactionData.ContainsKey(node.name))
						{
							interactionData.Remove(node.name);
							droppedInteractions.Add(node.name);
						}
						else if (!droppedInteractions.Contains(node.name))
						{
							interactionData.Add(node.name, node.gameObject.layer);
						}
					}
				}
				
				volumeSetterData.Clear();
				Object[] setterObjects = (Object[])Object.FindSceneObjectsOfType(typeof(VolumeSetter));
				foreach (Object setterObject in setterObjects)
				{
					VolumeSetter setter = (VolumeSetter) setterObject;
					// Setters sharing a name end with the last one found.
					volumeSetterData[setter.name] = new VolumeSetterData(setter.FadeMultiplier, setter.Mute);
				}
				
				lightData.Clear();
				GameObject lights = GameObject.Find("Lights");
				if (lights != null)
				{
					foreach (Transform node in lights.transform)
					{
						// Only children ending in "_LightGroup" count; each light is keyed as
						// group + "_" + light, e.g. "Hall_LightGroup_Lamp".
						if (!node.name.EndsWith("_LightGroup"))
						{
							continue;
						}
						
						Light[] lightList = node.gameObject.GetComponentsInChildren<Light>();
						
						foreach (Light currentLight in lightList)
						{
							lightData[node.name + "_" + currentLight.name] = currentLight.enabled;
						}
					}
				}
			}

			/// <summary>
			/// Objects without an entry keep their state; entries without an object are ignored.
			/// </summary>
			public void Load() 
			{
				// The saved camera, found by name, becomes MainCamera and is enabled; the old one
				// is retagged "Camera" and disabled.
				if (Camera.main.name != currentCamera) 
				{
					Camera currentCam = Camera.main;
					Camera newCam = GameObject.Find(currentCamera).GetComponent<Camera>() as Camera;
					newCam.tag = "MainCamera";
					newCam.enabled = true;
					
					currentCam.tag = "Camera";
					currentCam.enabled = false;
				}
				
				
				PosScript script = PosScript.CurrentSceneScript;
				script.LoadScriptData(scriptData);
				
				LogicManager.LogicManager.InterfaceManager.CustomSaveElements.SetSaveElements(customSaveElementsObject);
				
				GameObject chars = GameObject.Find("Characters");
				if (chars != null) 
				{
					foreach (Transform node in chars.transform) 
					{
						if (characterData.ContainsKey(node.name))
						{
							node.position = characterData[node.name].Position;
							node.rotation = characterData[node.name].Rotation;
						}
					}
				}
				
				GameObject interactions = GameObject.Find("Interactions");
				if (interactions != null)
				{
					foreach (Transform node in interactions.transform)
					{
						if (interactionData.ContainsKey(node.name))
						{
							node.gameObject.layer = interactionData[node.name];
						}
					}
				}
				
				Object[] setterObjects = (Object[])Object.FindSceneObjectsOfType(typeof(VolumeSetter));
				foreach (Object setterObject in setterObjects)
				{					
					VolumeSetter setter = (VolumeSetter) setterObject;
					if (volumeSetterData.ContainsKey(setter.name))
					{
						setter.FadeMultiplier = volumeSetterData[setter.name].FadeMultiplier;
						setter.Mute = volumeSetterData[setter.name].Mute;
					}
				}
				
				GameObject lights = GameObject.Find("Lights");
				if (lights != null)
				{
					foreach (Transform node in lights.transform)
					{
						if (!node.name.EndsWith("_LightGroup"))
						{
							continue;
						}
						
						Light[] lightList = node.gameObject.GetComponentsInChildren<Light>();
						
						foreach (Light currentLight in lightList)
						{
							string lightGroupName = node.name + "_" + currentLight.name;
							if (lightData.ContainsKey(lightGroupName))
							{
								currentLight.enabled = lightData[lightGroupName];
							}
						}
					}
				}
			}
			
			public void Serialize(XmlElement e) 
			{				
				// The version double is narrowed to float; custom elements are written last onto e
				// itself.
				PosXml.WriteFloat(e, "version", (float)version);
				PosXml.WriteParameter(e, "currentScene", currentScene);
				PosXml.WriteParameter(e, "currentCamera", currentCamera);
				PosXml.WriteObject(e, "scriptData", scriptData);
				PosXml.WriteObject(e, "characterData", characterData);
				PosXml.WriteObject(e, "interactionData", interactionData);
				PosXml.WriteObject(e, "volumeSetterData", volumeSetterData);
				PosXml.WriteObject(e, "lightData", lightData);
				
				customSaveElementsObject.Serialize(e);
			}
			
			public void Deserialize(XmlElement e) 
			{
				version = PosXml.ReadFloat(e, "version", -1);
				currentScene = PosXml.ReadParameter(e, "currentScene", currentScene);
				currentCamera = PosXml.ReadParameter(e, "currentCamera", currentCamera);
				scriptData = (PosScript.ScriptData)PosXml.ReadObject(e, "scriptData", scriptData);
				characterData = (IDictionary<string, CharacterData>)PosXml.ReadObject(e, "characterData", characterData);
				interactionData = (IDictionary<string, int>)PosXml.ReadObject(e, "interactionData", interactionData);
				volumeSetterData = (IDictionary<string, VolumeSetterData>)PosXml.ReadObject(e, "volumeSetterData", volumeSetterData);
				lightData = (IDictionary<string, bool>)PosXml.ReadObject(e, "lightData", lightData);
				
				// Starts from the interface manager's defaults, then reads from the element
				// Serialize wrote them to.
				customSaveElementsObject = LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetDefaultSaveElements();
				customSaveElementsObject.Deserialize(e);
			}
		}
		
		/// <summary>
		/// True from the start of Load(XmlDocument) until LoadData finishes, and reset if
		/// deserialization throws.
		/// </summary>
		private static bool isLoading = false;

		private static ISaveGames saveGames;
		private static SaveGame instance;
		
		/// <summary>
		/// saveData is refilled by every Save; loadData is replaced by every Load and read by
		/// LoadData.
		/// </summary>
		private SaveGameData saveData;
		private SaveGameData loadData;
		
		private IList<GameObject> listeners = new List<GameObject>();	
	}
}
