/*
 * Stores player settings in PlayerPrefs under fixed string keys and returns a default when a key
 * is absent; booleans are kept as the integers 1 and 0. Setters that need it push changes straight
 * into live state: QualitySettings for anti-aliasing and VSync, every VolumeSetter for audio
 * levels, and PosTranslator for language. LoadAtStartup must run at launch to reapply stored
 * display settings, because PlayerPrefs alone does not change QualitySettings. The full-volume
 * getters multiply master with each channel level.
 */
using UnityEngine;

public class PosPrefsManager
{
	static string gameplayEasyModeKey = "Gameplay_EasyMode";
	static string gameplayHintsKey = "Gameplay_Hints";
	static string gameplaySubtitlesKey = "Gameplay_Subtitles";
	static string gameplayTutorialsKey = "Gameplay_Tutorials";
	static string gameplayFontSizeKey = "Gameplay_FontSize";
	/// <summary>
	/// PosTranslator.Refresh writes this same key string literally, so renaming it here means
	/// changing it there too.
	/// </summary>
	static string gameplayLanguageKey = "Gameplay_Language";

	static string audioMasterKey = "Audio_Master";
	static string audioMusicKey = "Audio_Music";
	static string audioSFXKey = "Audio_SFX";
	static string audioVoicesKey = "Audio_Voices";

	static string displayAAKey = "Display_AA";
	static string displayVSyncKey = "Display_VSync";
	static string displayHovertextKey = "Display_Hovertext";

	static string serialKey = "Serial";
	static string authorKey = "Author";

	public static void LoadAtStartup()
	{
		// Reading then setting copies each stored value into QualitySettings; with nothing stored
		// the getter returns the current engine value, which is written back unchanged and saved.
		SetDisplayAA(GetDisplayAA());
		SetDisplayVSync(GetDisplayVSync());
		
		// The first access to PosTranslator also runs its static constructor, which loads a
		// dictionary once before this call reloads it.
		PosTranslator.Refresh();
	}
	
	public static bool GetGameplayEasyMode()
	{
		return PlayerPrefs.GetInt(gameplayEasyModeKey, 0) == 1; // Disabled by default.
	}
	
	public static void SetGameplayEasyMode(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayEasyModeKey, enabled ? 1 : 0);
	}
	
	public static bool GetGameplayHints()
	{
		return PlayerPrefs.GetInt(gameplayHintsKey, 1) == 1; // Enabled by default.
	}
	
	public static void SetGameplayHints(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayHintsKey, enabled ? 1 : 0);
	}
	
	public static bool GetGameplaySubtitles()
	{
		return PlayerPrefs.GetInt(gameplaySubtitlesKey, 1) == 1; // Enabled by default.
	}
	
	public static void SetGameplaySubtitles(bool enabled)
	{
		PlayerPrefs.SetInt(gameplaySubtitlesKey, enabled ? 1 : 0);
	}
	
	public static bool GetGameplayTutorials()
	{
		return PlayerPrefs.GetInt(gameplayTutorialsKey, 1) == 1; // Enabled by default.
	}
	
	public static void SetGameplayTutorials(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayTutorialsKey, enabled ? 1 : 0);
	}
	
	public static float GetFontSize()
	{
		return PlayerPrefs.GetFloat(gameplayFontSizeKey, 1.0f); // 100%
	}
	
	public static void SetFontSize(float number)
	{
		PlayerPrefs.SetFloat(gameplayFontSizeKey, number);
	}
	
	public static string GetGameplayLanguage()
	{
        return PlayerPrefs.GetString(gameplayLanguageKey, "eng"); // English is default.
	}
	
	public static void SetGameplayLanguage(string language)
	{
		PlayerPrefs.SetString(gameplayLanguageKey, language);
		
		// Refresh reloads translations and switches to "eng" if the chosen language is not in the
		// available list.
		PosTranslator.Refresh();
	}
	
	public static float GetAudioMaster()
	{
		return PlayerPrefs.GetFloat(audioMasterKey, 1.0f); // 100%
	}
	
	public static void SetAudioMaster(float level)
	{
		PlayerPrefs.SetFloat(audioMasterKey, level);
		
		// Every audio setter pushes the new level at once through UpdateAudioVolumes; music, SFX
		// and voices below do the same.
		UpdateAudioVolumes();
	}
	
	public static float GetAudioMusic()
	{
		return PlayerPrefs.GetFloat(audioMusicKey, 1.0f); // 100%
	}
	
	public static void SetAudioMusic(float level)
	{
		PlayerPrefs.SetFloat(audioMusicKey, level);
		
		UpdateAudioVolumes();
	}
	
	public static float GetAudioSFX()
	{
		return PlayerPrefs.GetFloat(audioSFXKey, 1.0f); // 100%
	}
	
	public static void SetAudioSFX(float level)
	{
		PlayerPrefs.SetFloat(audioSFXKey, level);
		
		UpdateAudioVolumes();
	}
	
	public static float GetAudioVoices()
	{
		return PlayerPrefs.GetFloat(audioVoicesKey, 1.0f); // 100%
	}
	
	public static void SetAudioVoices(float level)
	{
		PlayerPrefs.SetFloat(audioVoicesKey, level);
		
		UpdateAudioVolumes();
	}
	
	public static int GetDisplayAA()
	{
		// With nothing stored, the default is the current engine setting, so a first run keeps
		// whatever the quality level already uses.
		return PlayerPrefs.GetInt(displayAAKey, QualitySettings.antiAliasing);
	}
	
	public static void SetDisplayAA(int number)
	{
		PlayerPrefs.SetInt(displayAAKey, number);
		QualitySettings.antiAliasing = number;
	}

	public static bool GetDisplayVSync()
	{
		// Only exactly 1 reads as enabled; the vSyncCount default counts as enabled only when it
		// is 1.
		return PlayerPrefs.GetInt(displayVSyncKey, QualitySettings.vSyncCount) == 1;
	}
	
	public static void SetDisplayVSync(bool enabled)
	{
		PlayerPrefs.SetInt(displayVSyncKey, enabled ? 1 : 0);
		
		// Writing vSyncCount applies the change to rendering immediately, as antiAliasing does
		// above.
		QualitySettings.vSyncCount = enabled ? 1 : 0;
	}
	
	public static bool GetDisplayHovertext()
	{
		return PlayerPrefs.GetInt(displayHovertextKey, 1) == 1; // Enabled by default.
	}
	
	public static void SetDisplayHovertext(bool enabled)
	{
		PlayerPrefs.SetInt(displayHovertextKey, enabled ? 1 : 0);
	}
	
	// This is needed because GetDisplayHovertext can't be used to check if the player pref is empty.
	public static void InitDisplayHovertextIfEmpty(bool enabled)
	{
		// The wanted default goes in as the GetInt fallback, so a stored value wins and only an
		// absent key takes it; the result is then saved, e.g. no key with enabled false stores 0,
		// while a stored 1 stays 1.
		SetDisplayHovertext(PlayerPrefs.GetInt(displayHovertextKey, enabled ? 1 : 0) == 1);
	}
	
	public static float GetFullMusicVolume()
	{
		// Levels multiply, e.g. master 0.5 and music 0.8 give 0.4 before the AudioMultiplier
		// factor; the SFX and voice totals below leave that factor out.
		return GetAudioMaster() * GetAudioMusic() * PosGuiLayers.AudioMultiplier;
	}
	
	public static float GetFullSFXVolume()
	{
		return GetAudioMaster() * GetAudioSFX();
	}
	
	public static float GetFullVoicesVolume()
	{
		return GetAudioMaster() * GetAudioVoices();
	}
	
	public static string GetSerial()
	{
		return PlayerPrefs.GetString(serialKey, string.Empty);
	}
	
	public static void SetSerial(string serial)
	{
		PlayerPrefs.SetString(serialKey, serial);
	}
	
	public static void UpdateAudioVolumes()
	{
		// FindObjectsOfType returns only active loaded objects, so inactive setters are not
		// updated here.
		Object[] objects= Object.FindObjectsOfType (typeof (VolumeSetter));
		foreach (Object o in objects)
		{
			VolumeSetter volume = o as VolumeSetter;
			if (volume != null)
				volume.UpdateAudioVolume();
		}	
	}
	
	public static string GetAuthor()
	{
		return PlayerPrefs.GetString(authorKey, "Not Set"); // Default is "Not Set".
	}
	
	public static void SetAuthor(string author)
	{
		PlayerPrefs.SetString(authorKey, author);
	}
}
