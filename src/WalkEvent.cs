/*
 * Sends a character walking to a destination object when the event plays, and settles it there
 * when the event stops. Play finds the character, optionally switches it to running, and hands the
 * destination position to the player's or NPC's navigation controller. Stop places the character
 * on the destination if it is still more than 0.1 units away and stops its movement. It then
 * pauses the parent Sequence for one second and passes the destination to the controller's
 * endWalkEvent. Stop undoes the running settings made in Play.
 */
using UnityEngine;

public class WalkEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public GameObject destination;
	public string objName;
	public string destinationName;
	public bool teleport = true;
	public bool matchRotationOfDestination = true;
    public bool running;
	private XaitMoveComponent xaitMoveComponent;
	private float distanceToDestination;
	public bool preview;
	
	public WalkEvent () {}
	
	public override void Reload()
	{
		if((obj) && (obj.name != null) && (obj.name != objName))
		{
			objName = obj.name;
		}
		if((destination) && (destination.name != null) && (destination.name != destinationName))
		{
			destinationName = destination.name;
		}
	}

	public void Start () {
		if(!muteEvent)
		{
			if((!obj) && (GameObject.Find(objName) != null))
			{
				obj = GameObject.Find(objName);
			}
			if((!destination) && (GameObject.Find(destinationName) != null))
			{
				destination = GameObject.Find(destinationName);
			}			
		}
	}
	
	public override void Play ()
	{
		if(!muteEvent)
		{
			// The character is looked up by name on every Play, replacing any assigned reference.
			// Example: a name of GuardWithLocomotion that is not found is retried as Guard, and if
			// neither is found the player object is used.
			obj = GameObject.Find(objName);
			if(!obj)
			{
				if((objName != null) && (objName.EndsWith("WithLocomotion") == true))
				{
					obj = GameObject.Find(objName.Replace("WithLocomotion", string.Empty));	
				}
				if(!obj)
				{
					obj = GameObject.Find(objName);					
				}	
			}  
			if(obj == null)
			{
				obj = PosGuiLayers.FindPlayer();
			}
			xaitMoveComponent = obj.GetComponent<XaitMoveComponent>();
			if(!destination)
			{
				destination = GameObject.Find(destinationName);
			}
			if((obj) && (destination))
			{
                                if ((running == true) && (xaitMoveComponent != null))
                                {
                                    // Running raises the speed to 3 and selects MotionGroup2
                                    // before the cross-fade below, so the run animation is the one
                                    // faded in. Stop sets them back to 2 and MotionGroup1.
                                    xaitMoveComponent.MaxSpeed = 3f;    
                                    obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
                                }
                                obj.animation.CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
				
				if(obj.tag == "Player")
				{
					if(obj.GetComponent<ClickCharacterNavMeshController>() != null)
					{
						// All coroutines on the controller are stopped before the new walk starts.
						obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
						obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
					}
				}
				else	
				{
					if(obj.GetComponent<NPCNavMeshController>() != null)
					{
    					obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();
    					obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);						
					}	
				}
			}
		}
		base.Play();
	}

	public override void Stop ()
	{
		if(!muteEvent)
		{
			if(destination)
			{
				if(obj)
				{
					if((!destination) && (destinationName != string.Empty))
					{
						Debug.LogWarning("The destination marker " + destinationName + " for sequence " + base.transform.parent.name + " does not exist.");
					} else
					{
						// Setting the height to the destination's height first makes the distance
						// below a horizontal one, so a height difference alone never triggers the
						// teleport.
						obj.transform.position = new Vector3(obj.transform.position.x, destination.transform.position.y, obj.transform.position.z);
						distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
						// teleport defaults to true. A character more than 0.1 units short of the
						// destination is placed directly on it, with any LegAnimator switched off
						// for the jump.
						if((teleport == true) && (distanceToDestination > 0.1f))
						{
							if(obj.GetComponent<LegAnimator>() != null)
							{
								obj.GetComponent<LegAnimator>().enabled = false;
							}
								obj.transform.position = destination.transform.position;
							if(obj.GetComponent<LegAnimator>() != null)
							{
								obj.GetComponent<LegAnimator>().enabled = true;
							}	
						}
						if(xaitMoveComponent != null)
						{
							xaitMoveComponent.StopEntity();
						}
						if((matchRotationOfDestination == true) && (matchRotationOfDestination == true))
						{
							// The parent Sequence is paused and ResumeSequence is scheduled one
							// second later. Meanwhile the character's controller receives the
							// destination object through endWalkEvent.
							transform.parent.GetComponent<Sequence>().Pause();
							Invoke("ResumeSequence", 1);
							if(obj.tag == "Player")
							{
								obj.GetComponent<ClickCharacterNavMeshController>().endWalkEvent(destination);
							}	
							else
							{
								obj.GetComponent<NPCNavMeshController>().endWalkEvent(destination);
							}							
						}
					}	
					if(running == true)
                                        {
                                            if(xaitMoveComponent != null)
                                            {
                                                xaitMoveComponent.MaxSpeed = 2f;
                                            }
                                            obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
                                        }   
				} else
				{
					Debug.LogWarning("There is no object assigned to walk event " + this.gameObject.name + " in sequence " + this.transform.parent.name);
				}
			}	
		}

		base.Stop();
	}
	
	/// <summary>
	/// Called by Invoke from Stop. It plays the parent Sequence again only if the sequence has not
	/// been stopped during the wait.
	/// </summary>
	public void ResumeSequence()
	{
		if(transform.parent.GetComponent<Sequence>().isStopped == false)
		{
			transform.parent.GetComponent<Sequence>().Play();	
		}		
	}
}
