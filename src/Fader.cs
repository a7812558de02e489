using UnityEngine;

/// <summary>
/// An alpha that fades an OnGUI window between hidden (0) and shown (1) at a steady rate, a full
/// fade taking the given seconds of real time, so it also runs while the game is paused. It
/// starts hidden. SetupAlpha applies the alpha to GUI.color before the window draws, and
/// ResetAlpha restores the colour afterwards.
/// </summary>
public class Fader
{
	private float seconds;
	private float startAlpha;
	private float targetAlpha;
	private float startTime;
	private Color savedColor;
	
	public Fader(float seconds)
	{
		this.seconds = seconds;
	}
	
	/// <summary>
	/// True from Hide until the next Show, so also while fully hidden.
	/// </summary>
	public bool Hiding
	{
		get
		{
			return targetAlpha == 0f;
		}
	}
	
	/// <summary>
	/// Fades in from the current alpha.
	/// </summary>
	public void Show()
	{
		StartFade(1f);
	}
	
	/// <summary>
	/// Fades out from the current alpha.
	/// </summary>
	public void Hide()
	{
		StartFade(0f);
	}
	
	/// <summary>
	/// Returns false, leaving GUI.color alone, while fully hidden; otherwise multiplies the alpha
	/// of GUI.color by the current alpha and returns true, and ResetAlpha must follow.
	/// </summary>
	public bool SetupAlpha()
	{
		float alpha = CurrentAlpha();
		if (alpha <= 0f)
		{
			return false;
		}
		savedColor = GUI.color;
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, savedColor.a * alpha);
		return true;
	}
	
	public void ResetAlpha()
	{
		GUI.color = savedColor;
	}
	
	private void StartFade(float target)
	{
		startAlpha = CurrentAlpha();
		startTime = Time.realtimeSinceStartup;
		targetAlpha = target;
	}
	
	private float CurrentAlpha()
	{
		if (seconds <= 0f)
		{
			return targetAlpha;
		}
		return Mathf.MoveTowards(startAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime) / seconds);
	}
}
