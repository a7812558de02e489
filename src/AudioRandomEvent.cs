/*
 * On Play, picks one clip at random, moves this object to a marker or to the player, and plays the
 * clip once at the SFX volume times volume. The alreadyPlaying flag blocks a second pick until a
 * Stop on a source that does not loop.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class AudioRandomEvent : GameEvent
{

    public bool muteEvent;
    public AudioClip[] randomAudioClips;
    public float volume = 1.0f;
    public GameObject marker;
    public string markerName;
    private bool alreadyPlaying;

    private AudioClip audioToPlay;
    private int randomClip;

    public override void Reload()
    {
        // Keeps markerName in step with the assigned marker. Unlike AudioEvent, this has no
        // fallback to the player here.
        if (marker && marker.name != markerName)
        {
            markerName = marker.name;
        }
        if (markerName != null)
        {
            marker = GameObject.Find(markerName);
        }
    }

	public override void Play()
	{
        if (muteEvent == false && alreadyPlaying == false)
        {
            alreadyPlaying = true;
            // The integer overload of Range excludes the maximum. Example: 3 clips give index 0, 1
            // or 2.
            randomClip = UnityEngine.Random.Range(0, randomAudioClips.Length);
            audioToPlay = randomAudioClips[randomClip];
            if (markerName != null)
            {
                marker = GameObject.Find(markerName);
            }
            else
            {
                marker = PosGuiLayers.FindPlayer();
            }

            // Falls back to the player when the named marker is missing.
            if (!marker)
            {
                marker = PosGuiLayers.FindPlayer();
            }

            transform.position = marker.transform.position;
            GetComponent<AudioSource>().volume = PosPrefsManager.GetFullSFXVolume() * volume;
            // PlayOneShot plays the chosen clip without replacing the source's own clip.
            GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        }

        base.Play();
	}

    public override void Pause()
    {
        GetComponent<AudioSource>().Pause();
        base.Pause();
    }

    public void SkipSequence()
    {
        Stop();
    }

    public override void Stop()
    {
        if (muteEvent == false && GetComponent<AudioSource>() != null)
        {
            if (GetComponent<AudioSource>().loop == false)
            {
                GetComponent<AudioSource>().Stop();
                // alreadyPlaying is cleared only on this path, so a looping source blocks later
                // plays.
                alreadyPlaying = false;
            }
        }
        base.Stop();
    }

    public override void Rewind()
    {
        if (GetComponent<AudioSource>() != null)
        {
            if (GetComponent<AudioSource>().loop == false)
            {
                GetComponent<AudioSource>().Stop();
                base.Rewind();
            }
        }
    }
}
