/*
 * On Play, starts and/or stops the AudioSource on an object found by name; with both flags set, it
 * plays and then stops it in the same call.
 */
using UnityEngine;

public class AudioStartStopEvent : GameEvent
{
    public bool muteEvent;
    public GameObject audioObject;
    public string audioObjectName;
    public bool startAudio;
    public bool stopAudio;

    public override void Reload()
    {
        if (audioObject && audioObject.name != audioObjectName)
        {
            audioObjectName = audioObject.name;
        }
    }

	public void Start()
	{
		if (muteEvent == false && audioObjectName != null)
		{
			audioObject = GameObject.Find(audioObjectName);
		}
	}
    public override void Play()
    {
        if (muteEvent == false)
        {
            // Searches again only when the reference is empty and the name resolves.
            if (!audioObject && GameObject.Find(audioObjectName) != null)
            {
                audioObject = GameObject.Find(audioObjectName);
            }

            if (startAudio == true)
            {
                audioObject.GetComponent<AudioSource>().Play();
            }

            // Runs after any start, so a stop always wins when both flags are set.
            if (stopAudio == true)
            {
                audioObject.GetComponent<AudioSource>().Stop();
            }
        }

        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }
}
