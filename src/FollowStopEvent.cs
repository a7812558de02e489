using UnityEngine;

/// <summary>
/// Clears the FollowBehavior target. This makes its Update return early and its LateUpdate stop
/// turning the character.
/// </summary>
public class FollowStopEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;                       // Obj we want to position
	public string objName;                       // Obj's name for multi-editing purposes
	
	public override void Reload()
	{	// Called when any properties are changed in the editor, but not while running
		if (obj!=null && obj.name!=objName) { objName = obj.name; }
	}
	
	/// <summary>
	/// Looks up the character by name when the sequence starts. Play also tries again if this finds
	/// nothing.
	/// </summary>
	public void Start()
	{
		if (!muteEvent && objName  != null)
		{
			obj = GameObject.Find(objName);
			
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			// If the first thing we hit before entering the sequence is this, we haven't found our object yet... so find it here
			if (!obj && GameObject.Find(objName) != null)
					obj = GameObject.Find(objName);
			
						
			if (obj && obj.GetComponent<FollowBehavior>() != null)
			{
				obj.GetComponent<FollowBehavior>().targetObject = null;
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
