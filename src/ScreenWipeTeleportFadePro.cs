/*
 * Pressing J, or calling DoFade, runs ScreenWipe.use.TeleportFadePro on camera1, and inProgress
 * ignores further calls until that coroutine completes.
 */
using UnityEngine;
using System.Collections;

public class ScreenWipeTeleportFadePro : MonoBehaviour {
	
	public Camera  camera1;
	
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
		yield return StartCoroutine(ScreenWipe.use.TeleportFadePro(camera1, fadeTime, curve));
		inProgress = false;
	}
	
	/// <summary>
	/// Deactivating the GameObject stops its coroutines before inProgress is cleared, so it is
	/// reset here or later fades would never start.
	/// </summary>
	void OnDisable() {
		inProgress = false;
	}
}
