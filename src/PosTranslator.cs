/*
 * Loads the list of languages once, drops any without a Dictionary resource, then keeps the
 * selected language's strings and textures in static dictionaries keyed by English text. Refresh
 * reloads them when the language preference changes. Every read and reload takes one shared lock,
 * so lookups wait while a reload is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

using Phoenix.Utilities;

using UnityEngine;

public class PosTranslator
{
	private static StringDictionary languageMap;
	
	private static StringDictionary translationDictionary; // Key is English.
	private static Dictionary<string, Texture> textureDictionary; // Key is English. Value is lang dependent image.
	private static object translationLock;
	
	private static string currentLanguage;
	
	static PosTranslator()
	{
		XmlDocument doc = PosXml.LoadXmlDocument("Translations/Languages");
		if (doc == null)
		{
			languageMap = new StringDictionary();
		}
		else
			languageMap = PosXml.ReadTranslationDictionary(doc.DocumentElement);
		
		// GetLanguageKeys returns a copy, which lets the loop remove entries from languageMap
		// while iterating.
		List<string> languages = GetLanguageKeys();
		
		foreach (string language in languages)
		{
			UnityEngine.Object dictionary = Resources.Load("Translations/" + language + "/Dictionary");
			if (dictionary == null)
				languageMap.Remove(language);
		}
		
		// Must exist before Refresh, since LoadDictionary locks on it and locking on null throws.
		translationLock = new object();
		Refresh();
	}
	
	public static List<string> GetLanguageKeys()
	{
		List<string> languageKeys = new List<string>();
		foreach (string key in languageMap.Keys)
			languageKeys.Add(key);
		
		languageKeys.Sort();
		
		return languageKeys;
	}
	
	public static string GetLanguage(string languageKey)
	{
		// The StringDictionary indexer returns null for an unknown key instead of throwing.
		return languageMap[languageKey];
	}
	
	/// <summary>
	/// Resets a stored language that is no longer listed to "eng" by writing the preference
	/// directly, because SetGameplayLanguage calls Refresh again; then loads that language's
	/// dictionary.
	/// </summary>
	public static void Refresh()
	{
		// In case a language has been deleted.
		if (!GetLanguageKeys().Contains(PosPrefsManager.GetGameplayLanguage()))
			PlayerPrefs.SetString("Gameplay_Language", "eng");
		LoadDictionary(PosPrefsManager.GetGameplayLanguage());
	}
	
	private static void LoadDictionary(string folderName)
	{
		lock (translationLock)
		{
			XmlDocument doc = PosXml.LoadXmlDocument("Translations/" + folderName + "/Dictionary");
			// An empty dictionary makes GetValue return its default for every key.
			if (doc == null)
			{
				translationDictionary = new StringDictionary();
				return;
			}
			
			translationDictionary = PosXml.ReadTranslationDictionary(doc.DocumentElement);
			
			XmlDocument textureDoc = PosXml.LoadXmlDocument("Translations/" + folderName + "/TextureDictionary");
			textureDictionary = new Dictionary<string, Texture>();
			if (textureDoc == null)
			{
				return;
			}
			
			// Each entry maps an English key to a texture file name inside the language folder,
			// loaded once per refresh.
			StringDictionary textureFileNames = PosXml.ReadTranslationDictionary(textureDoc.DocumentElement);
			foreach (string key in textureFileNames.Keys)
			{
				Texture texture = Resources.Load("Translations/" + folderName + "/" + textureFileNames[key]) as Texture;
				textureDictionary.Add(key, texture);
			}
		}
	}
	
	public static string GetValue(string key)
	{
		return GetValue(key, key);
	}
	
	public static string GetValue(string key, string defaultValue)
	{
		lock (translationLock)
		{
			// StringDictionary keys ignore case, so "Hello" and "hello" find the same entry, and a
			// missing key yields null.
			string val = translationDictionary[key];
			return (val == null) ? defaultValue : val;
		}
	}
	
	public static bool HasKey(string key)
	{
		lock (translationLock)
			return translationDictionary.ContainsKey(key);
	}
	
	public static bool HasValue(string val)
	{
		lock (translationLock)
			return translationDictionary.ContainsValue(val);
	}
	
	public static Texture GetTexture(string key)
	{
		lock (translationLock)
		{
			// Keys are lowercased because StringDictionary.Keys returned lowercase keys when this
			// table was filled; an absent key throws KeyNotFoundException.
			return textureDictionary[key.ToLower()];
		}
	}
}
