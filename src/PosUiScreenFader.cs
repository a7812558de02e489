/*
 * Draws a full-screen tinted overlay whose alpha moves between 0 and maxAlpha at a rate set by the
 * duration. FadeIn starts at maxAlpha and Update lowers alpha toward 0. FadeOut starts at 0 and
 * Update raises it toward maxAlpha. Each OnGUI writes the color and current alpha into a 1x1
 * texture and stretches it over the screen. A duration of zero or less jumps straight to the end
 * state.
 */
using UnityEngine;

public class PosUiScreenFader : MonoBehaviour, Phoenix.Ui.IScreenFader
{
	private static PosUiScreenFader posUiScreenFader;
	private bool isInitialized;
	private bool fadingIn = true;
	private Texture2D fadeTexture;
	private Color color = Color.black;
	private float alpha;
	private float maxAlpha = 1f;
	private float durationInSeconds = 1f;

	public static PosUiScreenFader Create()
	{
		if (posUiScreenFader == null)
		{
			posUiScreenFader = PosGuiLayers.CreateGUILayer<PosUiScreenFader>("Melnoro Online Studios Screen Fader");
		}
		return posUiScreenFader;
	}

	public static bool IsScreenFadingOut()
	{
		if (posUiScreenFader != null)
		{
			return (posUiScreenFader.alpha != (1f - posUiScreenFader.maxAlpha));
		}
		return false;
	}
	
	public void OnGUI()
	{
		// At -4 this overlay is drawn in front of layers with a higher depth, such as the
		// inventory window at -1.
		GUI.depth = -4;
		if ((!this.isInitialized))
		{
			this.fadeTexture = new Texture2D(1, 1);
			this.fadeTexture.wrapMode = TextureWrapMode.Repeat;
			this.isInitialized = true;
		}
		// Alpha is clamped here too, because a Fade call may have lowered maxAlpha since the last
		// Update.
		this.alpha = Mathf.Clamp(this.alpha, 0f, this.maxAlpha);
		this.fadeTexture.SetPixel(0, 0, new Color(this.color.r, this.color.g, this.color.b, this.alpha));
		this.fadeTexture.Apply();
		// At alpha 0 nothing is drawn, though the texture is still updated.
		if (this.alpha > 0f)
		{
			GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.fadeTexture);
		}
	}
	
	public void Update()
	{
		// When the duration is zero or less, Update leaves alpha alone, because the Fade methods
		// have already set the final value.
		if (this.durationInSeconds > 0f)
		{
			if (this.fadingIn)
			{
				if (this.alpha > 0f)
				{
					// Alpha changes by 1/duration per second, so a full 0–1 fade takes the
					// duration; with maxAlpha 0.5 and 2 seconds, alpha reaches 0.5 after 1 second.
					this.alpha -= Time.deltaTime * (1f / this.durationInSeconds);
				}
			}
			else if (this.alpha < this.maxAlpha)
			{
				this.alpha += Time.deltaTime * (1f / this.durationInSeconds);
			}
			this.alpha = Mathf.Clamp(this.alpha, 0f, this.maxAlpha);
		}
	}
	
	public void FadeIn()
	{
		this.FadeIn(Color.black, 1f);
	}
	
	public void FadeOut()
	{
		this.FadeOut(Color.black, 1f);
	}
	
	public void FadeIn(Color color)
	{
		this.FadeIn(color, 1f);
	}
	
	public void FadeOut(Color color)
	{
		this.FadeOut(color, 1f);
	}
	
	public void FadeIn(float durationInSeconds)
	{
		this.FadeIn(Color.black, durationInSeconds);
	}
	
	public void FadeOut(float durationInSeconds)
	{
		this.FadeOut(Color.black, durationInSeconds);
	}
	
	public void FadeIn(Color color, float durationInSeconds)
	{
		this.FadeIn(color, durationInSeconds, 1f);
	}
	
	public void FadeOut(Color color, float durationInSeconds)
	{
		this.FadeOut(color, durationInSeconds, 1f);
	}
	
	public void FadeIn(Color color, float durationInSeconds, float maxAlpha)
	{
		this.color = color;
		this.durationInSeconds = durationInSeconds;
		this.maxAlpha = maxAlpha;
		if (durationInSeconds > 0f)
		{
			this.alpha = maxAlpha;
		}
		else
		{
			this.alpha = 0f;
		}
		this.fadingIn = true;
	}
	
	public void FadeOut(Color color, float durationInSeconds, float maxAlpha)
	{
		this.color = color;
		this.durationInSeconds = durationInSeconds;
		this.maxAlpha = maxAlpha;
		if (durationInSeconds > 0f)
		{
			this.alpha = 0f;
		}
		else
		{
			this.alpha = maxAlpha;
		}
		this.fadingIn = false;
	}
	
	public bool IsFadedIn()
	{
		// The exact comparisons work because the clamp sets alpha to exactly 0 or maxAlpha once a
		// fade finishes.
		return (this.alpha == 0f);
	}
	
	public bool IsFadedOut()
	{
		return (this.alpha == maxAlpha);
	}
}
