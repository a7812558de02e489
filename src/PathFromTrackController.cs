/*
 * Drives a spawned vehicle along a chain of track objects, each holding an animated child
 * PathObject. Each Update advances currentTime by speed, samples the track clip at that time
 * remapped by timeCurve, and copies PathObject's pose onto the vehicle. It also blends chassis,
 * wheel and turn clips on the vehicle's own Animation. A state field (Running, Braking, Stopped)
 * reacts to a forward raycast and to pedestrians crossing at a traffic light. At the clip's end
 * the vehicle either destroys itself or continues on a random connected track, reading
 * PathFromTrackProperties of the current track and curves from the PathFromTrackVehicleCurveMaster
 * object.
 */
using System;
using UnityEngine;

public class PathFromTrackController : MonoBehaviour
{
	public enum vehicleStateEnum
	{
		None,
		Braking,
		Stopped,
		Starting,
		Running,
		BrakingLight
	}

	public bool muteEvent;
	public GameObject obj;
	public GameObject trackObj;
	public AnimationCurve timeCurve;
	public string clipName = "Take 001";
	public string acceleratingClipName = "AcceleratingStart";
	public string chassyDefaultClipName = "TrackBase";
	public string wheelClipName = "WheelsForward";
	public string wheelTurnClipName = "WheelsTurnRight";
	public string chassyTurnClipName = "ChassyTurnRight";
	public float wheelSpeedMultiplier = 1f;
	public PathFromTrackController.vehicleStateEnum vehicleState = PathFromTrackController.vehicleStateEnum.Running;
	public float currentSpeed = 4f;
	public float targetSpeed = 4f;
	private float normalizedAccelerationTime;
	/// <summary>
	/// Starting equal to accelerationTime means no speed ramp runs until braking or a restart sets
	/// currentAccelerationTime back to 0.
	/// </summary>
	private float currentAccelerationTime = 2f;
	private float accelerationTime = 2f;
	private float tempStartSpeed;
	private float tempEndSpeed;
	/// <summary>
	/// Pause held in Stopped before restarting; it is set to 0 after the first restart, so later
	/// stops restart on the next frame.
	/// </summary>
	private float delayTime = 1f;
	private float currentDelayTime;
	private float turnStartTime = 2f;
	private float currentTime;
	private float previousTime;
	private float normalizedTime;
	private float currentTurnStartTime;
	private float currentTurnAngle;
	private int randomSelection;
	private RaycastHit hit;

	public void Start()
	{
		if (!this.muteEvent)
		{
			// The track needs a child named PathObject; its animated pose is what the vehicle
			// copies each frame.
			this.trackObj = this.obj.transform.Find("PathObject").gameObject;
			this.currentTime = 0f;
			this.currentSpeed = this.targetSpeed;
			this.vehicleState = PathFromTrackController.vehicleStateEnum.Running;
		}
	}

	public void Update()
	{
		if (!this.muteEvent)
		{
			if (this.obj.GetComponent<PathFromTrackProperties>().isTurning)
			{
				this.FlasherRightStart();
			}
			else
			{
				this.FlasherRightStop();
			}
			if (this.obj.GetComponent<PathFromTrackProperties>().trafficLightObj)
			{
				// On a turning track with a pedestrian crossing at its light, a Running or
				// BrakingLight vehicle starts braking, ramping from currentSpeed to 0 over 1
				// second.
				if (this.obj.GetComponent<PathFromTrackProperties>().isTurning && this.obj.GetComponent<PathFromTrackProperties>().trafficLightObj.GetComponent<PathFromTrackTrafficLight>().characterIsCrossing && (this.vehicleState == PathFromTrackController.vehicleStateEnum.Running || this.vehicleState == PathFromTrackController.vehicleStateEnum.BrakingLight))
				{
					this.vehicleState = PathFromTrackController.vehicleStateEnum.Braking;
					this.currentAccelerationTime = 0f;
					this.accelerationTime = 1f;
					this.tempStartSpeed = this.currentSpeed;
					this.tempEndSpeed = 0f;
					this.breakingStart();
				}
				// While Stopped and that crossing is still flagged, Update returns before any
				// movement or sampling, so the vehicle holds its pose.
				if (this.obj.GetComponent<PathFromTrackProperties>().isTurning && this.obj.GetComponent<PathFromTrackProperties>().trafficLightObj.GetComponent<PathFromTrackTrafficLight>().characterIsCrossing && this.vehicleState == PathFromTrackController.vehicleStateEnum.Stopped)
				{
					return;
				}
			}
			// Forward ray of 3 units: a hit closer than 2 keeps a stopped vehicle waiting, and a
			// hit farther than 0.5 sends a Running or BrakingLight vehicle into Braking.
			if (Physics.Raycast(base.transform.position, base.transform.TransformDirection(Vector3.forward), out this.hit, 3f))
			{
				if ((double)this.hit.distance < 2.0 && this.vehicleState == PathFromTrackController.vehicleStateEnum.Stopped)
				{
					return;
				}
				if ((double)this.hit.distance > 0.5 && this.vehicleState == PathFromTrackController.vehicleStateEnum.Running)
				{
					this.vehicleState = PathFromTrackController.vehicleStateEnum.Braking;
					this.currentAccelerationTime = 0f;
					this.accelerationTime = 1f;
					this.tempStartSpeed = this.currentSpeed;
					this.tempEndSpeed = 0f;
					this.breakingStart();
				}
				if ((double)this.hit.distance > 0.5 && this.vehicleState == PathFromTrackController.vehicleStateEnum.BrakingLight)
				{
					this.vehicleState = PathFromTrackController.vehicleStateEnum.Braking;
					this.currentAccelerationTime = 0f;
					this.accelerationTime = 1f;
					this.tempStartSpeed = this.currentSpeed;
					this.tempEndSpeed = 0f;
					this.breakingStart();
				}
			}
			if (this.vehicleState == PathFromTrackController.vehicleStateEnum.Stopped)
			{
				// After delayTime seconds stopped, the vehicle turns Running and ramps from 0 to
				// targetSpeed over 2 seconds.
				this.currentDelayTime += Time.deltaTime;
				if ((double)this.currentDelayTime < (double)this.delayTime)
				{
					return;
				}
				this.vehicleState = PathFromTrackController.vehicleStateEnum.Running;
				this.delayTime = 0f;
				this.currentAccelerationTime = 0f;
				this.accelerationTime = 2f;
				this.tempStartSpeed = 0f;
				this.tempEndSpeed = this.targetSpeed;
			}
			if ((double)this.currentAccelerationTime < (double)this.accelerationTime)
			{
				this.currentAccelerationTime += Time.deltaTime;
				this.normalizedAccelerationTime = this.currentAccelerationTime / this.accelerationTime;
				// Speed is (end − start) × accelerationCurve, not start plus that: restarting from
				// 0 to 4 gives 4·curve, while braking from 4 to 0 gives −4·curve, a negative value
				// handled below.
				this.currentSpeed = (this.tempEndSpeed - this.tempStartSpeed) * GameObject.Find("PathFromTrackVehicleCurveMaster").GetComponent<PathFromTrackVehicleCurveMaster>().accelerationCurve.Evaluate(this.normalizedAccelerationTime);
			}
			if (this.currentSpeed >= 0f)
			{
				this.currentTime += Time.deltaTime * this.currentSpeed;
				this.breakingStop();
			}
			else
			{
				// A negative speed advances time by deltaTime × (1 − curve), e.g. braking from 4
				// with curve 0.5 gives speed −2 and an advance of 0.5·deltaTime, which reaches 0
				// at curve 1; tempStartSpeed must be nonzero.
				this.currentTime += Time.deltaTime - Time.deltaTime * (-this.currentSpeed / this.tempStartSpeed);
				this.breakingStart();
			}
			if (this.obj.GetComponent<PathFromTrackProperties>().isTurning)
			{
				// The turn ramp counts up to turnStartTime from the start of a turning track.
				if ((double)this.currentTurnStartTime < (double)this.turnStartTime)
				{
					this.currentTurnStartTime += Time.deltaTime;
				}
				// The track clip is first sampled at currentTime plus a fixed lead, moving
				// PathObject ahead; the angle between that pose and the vehicle's still-current
				// rotation measures how sharply the road turns.
				this.obj.animation[this.clipName].time = this.timeCurve.Evaluate((this.currentTime + 0.833333349f) / this.obj.animation[this.clipName].length) * this.obj.animation[this.clipName].length;
				this.obj.animation[this.clipName].enabled = true;
				this.obj.animation[this.clipName].weight = 1f;
				this.obj.animation.Sample();
				this.currentTurnAngle = Quaternion.Angle(this.trackObj.transform.rotation, base.transform.rotation);
				base.animation[this.wheelTurnClipName].blendMode = AnimationBlendMode.Additive;
				base.animation[this.wheelTurnClipName].layer = 15;
				base.animation[this.wheelTurnClipName].time = 1f;
				base.animation[this.wheelTurnClipName].enabled = true;
				// Turn weight is min(angle, 26)/26 times wheelStartTurningCurve at the ramp
				// fraction, e.g. 13° with the curve at 1 gives 0.5; additive layer 15 sits over
				// the chassis clip on layer 0 and the wheels on layer 10.
				base.animation[this.wheelTurnClipName].weight = Mathf.Min(this.currentTurnAngle, 26f) / 26f * GameObject.Find("PathFromTrackVehicleCurveMaster").GetComponent<PathFromTrackVehicleCurveMaster>().wheelStartTurningCurve.Evaluate(this.currentTurnStartTime / this.turnStartTime);
				base.animation[this.chassyTurnClipName].blendMode = AnimationBlendMode.Additive;
				base.animation[this.chassyTurnClipName].layer = 15;
				base.animation[this.chassyTurnClipName].time = 1f;
				base.animation[this.chassyTurnClipName].enabled = true;
				base.animation[this.chassyTurnClipName].weight = Mathf.Min(this.currentTurnAngle, 26f) / 26f * GameObject.Find("PathFromTrackVehicleCurveMaster").GetComponent<PathFromTrackVehicleCurveMaster>().wheelStartTurningCurve.Evaluate(this.currentTurnStartTime / this.turnStartTime);
			}
			// The chassis clip reuses the track clip's remapped time; the wheel clip instead
			// scales by its own length times wheelSpeedMultiplier.
			this.normalizedTime = this.currentTime / this.obj.animation[this.clipName].length;
			this.obj.animation[this.clipName].time = this.timeCurve.Evaluate(this.normalizedTime) * this.obj.animation[this.clipName].length;
			this.obj.animation[this.clipName].enabled = true;
			this.obj.animation[this.clipName].weight = 1f;
			base.animation[this.chassyDefaultClipName].time = this.timeCurve.Evaluate(this.normalizedTime) * this.obj.animation[this.clipName].length;
			base.animation[this.chassyDefaultClipName].enabled = true;
			base.animation[this.chassyDefaultClipName].weight = 1f;
			base.animation[this.chassyDefaultClipName].layer = 0;
			base.animation[this.wheelClipName].blendMode = AnimationBlendMode.Additive;
			base.animation[this.wheelClipName].layer = 10;
			base.animation[this.wheelClipName].time = this.timeCurve.Evaluate(this.normalizedTime) * base.animation[this.wheelClipName].length * this.wheelSpeedMultiplier;
			base.animation[this.wheelClipName].enabled = true;
			base.animation[this.wheelClipName].weight = 1f;
			// Both Animations are sampled once with all states enabled, then each state is
			// disabled so none advances on its own between frames.
			this.obj.animation.Sample();
			base.animation.Sample();
			this.obj.animation[this.clipName].enabled = false;
			base.animation[this.wheelClipName].enabled = false;
			base.animation[this.wheelTurnClipName].enabled = false;
			base.animation[this.chassyTurnClipName].enabled = false;
			base.animation[this.chassyDefaultClipName].enabled = false;
			// The vehicle copies PathObject's pose from the real-time sample, not the look-ahead
			// one.
			base.transform.position = this.trackObj.transform.position;
			base.transform.rotation = this.trackObj.transform.rotation;
			// Progress is handled when the track has no light, or the light's lightDirection
			// equals this track's trafficLightDirection and its lightState is not 2; otherwise
			// only breakingStart is called and the state is left as it is.
			if (!this.obj.GetComponent<PathFromTrackProperties>().hasTrafficLight || (this.obj.GetComponent<PathFromTrackProperties>().hasTrafficLight && this.obj.GetComponent<PathFromTrackProperties>().trafficLightObj.GetComponent<PathFromTrackTrafficLight>().lightDirection == this.obj.GetComponent<PathFromTrackProperties>().trafficLightDirection && this.obj.GetComponent<PathFromTrackProperties>().hasTrafficLight && this.obj.GetComponent<PathFromTrackProperties>().trafficLightObj.GetComponent<PathFromTrackTrafficLight>().lightState != 2))
			{
				// Time that did not advance this frame, as when braking reaches curve 1, marks the
				// vehicle Stopped.
				if ((double)this.currentTime == (double)this.previousTime)
				{
					this.vehicleState = PathFromTrackController.vehicleStateEnum.Stopped;
				}
				// The end comes once the remapped clip time reaches the clip length; continuing
				// needs a non-empty connectedTracks, and the new track starts from time 0 with the
				// turn ramp reset.
				if (this.obj.animation[this.clipName].time >= this.obj.animation[this.clipName].length)
				{
					if (this.obj.GetComponent<PathFromTrackProperties>().destroyOnCompletion)
					{
						UnityEngine.Object.Destroy(base.gameObject);
						return;
					}
					else
					{
						this.randomSelection = Mathf.RoundToInt(UnityEngine.Random.value * (float)(this.obj.GetComponent<PathFromTrackProperties>().connectedTracks.Length - 1));
						this.obj = this.obj.GetComponent<PathFromTrackProperties>().connectedTracks[this.randomSelection];
						this.trackObj = this.obj.transform.Find("PathObject").gameObject;
						this.currentTime = 0f;
						this.currentTurnStartTime = 0f;
					}
				}
			}
			else
			{
				this.breakingStart();
			}
			// Kept so the next frame can detect a stall.
			this.previousTime = this.currentTime;
		}
	}

	public void Stop()
	{
	}

	/// <summary>
	/// Same end-of-track choice as in Update, for callers outside this class.
	/// </summary>
	public void setNextDestination()
	{
		if (this.obj.GetComponent<PathFromTrackProperties>().destroyOnCompletion)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			this.randomSelection = Mathf.RoundToInt(UnityEngine.Random.value * (float)(this.obj.GetComponent<PathFromTrackProperties>().connectedTracks.Length - 1));
			this.obj = this.obj.GetComponent<PathFromTrackProperties>().connectedTracks[this.randomSelection];
			this.trackObj = this.obj.transform.Find("PathObject").gameObject;
			this.currentTime = 0f;
		}
	}

	private void breakingStart()
	{
	}

	private void breakingStop()
	{
	}

	private void FlasherRightStart()
	{
	}

	private void FlasherRightStop()
	{
	}
}
