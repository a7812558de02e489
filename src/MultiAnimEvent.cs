using UnityEngine;
using Phoenix;
using Phoenix.Ui;

/// <summary>
/// Plays animNames[i] on the object named objectNames[i]. The arrays are paired by index, so
/// animNames needs at least as many entries as objectNames.
/// </summary>
public class MultiAnimEvent : GameEvent
{
	public bool muteEvent = false;
	
	public string[] objectNames;
	public string[] animNames;
	
	private int i;
	
	public override void Reload()
	{

		
	}
	
	public void Start()
	{
			
		
	}
	
	
	public override void Play()
	{
        if (!muteEvent)
        {
		    if (objectNames.Length > 0)
		    {
			    i = 0;
			    while (i < objectNames.Length)
			    {
				    GameObject.Find(objectNames[i]).animation.Play(animNames[i]);
				    i++;
			    }
		    }
		}
        base.Play();
	}
	
     // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        base.Stop();
    }


}
