/*
 * Temporarily overrides the volume and mouth blend speed of a character's Lipsync component while
 * the event runs. Play saves the current values and applies the new ones, and Stop writes the
 * saved values back. The character comes from the inspector or is found by characterName, which
 * Reload keeps in step with the reference.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class LipsyncEvent : GameEvent
{
	public bool muteEvent = false;
	
	public GameObject character;
	public string characterName;
	
	public float newVolume = 10f;
	public float newMouthSpeed = 10f;
	
	private float currentVolume;
	private float currentMouthSpeed;
	
	
	
	public override void Reload()
	{

		if (character && character.name != null && character.name != characterName)
		{
			characterName = character.name;
		}

	}
	
	void Start()
	{
		
	}
	
	
	public override void Play()
	{
        if (!muteEvent)
        {
		    if (!character)
		    {
			    character = GameObject.Find(characterName);
		    }
		
	        if (character)
	        {
		    	if (character.GetComponent<Lipsync>() != null)
		    	{
			    	// Saving before overwriting is what lets Stop restore the pre-event values;
			    	// reversing these steps would make Stop reapply the new ones.
			    	currentVolume = character.GetComponent<Lipsync>().volume;
			    	currentMouthSpeed = character.GetComponent<Lipsync>().mouthBlendSpeed;
			    
    				character.GetComponent<Lipsync>().volume = newVolume;
	    			character.GetComponent<Lipsync>().mouthBlendSpeed = newMouthSpeed;
    			
    			}
	        }
			}
        base.Play();
	}
    
     // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        if (!muteEvent)
        {
		    if (character && character.GetComponent<Lipsync>() != null)
		    {
				character.GetComponent<Lipsync>().volume = currentVolume;
				character.GetComponent<Lipsync>().mouthBlendSpeed = currentMouthSpeed;
			}
		}
        base.Stop();
    }

}
