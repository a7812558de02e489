/*
 * A GameEvent that, when played, runs a local method named by methodName unless muteEvent is set.
 * Unknown names log an error.
 */
using UnityEngine;

public class PosMoeMethodLauncherEvent : GameEvent
{
	public bool muteEvent = false;
	public string methodName;
	
	#region GameEvent Functions
		override public void Reload() 
		{
			
		}
	#endregion		
	
	// Use this for initialization
	void Start ()
	{

	}
	
	override public void Play()
	{
		if(!muteEvent)
		{
			switch(methodName)
			{
				case "MethodTest1":
					MethodTest1();
					break;
				default:
					Debug.LogError("Can't find method with name: " + methodName);
					break;
			}
		}
		
		// The base playback runs in every case: muted, matched or unmatched.
		base.Play();
	}
	
	override public void Stop()
	{
		base.Stop();
	}
	
	void MethodTest1()
	{
		Debug.LogError("Yep this worked.  Playing : " + methodName);
	}
}
