/*
 * When the event plays, resolves its target object by stored name if no reference is assigned,
 * then checks it for a XaitCutComponent. Reload keeps the stored name in step with the assigned
 * object.
 */
using UnityEngine;

public class WalkingAreaCutEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;	
	public bool cutNewHole;
	
	public WalkingAreaCutEvent () {}
	
	public override void Reload()
	{
		if((obj) && (obj.name != null) && (obj.name != objName))
		{
			objName = obj.name;
		}
	}	

	private void Start () {
	}
	
	public override void Play ()
	{
		if(!muteEvent)
		{
			if(!obj)
			{
				obj = GameObject.Find(objName);
			}
			if(obj.GetComponent<XaitCutComponent>() != null)
			{
			}
		}
		
		base.Play();
	}
	
	public override void Stop ()
	{
		base.Stop();
	}
}
