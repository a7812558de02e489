/*
 * Pressing J, or calling DoFade from elsewhere, runs ScreenWipe.use.TeleportFade, and inProgress
 * blocks further calls until that coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class ScreenWipeTeleportFade : MonoBehaviour {
	
	public float   fadeTime = 2.0f;
	public AnimationCurve curve;
	
	bool inProgress = false;
	bool swap = false;
	
	void Update() {
		if(Input.GetKeyDown("j")) {
			DoFade();
		}
	}
	
	public void DoFade() {
		if(inProgress) {
			return;
		}
		inProgress = true;
		swap = !swap;
		StartCoroutine(FadeRoutine());
	}
	
	private IEnumerator FadeRoutine() {
		yield return StartCoroutine(ScreenWipe.use.TeleportFade(fadeTime, curve));
		inProgress = false;
	}
	
	/// <summary>
	/// Deactivating the GameObject stops its coroutines, so without this reset DoFade would stay
	/// blocked.
	/// </summary>
	void OnDisable() {
		inProgress = false;
	}
}
