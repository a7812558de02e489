/*
 * Save slots by name: XML documents and screenshots are stored, loaded and deleted, and Saves
 * lists their info.
 */
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

namespace Phoenix.Ui
{
	public interface ISaveGames
	{
		List<SaveGameInfo> Saves
		{
			get;
		}
		
		XmlDocument Load(string name);
		Texture2D LoadScreenshot(string name);
		void Save(string name, XmlDocument xmlDoc);
		void SaveScreenshot(string name, float multiplier);
		bool Delete(string name);
	}
}
