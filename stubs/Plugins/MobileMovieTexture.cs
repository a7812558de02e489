// Stands for the movie plug-in's MobileMovieTexture, which decodes the movie file at Path and
// shows it on its object's material. The game sets Path and calls Play and Stop. This replacement
// has no decoder and draws nothing: it keeps the playback state, the movie time advancing with the
// game's scaled time while it plays (so a time scale of 0 holds the picture), and the read-only
// IsPlaying and PlayPosition to see it by.
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	private string path;
	private bool playing;
	private float playPosition;

	/// <summary>The movie file, for example "Intro.ogv". A new path stops the movie playing.</summary>
	public string Path
	{
		get { return path; }
		set
		{
			if (path == value)
				return;
			path = value;
			playing = false;
			playPosition = 0f;
		}
	}

	public bool IsPlaying
	{
		get { return playing; }
	}

	/// <summary>Seconds into the movie.</summary>
	public float PlayPosition
	{
		get { return playPosition; }
	}

	/// <summary>Plays the movie from the start.</summary>
	public void Play()
	{
		if (string.IsNullOrEmpty(path))
		{
			Debug.LogError("MobileMovieTexture: no movie path is set.");
			return;
		}
		playPosition = 0f;
		playing = true;
	}

	public void Stop()
	{
		playing = false;
		playPosition = 0f;
	}

	void Update()
	{
		if (playing)
			playPosition += Time.deltaTime;
	}
}
