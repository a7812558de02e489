/*
 * Stores each save as an XML file "<name>.sav" with its screenshot as "<name>.png" in one folder
 * given by GetSavePath, which subclasses override. Load, Save and Delete derive both paths from
 * the same name. The Saves listing parses every .sav file to fill a fresh custom-elements object
 * for display, then sorts entries by name. SaveGameInfo carries the name, timestamp and those
 * elements.
 */
using System;
using System.Xml;
using System.IO;
using Phoenix.Utilities;
using Phoenix.LogicManager;
using UnityEngine;

namespace Phoenix.Ui
{
	public class PosSaveGameFile : ISaveGames
	{
		public PosSaveGameFile()
		{}
		
		static string fileExtension = "sav";
		static string imgExtension = "png";
	
		protected virtual string GetSavePath() {
            return Application.persistentDataPath;
		}
		
		/// <summary>
		/// For example, "Slot1" becomes "&lt;save path&gt;/Slot1.sav".
		/// </summary>
		protected virtual string GetSaveGamePath(string filename) 
		{
			return GetSavePath() + "/" + filename + "." + fileExtension;
		}
		
		protected virtual string GetScreenshotPath(string filename) 
		{
			return GetSavePath() + "/" + filename + "." + imgExtension;
		}

		/// <summary>
		/// A missing or unopenable file throws from the FileStream constructor to the caller; only
		/// parse errors are logged and give null. The null XmlResolver keeps the parser from
		/// fetching external resources.
		/// </summary>
		public XmlDocument Load(string name) 
		{
			// Open file
			Stream stream = new FileStream(GetSaveGamePath(name), FileMode.Open);
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			
			// Read file
			try 
			{
				xmlDoc.Load(stream);
			}
			catch (Exception ex)
			{
				Debug.LogError ("Failed to deserialize file " + name + " to object (Reason: " + ex.ToString() + ")");
				return null;
			}
			finally
			{
				// Close file
				stream.Close();
			}
			
			return xmlDoc;
		}
		
		/// <summary>
		/// Any failure, including a missing file, yields null.
		/// </summary>
		public Texture2D LoadScreenshot(string name) 
		{
			Texture2D screenshot = null;
			
			try 
			{
				// Open file
				Stream stream = new FileStream(GetScreenshotPath(name), FileMode.Open);

				// Read file
				try 
				{
					screenshot = PosGuiLayers.LoadThumbnailedScreenshot(stream);
				}
				finally
				{
					// Close file
					stream.Close();
				}
			}
			catch (Exception )
			{
				screenshot = null;
			}
			
			return screenshot;
		}
	
		/// <summary>
		/// FileMode.Create overwrites an existing save of the same name.
		/// </summary>
		public void Save(string name, XmlDocument xmlDoc) 
		{
			Stream stream = new FileStream(GetSaveGamePath(name), FileMode.Create);
			xmlDoc.Save(stream);
			stream.Close();
		}
		
		public void SaveScreenshot(string name, float multiplier) 
		{
			Stream stream = new FileStream(GetScreenshotPath(name), FileMode.Create);
			PosGuiLayers.TakeThumbnailedScreenshot(stream, multiplier);
			stream.Close();
		}
		
		/// <summary>
		/// Missing files count as deleted, so an unknown name returns true; false comes only when a
		/// delete throws.
		/// </summary>
		public bool Delete(string name) 
		{
			string saveGameFilename = GetSaveGamePath(name);
			string screenshotFilename = GetScreenshotPath(name);
			try 
			{
				if (File.Exists(saveGameFilename))
				{
					File.Delete (saveGameFilename);
				}
				if (File.Exists(screenshotFilename))
				{
					File.Delete (screenshotFilename);
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError ("Failed to delete file " + saveGameFilename + " (Reason: " + ex.ToString() + ")");
				return false;
			}
		}
		
		/// <summary>
		/// A file that fails to parse is still listed with default custom elements. Sorting
		/// compares names with culture-sensitive string comparison, not timestamps.
		/// </summary>
		public System.Collections.Generic.List<SaveGameInfo> Saves 
		{
			get
			{
				System.Collections.Generic.List<SaveGameInfo> saveGames = new System.Collections.Generic.List<SaveGameInfo>();
				
				DirectoryInfo saveFolder = new DirectoryInfo(GetSavePath());
								
				foreach (FileInfo file in saveFolder.GetFiles("*."+fileExtension))
				{
					IXmlSerializable customSaveElementsObject = LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetDefaultSaveElements();

					// Open file
					Stream stream = file.OpenRead();
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					
					// Read file
					try 
					{
						xmlDoc.Load(stream);
						customSaveElementsObject.Deserialize(xmlDoc.DocumentElement);
					}
					catch (Exception ex)
					{
						Debug.LogError ("Failed to deserialize file " + file.Name + " to object (Reason: " + ex.ToString() + ")");
					}
					finally
					{
						// Close file
						stream.Close();
					}
					
					saveGames.Add(new SaveGameInfo(file, customSaveElementsObject));
				}
				
				saveGames.Sort(new Comparison<SaveGameInfo>(SaveGameInfo.CompareSaveGameInfo));
				return saveGames;
			}
		}
	}
	
	public class SaveGameInfo 
	{
		public readonly string name;
		/// <summary>
		/// The file's last-write time when built from a FileInfo.
		/// </summary>
		public readonly DateTime timestamp;
		public readonly IXmlSerializable customSaveElementsObject;
		
		public SaveGameInfo(FileInfo fileInfo, IXmlSerializable customSaveElementsObject)
		{
			this.name = Path.GetFileNameWithoutExtension(fileInfo.Name);
			this.timestamp = fileInfo.LastWriteTime;
			this.customSaveElementsObject = customSaveElementsObject;
		}
		
		public SaveGameInfo(string saveName, DateTime saveDate, IXmlSerializable customSaveElementsObject)
		{
			name = saveName;
			timestamp = saveDate;
			this.customSaveElementsObject = customSaveElementsObject;
		}
		
		/// <summary>
		/// Leaves customSaveElementsObject null.
		/// </summary>
		public SaveGameInfo(string name, DateTime timestamp)
		{
			this.name = name;
			this.timestamp = timestamp;
		}
		
		public static int CompareSaveGameInfo(SaveGameInfo sg1, SaveGameInfo sg2) 
		{
			return sg1.name.CompareTo(sg2.name);
		}
	}
}
