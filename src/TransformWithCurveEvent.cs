/*
 * Moves a target object toward a marker over the event's duration, shaping each position axis and
 * the Y rotation with its own AnimationCurve. Play resolves the object and marker from references,
 * from stored names, or from a name read from PosScript.GlobalContext under the chosen argsEnum
 * key. On a fresh start, Play records the starting position and local angles and cross-fades the
 * character's current locomotion animation. UpdateState then advances its own clock by frame time
 * and evaluates the curves at the fraction of the duration elapsed.
 */
using UnityEngine;

public class TransformWithCurveEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public argsEnum objArgument;
	public GameObject transformMarker;
	public string transformMarkerName;	
	public argsEnum transformMarkerArgument;    
	public Vector3 tmp = new Vector3(0,0,0);
	public AnimationCurve TrnXWeightCurve;
	public AnimationCurve TrnYWeightCurve;
	public AnimationCurve TrnZWeightCurve;
	public AnimationCurve RotYWeightCurve;
	public AnimationCurve AddRotYWeightCurve;
	/// <summary>
	/// Shifts the target Y angle by 360 so the turn goes the other way around; see UpdateState.
	/// </summary>
	public bool reverseRotationDirection;
	public Vector3 destination;
	// Hide anything below here from the inspector
	[HideInInspector]
	public Vector3 startPosition;
	[HideInInspector]
	public Vector3 startRotation;
	[HideInInspector]
	public Vector3 tempPosition;
	[HideInInspector]
	public Vector3 tempRotation;
	[HideInInspector]
	public float finalRotationOffset;
	[HideInInspector]
	public Vector3 distance;
	[HideInInspector]
	public float currentTime;
	[HideInInspector]
	public float normalizedTime;
	[HideInInspector]
	public float totalTime;
	
	public TransformWithCurveEvent () {}
	
	public override void Reload()
	{
		if(obj)
		{
			if((obj.name != null) && (obj.name != objName))
			{
				objName = obj.name;
			}
			if((transformMarker) && (transformMarker.name != null) && (transformMarker.name != transformMarkerName))
			{
				transformMarkerName = transformMarker.name;
			}			
		}
	}
	
	public void Start () {
		if(!muteEvent)
		{
			if(!obj)
			{
				obj = GameObject.Find(objName);
			}
		}
	}
	
	public override void Play ()
	{
		if(!muteEvent)
		{
			// A fresh Play restarts the clock at zero. Resuming from a pause keeps currentTime,
			// and it also keeps the start pose recorded below.
			if(isPaused == false)
			{
				currentTime = 0.0f;
			}
			// Duration in seconds, minutes included; 1 min 2.5 s gives 62.5.
			totalTime = (float)this.duration.TotalSeconds;
			if((!obj) && (objArgument.ToString().Equals("None")))
			{
				obj = GameObject.Find(objName);
			}
			if(!objArgument.ToString().Equals("None"))
			{
				objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
				obj = GameObject.Find(objName);
			}
			if(!obj)
			{
				Debug.LogWarning("Unable to set character for transform event " + this.gameObject.name +  " in sequence " + this.transform.parent.name);
			}
			
			if((!transformMarker) && (transformMarkerArgument.ToString().Equals("None")))
			{
				transformMarker = GameObject.Find(transformMarkerName);
			}
			if(!transformMarkerArgument.ToString().Equals("None"))
			{
				transformMarker = GameObject.Find(PosScript.GlobalContext.Get<string>(transformMarkerArgument.ToString()));
			}
			if(!transformMarker)
			{
				Debug.LogWarning("Unable to find a destination marker for transform event " + this.gameObject.name + " in sequence " + this.transform.parent.name);
			}
			if((obj) && (transformMarker) && (isPaused == false))
			{
				startPosition = obj.transform.position;	
				startRotation = obj.transform.localEulerAngles;
				distance = transformMarker.transform.position - startPosition;
				if((obj.GetComponent<CharacterProperties>() != null) && (obj.GetComponent<CharacterProperties>().currentLocomotionGroup != null))
				{
					obj.animation.CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
				}
			}
		}
		
		base.Play();
	}
	
	public override void UpdateState ()
	{
		if(!muteEvent)
		{
			if((obj) && (transformMarker))
			{
				// The clock uses frame time, not the event's time value, and keeps growing past
				// totalTime. Once normalizedTime exceeds 1, the curves alone decide the pose.
				currentTime += Time.deltaTime;
				normalizedTime = currentTime/totalTime;
			
				// The marker's position is read every frame, so the object follows a marker that
				// moves. A curve value of 1 puts that axis on the marker, and 0 leaves it at the
				// start.
				tempPosition.x = startPosition.x + (transformMarker.transform.position.x - startPosition.x) * TrnXWeightCurve.Evaluate(normalizedTime);
				tempPosition.y = startPosition.y + (transformMarker.transform.position.y - startPosition.y) * TrnYWeightCurve.Evaluate(normalizedTime);
				tempPosition.z = startPosition.z + (transformMarker.transform.position.z - startPosition.z) * TrnZWeightCurve.Evaluate(normalizedTime);
			
				// Example: start Y is 10 and marker Y is 350. Without reversing, the offset is 0
				// and the turn spans 340 degrees. With reversing, the marker angle is larger, so
				// the offset is -360, the target becomes -10, and the turn spans 20 degrees.
				if((transformMarker.transform.localEulerAngles.y > startRotation.y) && (reverseRotationDirection == true))
				{
					finalRotationOffset = -360;
				}
				else if((transformMarker.transform.localEulerAngles.y < startRotation.y) && (reverseRotationDirection == true))
				{
					finalRotationOffset = 360;
				}
				else
				{
					finalRotationOffset = 0;
				}
			
				// AddRotYWeightCurve is added directly in degrees on top of the weighted turn.
				// Only Y is computed here; the X and Z of tempRotation are written to the object
				// as they stand.
				tempRotation.y = startRotation.y + (transformMarker.transform.localEulerAngles.y + finalRotationOffset - startRotation.y) * RotYWeightCurve.Evaluate(normalizedTime) + AddRotYWeightCurve.Evaluate(normalizedTime);
				
				obj.transform.position = tempPosition;
				obj.transform.localEulerAngles = tempRotation;
				
			}	
		}		
	}	
	
	public override void Stop ()
	{
		base.Stop();
	}
	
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
}
