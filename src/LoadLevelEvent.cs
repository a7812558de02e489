/*
 * Switches to another scene. Play records the previous and next scene names in the global context,
 * schedules LoadNewLevel one second later, optionally starts a fade to black and optionally
 * silences the music group. LoadNewLevel clears the extra-sequence flag before asking the UI layer
 * to load levelName.
 */
using Phoenix.LogicManager;
using Phoenix.Ui;
using UnityEngine;

public class LoadLevelEvent : GameEvent
{
	public bool muteEvent = false;
	public string levelName;
    public bool noFade = false;
    public bool stopMusicGroup = false;
    public bool immediateLoad = false;
	public void Start()
	{
	}

    public void StartFade()
    {
        var im = LogicManager.InterfaceManager;
        im.ScreenFader.FadeOut(Color.black, 1);
    }
	
	public override void Play()
	{
        if (!muteEvent)
        {
            // Application.loadedLevelName still names the current scene here, because the load
            // itself is only scheduled below.
            PosScript.GlobalContext.Set("PreviousScene", Application.loadedLevelName);
		    PosScript.GlobalContext.Set("CurrentScene", levelName);

            if (!immediateLoad)
            {
                // Invoke finds the method by its name string, so renaming LoadNewLevel breaks the
                // scheduled load without a compile error.
                Invoke("LoadNewLevel", 1);
            }
            else
            {
                Invoke("LoadNewLevel", 1);
            }
            if (!noFade)
		    {
			    StartFade();
		    }
            if (stopMusicGroup)
            {
                // If MusicGroup exists, each of its five named tracks must also exist with an
                // AudioSource, since every lookup below is dereferenced directly. Clearing
                // playOnAwake keeps the tracks from starting on their own when their objects are
                // next activated.
                if (GameObject.Find("MusicGroup") != null)
                {
                    GameObject.Find("MusicGroup/MainTrack").audio.Stop();
                    GameObject.Find("MusicGroup/AddTrack1").audio.Stop();
                    GameObject.Find("MusicGroup/AddTrack2").audio.Stop();
                    GameObject.Find("MusicGroup/AddTrack3").audio.Stop();
                    GameObject.Find("MusicGroup/AddTrack4").audio.Stop();
                    
                    GameObject.Find("MusicGroup/MainTrack").audio.playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack1").audio.playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack2").audio.playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack3").audio.playOnAwake = false;
                    GameObject.Find("MusicGroup/AddTrack4").audio.playOnAwake = false;
                }
            }
        }
	    base.Play();
	}

    public void LoadNewLevel()
    {
        PosGuiLayers.ExtraSequencePlaying = false;
        PosUI.LoadLevel(levelName, false);
    }
    
     // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        base.Stop();
    }

}
