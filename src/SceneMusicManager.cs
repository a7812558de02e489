using UnityEngine;

/// <summary>
/// Holds a scene's music. StartTheMusic puts the tracks on the "MusicGroup" object, which plays
/// across levels (PosUI.LoadLevel can drop it): a track already playing the same clip carries on
/// from the previous level, any other is started, and a track with no clip is stopped.
/// </summary>
public class SceneMusicManager : MonoBehaviour
{
	public AudioClip mainTrack;
	public AudioClip[] additionalTracks = new AudioClip[0];

	private static readonly string[] trackNames = { "MainTrack", "AddTrack1", "AddTrack2", "AddTrack3", "AddTrack4" };

	public void StartTheMusic()
	{
		GameObject musicGroup = GameObject.Find("MusicGroup");
		if (musicGroup == null)
		{
			musicGroup = new GameObject("MusicGroup");
			GameObject.DontDestroyOnLoad(musicGroup);
			foreach (string trackName in trackNames)
			{
				GameObject track = new GameObject(trackName);
				track.transform.parent = musicGroup.transform;
				AudioSource source = track.AddComponent<AudioSource>();
				source.playOnAwake = false;
				source.loop = true;
			}
		}

		for (int i = 0; i < trackNames.Length; i++)
		{
			AudioClip clip = (i == 0) ? mainTrack : (i - 1 < additionalTracks.Length ? additionalTracks[i - 1] : null);
			AudioSource source = musicGroup.transform.Find(trackNames[i]).audio;
			if (clip == null)
			{
				source.Stop();
				source.clip = null;
			}
			else if (source.clip != clip || !source.isPlaying)
			{
				source.clip = clip;
				source.volume = PosPrefsManager.GetFullMusicVolume();
				source.Play();
			}
		}
	}
}
