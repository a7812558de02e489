using UnityEngine;

/// <summary>
/// Moves a speaking character's mouth with its voice: the weight of the "LipsyncMouthOpen"
/// animation state follows the loudness of the character's AudioSource while it plays, and falls
/// back to closed when it is silent. DialogEvent enables the state for a line and sets
/// currentWeight; LipsyncEvent changes volume and mouthBlendSpeed for a while.
/// </summary>
public class Lipsync : MonoBehaviour
{
	/// <summary>
	/// Gain from the voice level to the mouth opening; the opening is capped at fully open.
	/// </summary>
	public float volume = 10f;
	
	/// <summary>
	/// How fast the mouth follows the voice: each frame it closes deltaTime times this share of
	/// the gap (all of it at once when that reaches 1).
	/// </summary>
	public float mouthBlendSpeed = 10f;
	
	/// <summary>
	/// The widest the mouth opens for the current line (DialogEvent's lipsyncWeight).
	/// </summary>
	public float currentWeight = 1f;
	
	private float mouthWeight;
	
	void Update()
	{
		if (animation == null || animation["LipsyncMouthOpen"] == null)
		{
			return;
		}
		
		// The voice level is the source's volume while its clip plays.
		float voiceLevel = 0f;
		if (audio != null && audio.isPlaying)
		{
			voiceLevel = audio.volume;
		}
		
		float targetWeight = Mathf.Clamp01(voiceLevel * volume) * currentWeight;
		mouthWeight = Mathf.Lerp(mouthWeight, targetWeight, Mathf.Clamp01(Time.deltaTime * mouthBlendSpeed));
		animation["LipsyncMouthOpen"].weight = mouthWeight;
	}
}
