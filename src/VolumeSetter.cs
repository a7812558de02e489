/*
 * Caches this object's AudioSource at start and sets the volume to full. The method is virtual, so
 * a subclass can replace the volume rule.
 */
using UnityEngine;

public class VolumeSetter : MonoBehaviour {
	
	public bool Mute;
	protected float CurrentAudioVolume;
	protected AudioSource audioSource;
	public float FadeMultiplier = 1.0f;

	public void Start () {
		audioSource = gameObject.GetComponent<AudioSource>();
		UpdateAudioVolume();
	}
	
	public virtual void UpdateAudioVolume()
	{
		CurrentAudioVolume = 1.0f;
	}
}
