/*
 * Holds one optional AssetBundle of speech clips in static state and loads clips by line ID,
 * returning null when no bundle was given or no matching clip exists.
 */
using UnityEngine;


public class PosSpeechMap
{
	private static AssetBundle posSpeechMap;
	
	public static void InitSpeechMap(AssetBundle speechBundle)
	{
		posSpeechMap = speechBundle;
		if (speechBundle == null)
			Debug.Log("No speech bundle loaded.");
		else
			Debug.Log("Done loading speech bundle.");
	}
	
	public static bool HasSpeechMap()
	{
		return posSpeechMap != null;
	}
	
	public static AudioClip GetAudio(string lineID)
	{
		if (posSpeechMap == null)
			return null;
		
		return posSpeechMap.Load(lineID, typeof(AudioClip)) as AudioClip;
	}
	
}
