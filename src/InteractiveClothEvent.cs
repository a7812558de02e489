using UnityEngine;
using Phoenix;
using Phoenix.Ui;

/// <summary>
/// Turns the InteractiveCloth component on or off for one object, found by name.
/// </summary>
public class InteractiveClothEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject obj;
    public bool enableInteraction = false;
    public bool disableInteraction = false;
    public string objName;
	
	
	/// <summary>
	/// Keeps objName in step with the assigned object, because Play looks the object up by name and
	/// not through obj.
	/// </summary>
	public override void Reload()
	{
		if (obj && (obj.name != objName))
		{
			objName = obj.name;
		}
	}
	
	public void Start()
	{
        if (!muteEvent)
        {
            if (!obj)
            {
                if (GameObject.Find(objName) != null)
                {
                    obj = GameObject.Find(objName);
                }
            }
        }
	}
	
	public override void Play()
	{
        if (!muteEvent)
        {
            if (enableInteraction)
            {
                GameObject.Find(objName).GetComponent<InteractiveCloth>().enabled = true;
            }
			
			// If both flags are set, enabling runs first and disabling last, so the cloth ends up
			// disabled.
			if (disableInteraction)
            {
                GameObject.Find(objName).GetComponent<InteractiveCloth>().enabled = false;
            }
        }
			
        base.Play();
	}
	
    // Called every frame while the event is active, but not on the same
    // frame that Begin() gets called.
    public override void UpdateState()
    {
    }

     // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        base.Stop();
    }
}
