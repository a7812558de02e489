// Stands for ScreenWipe, a community camera script of full-screen transitions, reached through
// its one instance ScreenWipe.use. Each transition takes its time, frame by frame in game time,
// and switches the cameras as the drawn one does. The picture it holds over the live one is drawn
// as a full-screen texture named after what it shows (the camera's name, or "Screen" for the held
// frame), behind the GUI as a camera's picture is, fading from opaque to clear; the curve, when it
// has keys, shapes that fade (0 to 1 over the transition).
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	public static ScreenWipe use;

	private Texture2D heldPicture;
	private float alpha;

	void Awake()
	{
		use = this;
	}

	void OnGUI()
	{
		// Behind every other GUI layer.
		GUI.depth = 1000;
		if (heldPicture != null && Event.current.type == EventType.Repaint)
		{
			GUI.color = new Color(1f, 1f, 1f, alpha);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), heldPicture);
			GUI.color = Color.white;
		}
	}

	/// <summary>
	/// Fades from cam1's picture to cam2's over time seconds: cam2 is switched on as the fade
	/// starts, cam1 off once it ends.
	/// </summary>
	public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time, AnimationCurve curve)
	{
		cam2.enabled = true;
		yield return StartCoroutine(Fade(cam1.name, time, curve));
		cam1.enabled = false;
	}

	/// <summary>
	/// Holds the finished frame of the screen and fades it out over time seconds, uncovering the
	/// live picture of the main camera, which may jump meanwhile. No camera is switched.
	/// </summary>
	public IEnumerator TeleportFade(float time, AnimationCurve curve)
	{
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(Fade("Screen", time, curve));
	}

	/// <summary>
	/// As TeleportFade, with the held picture taken from cam, which stays on and shows the live
	/// picture beneath.
	/// </summary>
	public IEnumerator TeleportFadePro(Camera cam, float time, AnimationCurve curve)
	{
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(Fade(cam.name, time, curve));
	}

	IEnumerator Fade(string picture, float time, AnimationCurve curve)
	{
		heldPicture = new Texture2D(1, 1);
		heldPicture.name = picture;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			alpha = 1f - (curve != null && curve.length > 0 ? curve.Evaluate(t / time) : t / time);
			yield return null;
		}
		heldPicture = null;
	}
}
