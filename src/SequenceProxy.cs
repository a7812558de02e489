using UnityEngine;

/// <summary>
/// Brings a sequence that is not in the scene into it from its prefab under Resources
/// "CinematicSequences", named as the sequence so that it is found by name afterwards.
/// </summary>
public class SequenceProxy
{
	/// <summary>
	/// Returns the new sequence object, or null when there is no prefab of that name.
	/// </summary>
	public static GameObject CreateSequenceProxy(string sequenceName)
	{
		Object prefab = Resources.Load("CinematicSequences/" + sequenceName);
		if (prefab == null)
		{
			Debug.LogWarning("There is no sequence named " + sequenceName + " to load.");
			return null;
		}
		GameObject instance = (GameObject)Object.Instantiate(prefab);
		instance.name = sequenceName;
		return instance;
	}
}
