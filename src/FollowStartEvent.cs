using UnityEngine;

/// <summary>
/// Makes obj's FollowBehavior start following followTarget.
/// </summary>
public class FollowStartEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;                       // Obj we want to position
	public string objName;                       // Obj's name for multi-editing purposes
	public GameObject followTarget;              // The target the obj will follow
	public string followTargetName;              // followTarget's name for multi-editing purposes
	
	public override void Reload()
	{	// Called when any properties are changed in the editor, but not while running
		if (obj!=null && obj.name!=objName) { objName = obj.name; }
		if (followTarget!=null && followTarget.name!=followTargetName) { followTargetName = followTarget.name; }
	}
	
	/// <summary>
	/// Looks up both objects by name when the sequence starts, because the references may be empty
	/// at that point.
	/// </summary>
	public void Start()
	{
		if (!muteEvent)
		{
			if (objName != null) { obj = GameObject.Find(objName); }
            if (followTargetName != null ) { followTarget = GameObject.Find(followTargetName); }
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			// If the first thing we hit before entering the sequence is this, we haven't found our object yet... so find it here
			if (!obj && GameObject.Find(objName) != null)
				obj = GameObject.Find(objName);
			
						
			if (!followTarget && followTargetName != null && GameObject.Find(followTargetName) != null)
				followTarget = GameObject.Find(followTargetName);
			
			// Both obj and followTarget are looked up again at this point. The target is only
			// assigned once followTarget has been found.
			if (obj && followTarget && obj.GetComponent<FollowBehavior>() != null)
			{
                obj.GetComponent<FollowBehavior>().targetObject = followTarget.transform;
            }
		}
		
		// Kick off the game event
		base.Play();
	}
	
	public override void Stop()
	{

		base.Stop();
	} // End Stop

 
}
