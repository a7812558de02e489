/*
 * Plays a movie on a scene object through a MobileMovieTexture, together with its audio, and
 * pauses any scene music tracks while it runs. A static counter shared by all instances records
 * how many videos are in progress. While a skippable video plays, a click in OnGUI pauses the game
 * by setting the time scale to zero and shows a translated skip prompt with Yes and No labels. Yes
 * stops this event, its parent sequence and the movie, and No resumes. Stop restarts only the
 * tracks Play found playing and removes the audio clip only if Play assigned it.
 */
using Phoenix.LogicManager;
using System;
using UnityEngine;

public class PlayVideoEvent : GameEvent
{
	public bool muteEvent;

	/// <summary>
	/// When set, Play pauses each audible track under the MusicGroup object and Stop resumes those
	/// same tracks.
	/// </summary>
	public bool stopSceneMusic = true;

	public bool restartMusicOnEnd = true;

	public bool videoSkippable = true;

	public GameObject obj;

	public string objName;

	public AudioClip movieAudio;

	/// <summary>
	/// Set when Play had to assign movieAudio because the AudioSource had no clip, so that Stop
	/// removes it again.
	/// </summary>
	private bool resetAudio;

	/// <summary>
	/// True while the skip prompt is shown; OnGUI then draws the prompt instead of watching for a
	/// click to open it.
	/// </summary>
	private bool popup;

	private PosUiHotspots.HotspotStyle hotspotStyle;

	public MovieTexture movie;

	public string movieName;

	private AudioClip tempClip;

	private bool playingVideo;

	/// <summary>
	/// These flags record which music tracks Play paused, so Stop does not start tracks that were
	/// silent before.
	/// </summary>
	private bool mainTrackPlaying;

	private bool extraTrack1Playing;

	private bool extraTrack2Playing;

	private bool extraTrack3Playing;

	private bool extraTrack4Playing;

	/// <summary>
	/// Shared by every instance. Each unmuted Play adds one (a resume adds none) and each unmuted
	/// Stop removes one.
	/// IsPlayingVideo reports any video still counted, and ResetVideoCount forces the count to
	/// zero.
	/// </summary>
	private static int totalVideos;

	public static bool IsPlayingVideo()
	{
		return PlayVideoEvent.totalVideos > 0;
	}

	public static void ResetVideoCount()
	{
		PlayVideoEvent.totalVideos = 0;
	}

	public override void Reload()
	{
		if (this.obj && this.obj.name != null && this.obj.name != this.objName)
		{
			this.objName = this.obj.name;
		}
		if (this.movie && this.movieName != this.movie.name)
		{
			this.movieName = this.movie.name;
		}
	}

	/// <summary>
	/// Resolves the object by name at startup so Play has a reference even when only the name was
	/// saved.
	/// </summary>
	public void Start()
	{
		if (!this.muteEvent && !this.obj)
		{
			this.obj = GameObject.Find(this.objName);
		}
	}

	public override void Play()
	{
		if (!this.muteEvent)
		{
			// A resume after a pause keeps the count already taken, so only a fresh start
			// increments it.
			if (!this.isPaused)
			{
				PlayVideoEvent.totalVideos++;
			}
			this.playingVideo = true;
			if (this.obj)
			{
				// Without a movie asset the event stops itself and its parent sequence, then
				// returns without running the base Play step.
				if (!this.movie)
				{
					this.Stop();
					this.transform.parent.GetComponent<Sequence>().Stop();
					return;
				}
				// The movie texture plays the file named after the movie asset with an ".ogv"
				// extension, for example "intro.ogv" for a movie named intro.
				this.obj.GetComponent<MobileMovieTexture>().Path = this.movieName + ".ogv";
				this.obj.GetComponent<MobileMovieTexture>().Play();
				// A clip already on the AudioSource is kept; otherwise movieAudio is played and
				// marked for removal on Stop.
				if (this.obj.GetComponent<AudioSource>().clip != null)
				{
					this.obj.audio.Play();
				}
				else
				{
					this.resetAudio = true;
					this.obj.GetComponent<AudioSource>().clip = this.movieAudio;
					this.obj.audio.Play();
				}
			}
			else
			{
				Debug.LogWarning("The play video event in sequence: " + this.transform.parent.name + " doesn't have an object assigned");
			}
			// Tracks are found by fixed names; each is paused only if it has a clip and is playing
			// now, and its flag remembers that for Stop.
			if (this.stopSceneMusic && GameObject.Find("MusicGroup") != null)
			{
				if (GameObject.Find("MainTrack").audio.clip != null && GameObject.Find("MainTrack").audio.isPlaying)
				{
					this.mainTrackPlaying = true;
					GameObject.Find("MainTrack").audio.Pause();
				}
				if (GameObject.Find("AddTrack1").audio.clip != null && GameObject.Find("AddTrack1").audio.isPlaying)
				{
					this.extraTrack1Playing = true;
					GameObject.Find("AddTrack1").audio.Pause();
				}
				if (GameObject.Find("AddTrack2").audio.clip != null && GameObject.Find("AddTrack2").audio.isPlaying)
				{
					this.extraTrack2Playing = true;
					GameObject.Find("AddTrack2").audio.Pause();
				}
				if (GameObject.Find("AddTrack3").audio.clip != null && GameObject.Find("AddTrack3").audio.isPlaying)
				{
					this.extraTrack3Playing = true;
					GameObject.Find("AddTrack3").audio.Pause();
				}
				if (GameObject.Find("AddTrack4").audio.clip != null && GameObject.Find("AddTrack4").audio.isPlaying)
				{
					this.extraTrack4Playing = true;
					GameObject.Find("AddTrack4").audio.Pause();
				}
			}
		}
		base.Play();
	}

	public void OnGUI()
	{
		// A lower depth draws on top, so the prompt appears over GUI drawn at the default depth.
		GUI.depth = -5;
		Event guiEvent = Event.current;
		if (this.popup)
		{
			float scaleFactor = PosUiFitter.GetScaleFactor();
			Rect guiRect = PosUiFitter.GetGUIRect();
			float promptY = guiRect.center.y - 100f * scaleFactor;
			// The first two labels are drawn in a clear colour only to measure their rectangles,
			// so the background can be sized to cover the prompt and Yes before the visible text
			// is drawn over it.
			Rect promptRect = this.DisplayLabel(guiRect.center.x, promptY, "SkipCutscene", Color.clear, TextAnchor.UpperCenter, true, false);
			// Yes sits just below the prompt, centred at 30 percent of its width, and No at 70
			// percent.
			Rect yesRect = this.DisplayLabel(promptRect.x + promptRect.width * 0.3f, promptRect.yMax, "Yes", Color.clear, TextAnchor.UpperCenter, true, false);
			Rect backgroundRect = new Rect(promptRect.x, promptRect.y, promptRect.width, yesRect.yMax - promptRect.y);
			PosUiHotspots.DrawHotspotBackground(backgroundRect, 0);
			this.DisplayLabel(guiRect.center.x, promptY, "SkipCutscene", this.hotspotStyle.fontColor, TextAnchor.UpperCenter, true, false);
			yesRect = this.DisplayLabel(promptRect.x + promptRect.width * 0.3f, promptRect.yMax, "Yes", this.hotspotStyle.fontColor, TextAnchor.UpperCenter, true, false);
			Rect noRect = this.DisplayLabel(promptRect.x + promptRect.width * 0.7f, promptRect.yMax, "No", this.hotspotStyle.fontColor, TextAnchor.UpperCenter, true, false);
			if (PosGuiLayers.IsLeftMouseUp(true))
			{
				// Yes unpauses first, because the pause left the time scale at zero and the audio
				// paused, then stops the event, audio, caption, parent sequence and movie.
				if (yesRect.Contains(guiEvent.mousePosition))
				{
					this.PauseVideo();
					this.popup = false;
					this.Stop();
					if (this.obj.GetComponent<AudioSource>().clip != null)
					{
						this.obj.audio.Stop();
					}
					LogicManager.InterfaceManager.Caption.Hide();
					this.transform.parent.GetComponent<Sequence>().Stop();
					this.obj.GetComponent<MobileMovieTexture>().Stop();
				}
				if (noRect.Contains(guiEvent.mousePosition))
				{
					this.PauseVideo();
					this.popup = false;
				}
			}
		}
		else if (this.videoSkippable && PosGuiLayers.IsLeftMouseUp(true) && this.playingVideo)
		{
			// A click on a skippable video that is playing opens the prompt, pauses the game, and
			// uses up the event so no other GUI code handles the same click.
			this.popup = true;
			this.hotspotStyle = PosUiHotspots.GetHotspotStyle(0);
			this.PauseVideo();
			guiEvent.Use();
		}
	}

	/// <summary>
	/// Toggles pause by flipping the time scale, 1 to 0 and 0 to 1, and pauses or resumes the
	/// object's audio to match; a scale of 0.5 stays 0.5 and leaves the audio paused.
	/// </summary>
	private void PauseVideo()
	{
		Time.timeScale = 1f - Time.timeScale;
		if (this.obj.audio != null)
		{
			if (Time.timeScale == 1f)
			{
				this.obj.audio.Play();
			}
			else
			{
				this.obj.audio.Pause();
			}
		}
	}

	/// <summary>
	/// Draws one translated label and returns its rectangle; the text comes from the key
	/// "GUI_Cutscene_" plus the given text, falling back to the text itself.
	/// </summary>
	private Rect DisplayLabel(float x, float y, string text, Color color, TextAnchor textAnchor, bool xCentered, bool yCentered)
	{
		float scaleFactor = PosUiFitter.GetScaleFactor();
		string translatedText = PosTranslator.GetValue("GUI_Cutscene_" + text, text);
		// Padding and font size follow the UI scale factor, rounded up, and the font is drawn at
		// 1.5 times the style's size.
		int leftPadding = Mathf.CeilToInt(this.hotspotStyle.leftPadding * scaleFactor);
		int rightPadding = Mathf.CeilToInt(this.hotspotStyle.rightPadding * scaleFactor);
		int topPadding = Mathf.CeilToInt(this.hotspotStyle.topPadding * scaleFactor);
		int bottomPadding = Mathf.CeilToInt(this.hotspotStyle.bottomPadding * scaleFactor);
		GUIStyle labelStyle = new GUIStyle();
		this.hotspotStyle.font.ForSize(labelStyle, Mathf.CeilToInt(this.hotspotStyle.fontSize * scaleFactor * 1.5f));
		labelStyle.padding = new RectOffset(leftPadding, rightPadding, topPadding, bottomPadding);
		labelStyle.normal.textColor = color;
		GUIContent content = new GUIContent(translatedText);
		labelStyle.alignment = textAnchor;
		float minWidth = 0f;
		float maxWidth = 0f;
		// The label is as wide as its content on one line (the maximum width), and its height is
		// measured at that width.
		labelStyle.CalcMinMaxWidth(content, out minWidth, out maxWidth);
		float height = labelStyle.CalcHeight(content, maxWidth);
		// x and y name an anchor point: centring moves the rectangle back by half its width or
		// height, UpperRight by its full width, and lower anchors up by its full height.
		if (xCentered)
		{
			x -= maxWidth / 2f;
		}
		if (yCentered)
		{
			y -= height / 2f;
		}
		if (textAnchor == TextAnchor.UpperRight)
		{
			x -= maxWidth;
		}
		if (textAnchor == TextAnchor.LowerLeft || textAnchor == TextAnchor.LowerCenter)
		{
			y -= height;
		}
		Rect result = new Rect(x, y, maxWidth, height);
		GUI.Label(result, content, labelStyle);
		return result;
	}

	public override void Stop()
	{
		if (!this.muteEvent)
		{
			PlayVideoEvent.totalVideos--;
			this.playingVideo = false;
			// Returns the AudioSource to having no clip when Play supplied movieAudio.
			if (this.resetAudio)
			{
				this.obj.GetComponent<AudioSource>().clip = null;
			}
			if (this.stopSceneMusic && GameObject.Find("MusicGroup") != null)
			{
				// Resumes only the tracks Play paused, and only if they still have a clip.
				if (GameObject.Find("MainTrack").audio.clip != null && this.mainTrackPlaying)
				{
					GameObject.Find("MainTrack").audio.Play();
				}
				if (GameObject.Find("AddTrack1").audio.clip != null && this.extraTrack1Playing)
				{
					GameObject.Find("AddTrack1").audio.Play();
				}
				if (GameObject.Find("AddTrack2").audio.clip != null && this.extraTrack2Playing)
				{
					GameObject.Find("AddTrack2").audio.Play();
				}
				if (GameObject.Find("AddTrack3").audio.clip != null && this.extraTrack3Playing)
				{
					GameObject.Find("AddTrack3").audio.Play();
				}
				if (GameObject.Find("AddTrack4").audio.clip != null && this.extraTrack4Playing)
				{
					GameObject.Find("AddTrack4").audio.Play();
				}
			}
		}
		base.Stop();
	}
}
