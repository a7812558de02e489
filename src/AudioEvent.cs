/*
 * Plays this object's AudioSource as a timed event at the position of a marker object, which is
 * found by name or else replaced by the player. Reload sets duration from the clip length once for
 * each new clip and refreshes the marker. Play refuses to start again while alreadyPlaying is
 * true, and Stop clears that flag only for a source that does not loop. Play sets the volume to
 * the SFX volume alone, while UpdateState multiplies it by audioEventVolume.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class AudioEvent : GameEvent
{

    public bool muteEvent;
    public AudioSource source;
    [SerializeField]
    public Guid lineUuid;
    public float audioEventVolume = 1.0f;
    /// <summary>
    /// Cleared when the clip changes, so Reload recomputes duration once for each clip.
    /// </summary>
    public bool timeSet;
    public GameObject marker;
    public string markerName;
    private bool alreadyPlaying;

    private AudioClip lastAudioClip;

    public override void Reload()
    {
        // Compares against the last clip timed, so that assigning a new clip triggers a new
        // duration.
        if (source.clip != null)
        {
            if (lastAudioClip != source.clip)
                timeSet = false;
        }

        if (source.clip != null)
        {
            if (!timeSet)
            {
                lastAudioClip = source.clip;
                timeSet = true;
                duration = TimeSpan.Parse(TimeSpan.FromSeconds(source.clip.length).ToString());
            }
        }
        if (marker && marker.name != markerName)
        {
            markerName = marker.name;
        }
        // A stored name is searched for, and the search may return null; with no name, the player
        // is used.
        if (markerName != null)
        {
            marker = GameObject.Find(markerName);
        }
        else
        {
            marker = PosGuiLayers.FindPlayer();
        }
    }

    public override void Play()
    {
        if (muteEvent == false && alreadyPlaying == false)
        {
            alreadyPlaying = true;
            if (markerName != null)
            {
                marker = GameObject.Find(markerName);
            }
            else
            {
                marker = PosGuiLayers.FindPlayer();
            }

            // Falls back to the player when the named marker is not in the scene.
            if (!marker)
            {
                marker = PosGuiLayers.FindPlayer();
            }

            // Moves this object to the marker so that the source plays from that spot.
            transform.position = marker.transform.position;
            if (source)
            {
                source.volume = PosPrefsManager.GetFullSFXVolume();
                source.Play();
            }
        }

        base.Play();
    }

    public override void Pause()
    {
        if (source)
            source.Pause();
        base.Pause();
    }

    public void SkipSequence()
    {
        Stop();
    }



    public override void UpdateState()
    {
        AudioSource tempAudio = gameObject.GetComponent<AudioSource>();
        if (tempAudio != null)
            tempAudio.volume = PosPrefsManager.GetFullSFXVolume() * audioEventVolume;
    }

    public override void Stop()
    {
        if (muteEvent == false && source)
        {
            // A looping source keeps playing and alreadyPlaying stays true, so further Play calls
            // do nothing.
            if (source.loop == false)
            {
                source.Stop();
                alreadyPlaying = false;
            }
        }
        base.Stop();
    }

    public override void Rewind()
    {
        // base.Rewind is reached only for a source that does not loop.
        if (source)
        {
            if (source.loop == false)
            {
                source.Stop();
                base.Rewind();
            }
        }
    }

    void Start()
    {
        if (muteEvent == false)
        {
            // The source on this GameObject replaces the one assigned in the inspector; when
            // muted, the assigned one is kept.
            source = GetComponent<AudioSource>();
        }
    }
}
