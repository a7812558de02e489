/*
 * On Play, fades the FadeMultiplier of an audio object's VolumeSetter in or out with coroutines,
 * finding the object by its stored name. If both flags are set, the two coroutines run at the same
 * time and both write the multiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioFadeEvent : GameEvent
{

    public bool muteEvent;
    public GameObject audioObject;
    public string audioObjectName;
    public bool fadeIn;
    public bool fadeOut;

    public override void Reload()
    {
        // Keeps the name in step so the object can be found again after the reference is lost.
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
            // Searches again only when the reference is empty and the name exists in the scene.
            if (!audioObject && GameObject.Find(audioObjectName) != null)
            {
                audioObject = GameObject.Find(audioObjectName);
            }

            if (fadeIn == true)
            {
                StartCoroutine(FadeInAudio());
            }

            if (fadeOut == true)
            {
                StartCoroutine(FadeOutAudio());
            }
        }

        base.Play();
    }

    /// <summary>
    /// Starts at 0 and adds 0.1 every 0.2 s. Clamp01 stops it at exactly 1, which takes about two
    /// seconds.
    /// </summary>
    IEnumerator FadeInAudio()
    {
        audioObject.GetComponent<VolumeSetter>().FadeMultiplier = 0f;
        Debug.Log("Fading In Audio");

        while (audioObject.GetComponent<VolumeSetter>().FadeMultiplier < 1f)
        {
            audioObject.GetComponent<VolumeSetter>().FadeMultiplier = Mathf.Clamp01(audioObject.GetComponent<VolumeSetter>().FadeMultiplier + 0.1f);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Mirrors the fade-in, going from 1 down to 0 in steps of 0.1 every 0.2 s.
    /// </summary>
    IEnumerator FadeOutAudio()
    {
        audioObject.GetComponent<VolumeSetter>().FadeMultiplier = 1f;
        Debug.Log("Fading Out Audio");

        while (audioObject.GetComponent<VolumeSetter>().FadeMultiplier > 0f)
        {
            audioObject.GetComponent<VolumeSetter>().FadeMultiplier = Mathf.Clamp01(audioObject.GetComponent<VolumeSetter>().FadeMultiplier - 0.1f);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
