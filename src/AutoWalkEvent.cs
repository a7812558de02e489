/*
 * Walks a character to a destination as a step of the parent Sequence. Play starts a navmesh walk
 * through the player's or NPC's controller and pauses the Sequence. UpdateState resumes the
 * Sequence once the character is within teleportDistance. A delayed StuckTeleporter call handles a
 * walk that runs past timeoutDuration. Stop cancels that timeout, ends the movement, restores
 * walking speed, and puts a finished walker on the destination's position and height. It may also
 * hold the Sequence one more second while the controller turns the character toward the
 * destination.
 */
using UnityEngine;

public class AutoWalkEvent : GameEvent {
	
	public float timeoutDuration = 10.0f;
	public bool muteEvent = false;
	public bool useMarkerVariable = false;
	public GameObject obj;
	public GameObject destination;
	private bool walkStarted = false;
	public bool ignoreTimeout = false;
	public string objName;
	public string destinationName;
	public bool matchRotationOfDestination = true;
	public bool running = false;
	public bool immediateRotate = false;
	public bool preview = false;
			
	/// <summary>
	/// Arrival threshold used by UpdateState, not a teleport trigger; Start replaces the inspector
	/// value with 0.15 for unmuted events.
	/// </summary>
	public float teleportDistance = 0.3f;
	private bool done = false;
	private bool sequenceUnpaused = false;
	public float distanceToDestination = 0.0f;
	private float destinationYCoordinate = 0.0f;
	private XaitMoveComponent xaitMoveComponent;
	

	
	/// <summary>
	/// Copies the names of the assigned objects into objName and destinationName, which Play and
	/// Stop use to find the objects again by name.
	/// </summary>
	public override void Reload(){
		if (obj && obj.name != null && obj.name != objName){
			objName = obj.name;
		}
		if (destination && destination.name != null && destination.name != destinationName){
			destinationName = destination.name;
		}
	}
	
	public void Start () {
		if(!muteEvent){
			teleportDistance = 0.15f;
			if(!obj && GameObject.Find(objName) != null){
				obj = GameObject.Find(objName);
			}
			if(!destination && GameObject.Find(destinationName) != null){
				destination = GameObject.Find(destinationName);
			}
			
		}
	}
	
	
	public override void Play () {
	
		if(!muteEvent){
			if(useMarkerVariable){
				// The destination name is read from the global context string AutoWalkMarker each
				// time, overriding any assigned destination.
				destination = GameObject.Find(PosScript.GlobalContext.Get<string>("AutoWalkMarker"));
			}
	
	
			// The character is always looked up again by name; if nothing matches, the player is
			// walked instead.
			obj = GameObject.Find(objName);
			if(obj == null)
			{
				obj = PosGuiLayers.FindPlayer();
			}
			if(!destination){
				destination = GameObject.Find(destinationName);
			}
			// With no destination the distance is 0, so no walk starts but base.Play still runs.
			// Example: a character 0.12 away starts walking, and the next UpdateState sees 0.12 <
			// 0.15 and resumes the Sequence.
			distanceToDestination = destination ? Vector3.Distance(obj.transform.position, destination.transform.position) : 0f;
			//if object isn't already at the destination
			//set his pathfinding destination
			if(distanceToDestination > 0.1f){
				Debug.Log("Beginning autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
				xaitMoveComponent = obj.GetComponent<XaitMoveComponent>();
				//while playing, the destination Game Object may have been destroyed/recreated.  Updating just in case.
				if(!destination){
					destination = GameObject.Find(destinationName);
				}
				// Running raises MaxSpeed to 3 and switches to MotionGroup2; Stop sets them back
				// to 2 and MotionGroup1 when running is set.
				if(running && xaitMoveComponent != null){
					xaitMoveComponent.MaxSpeed = 3f;
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
				}
				obj.animation.CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
				if(obj.tag == "Player"){
					if (obj.GetComponent<ClickCharacterNavMeshController>() != null)
					{
						obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
						if(obj.GetComponent<ClickCharacterNavMeshController>().distanceChanged != 0f){
							xaitMoveComponent.StopEntity();
						}
						obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
					}
				}
				else if (obj.GetComponent<NPCNavMeshController>() != null)
				{
					obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();
					obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);
				}
				done = false;
				sequenceUnpaused = false;
				walkStarted = true;
				// The timeout stays pending until it fires or Stop cancels it.
				Invoke("StuckTeleporter",timeoutDuration);
				transform.parent.GetComponent<Sequence>().Pause();
				if (obj.GetComponent<ClickCharacterNavMeshController>() != null)
				{
					obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
				}
			}
		}
		base.Play();
	}
	
	public override void UpdateState () {
		if(!muteEvent){
			if(obj != null && destination != null){
				distanceToDestination = Vector3.Distance(obj.transform.position,destination.transform.position);
			}
			// done latches so the Sequence is resumed once per walk; done is reset only when Play
			// starts a walk.
			if(!done && distanceToDestination < teleportDistance)
			{
				done = true;
				if(!sequenceUnpaused)
				{
					sequenceUnpaused = true;
					transform.parent.GetComponent<Sequence>().Play();
				}
			}
		}
	}
	void StuckTeleporter(){
		if(walkStarted && !ignoreTimeout){
			xaitMoveComponent.StopEntity();
			obj.transform.position = destination.transform.position;			
		}
		// With ignoreTimeout, an unfinished walk stops the parent Sequence instead of teleporting,
		// and sequenceUnpaused blocks a later resume from UpdateState.
		if(!done && ignoreTimeout)
		{
			sequenceUnpaused = true;
			transform.parent.GetComponent<Sequence>().Stop();
		}
	}
	
	
	public override void Stop () {
		if(!muteEvent){
			CancelInvoke("StuckTeleporter");
			walkStarted = false;
			Debug.Log("Stopping autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
			
			if(!useMarkerVariable)
				destination = GameObject.Find(destinationName);
			if(!destination){
				Debug.LogWarning("The AutoWalk in sequence: " + transform.parent.name + " has no destination");
			}
			else{
				if (xaitMoveComponent != null)
					xaitMoveComponent.StopEntity();
				if(running){
					if (xaitMoveComponent != null)
						xaitMoveComponent.MaxSpeed = 2f;
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
				}
			}
			if(done && destination){
				//If he's not close enough to the destination for some reason, let's teleport him
				distanceToDestination = Vector3.Distance(obj.transform.position,destination.transform.position);
				// The LegAnimator is disabled while the character is moved and rotated directly,
				// then re-enabled.
				if(distanceToDestination > 0.1f && obj && destination){
					if (obj.GetComponent<LegAnimator>() != null)
						obj.GetComponent<LegAnimator>().enabled = false;
					obj.transform.position = destination.transform.position;
					xaitMoveComponent.StopEntity();
					obj.transform.rotation = destination.transform.rotation;
					if (obj.GetComponent<LegAnimator>() != null)
						obj.GetComponent<LegAnimator>().enabled = true;
				}
				
				//let's also make sure he's on the ground, in even spot
				obj.transform.position = new Vector3(obj.transform.position.x,destination.transform.position.y,obj.transform.position.z);
				// The Sequence is held for one second while endWalkEvent receives the destination,
				// and ResumeSequence then plays it unless it was stopped meanwhile. With
				// immediateRotate the rotation is copied at once instead.
				if(matchRotationOfDestination && !immediateRotate){
					transform.parent.GetComponent<Sequence>().Pause();
					Invoke("ResumeSequence", 1.0f);
					if(obj.tag == "Player"){
						obj.GetComponent<ClickCharacterNavMeshController>().endWalkEvent(destination);
					}
					else{
						obj.GetComponent<NPCNavMeshController>().endWalkEvent(destination);
					}
				}
				else if (immediateRotate && obj && destination) {
					obj.transform.rotation = destination.transform.rotation;
				}
			}
		}

		base.Stop();
	}
	
	public void ResumeSequence()
	{
		if(!transform.parent.GetComponent<Sequence>().isStopped){
			transform.parent.GetComponent<Sequence>().Play();
		}
	}
}
