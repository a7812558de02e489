/*
 * Pressing P runs ScreenWipe.use.CrossFadePro between two cameras, reversing their argument order
 * each time, and ignores presses while a fade is still running.
 */
using UnityEngine;
using System.Collections;

public class ScreenWipeCrossFadePro : MonoBehaviour {
	
	public Camera  camera1;
	public Camera  camera2;
	
	public float   fadeTime = 2.0f;
	public AnimationCurve curve;
	
	bool inProgress = false;
	bool swap = false;
	
	void Start() {
	}
	
	void Update() {
		if(Input.GetKeyDown("p")) {
			StartCoroutine(DoFade());
		}
	}
	
	System.Collections.IEnumerator DoFade() {
		if(inProgress) {
			yield break;
		}
		inProgress = true;
		// The first press passes camera1 then camera2, and the next press reverses them.
		swap = !swap;
		yield return StartCoroutine(ScreenWipe.use.CrossFadePro(swap? camera1: camera2, swap? camera2: camera1, fadeTime, curve));
		inProgress = false;
	}
}
