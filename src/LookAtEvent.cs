/*
 * Makes a character track a target through a helper object named characterName + "LookAtCube".
 * Play parents that cube to the target, offsets it and turns on the character's followCube flag,
 * and Stop moves the cube back in front of the character. Start resolves the character and target
 * from their names. StopEarly lets a caller run the reset once and have the sequence's own later
 * Stop call skip it. Reload keeps the name fields in step with the references.
 */
using System;
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class LookAtEvent : GameEvent
{
	public bool muteEvent = false;
	
	public Transform character;
	public string characterName;
	public Transform target;
	public string targetName;
	public GameObject lookTarget;
			                
	public bool stopTrackingAtEnd = false;
	public float offsetX;
	public float offsetY;
	public float offsetZ;
	public float doneOffsetX;
	public float doneOffsetY;
	public float doneOffsetZ;
    public bool lookAtEventPlaying = false;
    private bool skipping = false;
	
	
	public override void Reload()
	{
		if (character && (character.name != characterName))
		{
			characterName = character.name;
		}
		if (target && (target.name != targetName))
		{
			targetName = target.name;
		}
	}
	
	public void Start()
	{
        if (!muteEvent)
        {
            if (!character)
            {
                if (GameObject.Find(characterName) != null)
                {
                    character = GameObject.Find(characterName).transform;
                }
            }
		
            if (!target)
            {
                if (GameObject.Find(targetName) != null)
                {
                    target = GameObject.Find(targetName).transform;
                }
            }
            	   
	        lookTarget = GameObject.Find(characterName + "LookAtCube");
			
			// This is a fallback for a target named with the suffix: "GuardWithLocomotion", for
			// example, is retried as "Guard". That object must exist, since its transform is read
			// directly.
			if (!target&&(targetName != null)&&(targetName.EndsWith("WithLocomotion")))
			{
				target = GameObject.Find(targetName.Replace("WithLocomotion",String.Empty)).transform;
			}
			
			
        }
	}
	
	public override void Play()
	{
        if (!muteEvent)
        {
            lookAtEventPlaying = true;
            skipping = false;
            lookTarget = GameObject.Find(characterName + "LookAtCube");
            lookTarget.transform.position = target.position;
            // Parenting to the target makes the cube follow it. The offsets below are added in
            // world space after parenting, so they then travel with the target.
            lookTarget.transform.parent = target;
            if ((target.tag == "NPC") || (target.tag == "Player"))
            {
                // Tagged targets whose parent is named "Characters" get the cube raised 1.5 units
                // on y. A target with one of these tags must have a parent, since that parent's
                // name is read here.
                if (target.transform.parent.name == "Characters")
                {
                    
                    lookTarget.transform.position = new Vector3(lookTarget.transform.position.x, lookTarget.transform.position.y + 1.5f, lookTarget.transform.position.z);
                
                }
            }
            
            if ((offsetX != 0) || (offsetY != 0) || (offsetZ != 0))
            {
                lookTarget.transform.position = new Vector3(lookTarget.transform.position.x + offsetX, lookTarget.transform.position.y + offsetY, lookTarget.transform.position.z + offsetZ);
            }
             
        
            character.GetComponent<CharacterProperties>().followCube = true;
        }
        base.Play();
	}

    public void StopEarly()
    {
        Stop();
        // This is set after Stop, so this call performs the reset and later Stop calls skip it
        // until the next Play clears the flag.
        skipping = true;
    }
    
     // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        if (!muteEvent && !skipping)
        {   
            lookAtEventPlaying = false;
            lookTarget.transform.parent = character.transform;
            lookTarget.transform.position = character.transform.position;
            // The local position replaces the world position set just before it, putting the cube
            // at (0, 1.5, 0.5) relative to the character. Done offsets are then added in world
            // space.
            lookTarget.transform.localPosition = new Vector3(0, 1.5f, 0.5f);
            if ((doneOffsetX != 0) || (doneOffsetY != 0) || (doneOffsetZ != 0))
            {
                lookTarget.transform.position = new Vector3(lookTarget.transform.position.x + doneOffsetX, lookTarget.transform.position.y + doneOffsetY, lookTarget.transform.position.z + doneOffsetZ);
            }
			if (stopTrackingAtEnd)
			{
				character.GetComponent<CharacterProperties>().followCube = false;
			}

        }
        base.Stop();
    }
}
