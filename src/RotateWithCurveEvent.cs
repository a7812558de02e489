/*
 * Turns a character's yaw from its start angle toward a marker's yaw over the event's duration,
 * shaped by two animation curves. Play resolves the character and marker from context arguments,
 * references or stored names, records the start yaw and cross-fades to the character's locomotion
 * animation. UpdateState advances time each frame and sets the yaw either directly or by rotating
 * about the active foot's target. It reads LegAnimator on the character each frame, and
 * TurnAroundPivot when foot steps are used.
 */
using System;
using UnityEngine;

public class RotateWithCurveEvent : GameEvent
{
	public enum argsEnum
	{
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	}

	public bool muteEvent;

	public GameObject obj;

	public string objName;

	public RotateWithCurveEvent.argsEnum objArgument;

	public GameObject transformMarker;

	public string transformMarkerName;

	public RotateWithCurveEvent.argsEnum transformMarkerArgument;

	public AnimationCurve RotYWeightCurve;

	public AnimationCurve AddRotYWeightCurve;

	public float speed = 1f;

	public bool reverseRotationDirection;

	public bool useTargetFootSteps;

	private GameObject finalTargetObject;

	private Vector3 startRotation;

	private Vector3 tempPosition;

	private Vector3 tempRotation;

	private Vector3 previousRotation;

	private float finalRotationOffset;

	/// <summary>
	/// Read from LegAnimator each frame; 0 selects the left foot target and any other value the
	/// right.
	/// </summary>
	public int currentFoot;

	public float stepCount;

	private float currentTime;

	private float normalizedTime;

	private float totalTime;

	public override void Reload()
	{
		if (this.obj)
		{
			if (this.obj.name != null && this.obj.name != this.objName)
			{
				this.objName = this.obj.name;
			}
			if (this.transformMarker && this.transformMarker.name != null && this.transformMarker.name != this.transformMarkerName)
			{
				this.transformMarkerName = this.transformMarker.name;
			}
		}
	}

	public void Start()
	{
		if (!this.muteEvent && !this.obj)
		{
			this.obj = GameObject.Find(this.objName);
		}
	}

	public override void Play()
	{
		if (!this.muteEvent)
		{
			this.currentTime = 0f;
			// Total seconds come from the duration's whole seconds and Milliseconds part: 2 s and
			// 500 ms give 2.5.
			this.totalTime = (float)base.duration.Milliseconds;
			this.totalTime = this.totalTime / 1000f + (int)base.duration.TotalSeconds;
			if (!this.obj && this.objArgument.ToString().Equals("None"))
			{
				this.obj = GameObject.Find(this.objName);
			}
			// A context argument takes precedence over the reference and stored name, and its
			// value is written back into objName.
			if (!this.objArgument.ToString().Equals("None"))
			{
				this.objName = PosScript.GlobalContext.Get<string>(this.objArgument.ToString());
				this.obj = GameObject.Find(this.objName);
			}
			if (!this.obj)
			{
				Debug.LogWarning("Unable to set character for transform event " + base.gameObject.name + " in sequence " + this.transform.parent.name);
			}
			if (!this.transformMarker && this.transformMarkerArgument.ToString().Equals("None"))
			{
				this.transformMarker = GameObject.Find(this.transformMarkerName);
			}
			if (!this.transformMarkerArgument.ToString().Equals("None"))
			{
				this.transformMarker = GameObject.Find(PosScript.GlobalContext.Get<string>(this.transformMarkerArgument.ToString()));
			}
			if (!this.transformMarker)
			{
				Debug.LogWarning("Unable to find a destination marker for transform event " + base.gameObject.name + " in sequence " + this.transform.parent.name);
			}
			// A resume from pause keeps the start yaw from the first play, so the turn continues
			// along the same path.
			if (this.obj && this.transformMarker && !this.isPaused)
			{
				this.startRotation = this.obj.transform.localEulerAngles;
				if (this.obj.GetComponent<CharacterProperties>() != null && this.obj.GetComponent<CharacterProperties>().currentLocomotionGroup != null)
				{
					this.obj.animation.CrossFade(this.obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
				}
			}
		}
		base.Play();
	}

	public override void UpdateState()
	{
		if (!this.muteEvent && this.obj)
		{
			this.currentTime += Time.deltaTime;
			// Fraction of the duration elapsed, the input to both curves: 1.25 seconds into a 2.5
			// second event gives 0.5.
			this.normalizedTime = this.currentTime / this.totalTime;
			this.previousRotation = this.obj.transform.localEulerAngles;
			// With reverse set, 360 degrees is subtracted or added so the turn goes the long way
			// round: start 10 and marker 90 give a span of 90 - 360 - 10 = -280 instead of 80.
			if (this.transformMarker.transform.localEulerAngles.y > this.startRotation.y && this.reverseRotationDirection)
			{
				this.finalRotationOffset = -360f;
			}
			else if (this.transformMarker.transform.localEulerAngles.y < this.startRotation.y && this.reverseRotationDirection)
			{
				this.finalRotationOffset = 360f;
			}
			else
			{
				this.finalRotationOffset = 0f;
			}
			this.currentFoot = this.obj.GetComponent<LegAnimator>().currentActiveFoot;
			if (this.useTargetFootSteps)
			{
				if (this.currentFoot == 0)
				{
					this.finalTargetObject = this.obj.GetComponent<TurnAroundPivot>().targetFootLeft;
				}
				else
				{
					this.finalTargetObject = this.obj.GetComponent<TurnAroundPivot>().targetFootRight;
				}
			}
			// Yaw is the start plus the span scaled by the first curve, plus the second curve as a
			// direct offset in degrees: span -280 with curve values 0.5 and 0 gives 10 - 140 =
			// -130.
			this.tempRotation.y = this.startRotation.y + (this.transformMarker.transform.localEulerAngles.y + this.finalRotationOffset - this.startRotation.y) * this.RotYWeightCurve.Evaluate(this.normalizedTime) + this.AddRotYWeightCurve.Evaluate(this.normalizedTime);
			if (this.useTargetFootSteps)
			{
				// Rotates about the foot target by the change since the last frame, so the
				// character pivots around that foot rather than its own origin.
				this.obj.transform.RotateAround(this.finalTargetObject.transform.position, Vector3.up, this.tempRotation.y - this.previousRotation.y);
			}
			else
			{
				this.obj.transform.localEulerAngles = this.tempRotation;
			}
		}
	}

	public override void Stop()
	{
		base.Stop();
	}
}
