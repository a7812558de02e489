/*
 * Marker read by HeadLookNoticeTarget, which checks its levelOfInterest and, when above zero, its
 * range.
 */
using UnityEngine;

public class HeadLookObjectOfInterest : MonoBehaviour {
	public bool mute;
	
	public float levelOfInterest;
	
	public float range = 0.0f;

	public void Reload() {
	}
	
	void Start() {
	}
	
	void LateUpdate() {
	}
	
}
