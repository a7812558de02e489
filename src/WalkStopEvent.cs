/*
 * Stops a character's movement when the event plays. If no object is assigned, it is looked up by
 * its stored name, and StopEntity is called on its XaitMoveComponent when one is present.
 */
using UnityEngine;

public class WalkStopEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;	
	
	public WalkStopEvent () {}
	
	public override void Reload()
	{
		if((obj) && (obj.name != null) && (obj.name != objName))
		{
			objName = obj.name;
		}
	}
	
	public override void Play ()
	{
		if(!muteEvent)
		{
			if(!obj)
			{
				obj = GameObject.Find(objName);
			}	
			if(obj.GetComponent<XaitMoveComponent>() != null)
			{
				obj.GetComponent<XaitMoveComponent>().StopEntity();
			}					
		}
		
		base.Play();
	}
	
	public override void Stop ()
	{
		base.Stop();
	}
}
