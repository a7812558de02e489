// Stands for ScreenWipe, a community camera script of full-screen transitions, reached through
// its one instance ScreenWipe.use. Nothing is drawn here: each transition takes its time, frame
// by frame in game time, and switches the cameras as the drawn one does. The curve shapes the
// blend on screen and so has nothing to shape here.
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	public static ScreenWipe use;

	void Awake()
	{
		use = this;
	}

	/// <summary>
	/// Fades from cam1's picture to cam2's over time seconds: cam2 is switched on as the fade
	/// starts, cam1 off once it ends.
	/// </summary>
	public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time, AnimationCurve curve)
	{
		cam2.enabled = true;
		yield return StartCoroutine(Wait(time));
		cam1.enabled = false;
	}

	/// <summary>
	/// Holds the finished frame of the screen and fades it out over time seconds, uncovering the
	/// live picture of the main camera, which may jump meanwhile. No camera is switched.
	/// </summary>
	public IEnumerator TeleportFade(float time, AnimationCurve curve)
	{
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(Wait(time));
	}

	/// <summary>
	/// As TeleportFade, with the held picture taken from cam, which stays on and shows the live
	/// picture beneath.
	/// </summary>
	public IEnumerator TeleportFadePro(Camera cam, float time, AnimationCurve curve)
	{
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(Wait(time));
	}

	IEnumerator Wait(float time)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			yield return null;
		}
	}
}
