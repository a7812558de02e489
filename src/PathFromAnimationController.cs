/*
 * Loops one clip on obj by hand: elapsed time wraps at the clip length, timeCurve remaps its
 * normalized value, and each Update samples that pose, then disables the state so the pose changes
 * only here.
 */
using UnityEngine;

public class PathFromAnimationController : MonoBehaviour
{
	public bool muteEvent;
	public GameObject obj;
	public AnimationClip clip;
	public AnimationCurve timeCurve;
	public float duration;
	private float currentTime;
	private float normalizedTime;
	private float eyeTurnNormalizedTime;
	private float totalTime;

	public void Start()
	{
		if (!this.muteEvent)
		{
			this.currentTime = 0f;
		}
	}

	public void Update()
	{
		if (!this.muteEvent)
		{
			this.currentTime += Time.deltaTime;
			// Wrapping sets time to 0 instead of carrying the remainder over.
			if (this.currentTime > this.clip.length)
			{
				this.currentTime = 0f;
			}
			this.normalizedTime = this.currentTime / this.clip.length;
			this.obj.animation[this.clip.name].time = this.timeCurve.Evaluate(this.normalizedTime) * this.clip.length;
			this.obj.animation[this.clip.name].enabled = true;
			this.obj.animation[this.clip.name].weight = 1f;
			this.obj.animation.Sample();
			this.obj.animation[this.clip.name].enabled = false;
		}
	}

	public void Stop()
	{
	}
}
