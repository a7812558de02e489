/*
 * Slides a target object in a straight line from where it stands at Play to a marker's position,
 * over the event's duration. The object and marker come from references, from stored names, or
 * from a name read from PosScript.GlobalContext under the key named by the chosen argsEnum member.
 * Play records the start and offset, and UpdateState places the object each tick from the elapsed
 * time.
 */
using UnityEngine;

public class TransformEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public argsEnum objArgument;
	public GameObject transformMarker;
	public string transformMarkerName;	
	public argsEnum transformMarkerArgument;    
	public Vector3 tmp = new Vector3(0,0,0);
	public Vector3 destination;
	private Vector3 startPosition;
	private Vector3 distance;
	
	public TransformEvent () {}
	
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
			// With an argument chosen, the name is read and looked up on every Play, replacing any
			// assigned object. With None, an assigned object is kept.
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
			// The start and offset are captured only when not resuming from a pause, so a resumed
			// move keeps its original path. Later movement of the marker is not followed.
			if((obj) && (transformMarker) && (isPaused == false))
			{
				startPosition = obj.transform.position;	
				distance = transformMarker.transform.position - startPosition;
			}
		}
		
		base.Play();
	}
	
	public override void UpdateState ()
	{
		if(!muteEvent)
		{
			// Example: start (0,0,0), marker (10,0,0), duration 2000 ms and time 500 ms give a
			// fraction of 0.25 and the position (2.5,0,0). From 2000 ms on, the object sits
			// exactly on the marker.
			if((obj) && (time.TotalMilliseconds > 0))
			{
				if(time >= duration)
				{
					obj.transform.position = startPosition + distance;
				} else if(time < duration)
				{
					obj.transform.position = startPosition + distance * (float)(time.TotalMilliseconds / duration.TotalMilliseconds);
				}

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
