using UnityEngine;

[AddComponentMenu("Brightmoor Games/Character Components/Follow Behavior")]
public class FollowBehavior : MonoBehaviour {
	public Transform targetObject;
	private bool speedIncreased;
	public float followDistance = 2f;
	public float speedIncreaseDistance = 5f;
	private bool speedCheckAllowed = true;
	private bool recalculateAllowed = true;
	private bool stoppedMoving = true;
	private XaitMoveComponent xaitMoveComponent;
	
	
	public void Start()
	{
		xaitMoveComponent = XaitMoveComponent.FindInParentRecursively(transform);
	}
	
	public void Update () {
	    //If we have no target, return
	    if (targetObject == null) return;
		
		// Nothing moves until the move component reports that it is connected.
		if(xaitMoveComponent.IsConnected == false)
		{
			return;
		}
		
		Vector3 distanceVector = targetObject.position - transform.position;

	    // The destination is set again at most once per second, through ResetCalculator, rather
	    // than every frame.
	    if (distanceVector.magnitude > followDistance && recalculateAllowed)
        {
            //If the target is further away than followDistance then: 
            //Move towards the target, speeding up and slowing down according to the set speed and acceleration
            //As well as the distance between the objects and the set stopping distance

            //Disable recalculate allowed until a small break has passed
            recalculateAllowed = false;
			Debug.Log("Started moving");
            stoppedMoving = false;

            //Tell the XaitMoveComponent to change it's destination point
            xaitMoveComponent.SetNewTarget(targetObject.position);

            //Set up the formulae to stop as the object reaches the target point
            xaitMoveComponent.MaxAcceleration = xaitMoveComponent.MaxSpeed * xaitMoveComponent.MaxSpeed / (2 * followDistance);

            Invoke("ResetCalculator", 1f);

        }
	    //If the target's further away than speedIncreaseDistance, 
	    //Speed up to close the gap (if not moving)
        if (distanceVector.magnitude > speedIncreaseDistance && (speedIncreased == false) && (speedCheckAllowed == true))
        {
			Debug.Log("Increasing speed");
            speedIncreased = true;
            // Multiplying by 20 here and by 0.05 when slowing down returns the original values, so
            // the two factors must stay reciprocal.
            xaitMoveComponent.MaxSpeed = xaitMoveComponent.MaxSpeed * 20;
            xaitMoveComponent.MaxAcceleration = xaitMoveComponent.MaxAcceleration * 20;
            speedCheckAllowed = false;
            Invoke("CanCheckSpeeds", 1f);

        }
        // The threshold of 0.9 leaves a gap between speeding up and slowing down. With the default
        // of 5, the character speeds up above 5 and slows down below 4.5, which stops it switching
        // back and forth.
        if (distanceVector.magnitude < speedIncreaseDistance * 0.9f && speedIncreased == true  && (speedCheckAllowed == true))
        {
			Debug.Log("Decreasing speed");
            speedIncreased = false;
            xaitMoveComponent.MaxSpeed = xaitMoveComponent.MaxSpeed * 0.05f;
            xaitMoveComponent.MaxAcceleration = xaitMoveComponent.MaxAcceleration * 0.05f; ;
            speedCheckAllowed = false;
            Invoke("CanCheckSpeeds", 1f);
        }

		// The character stops once it is closer than half of followDistance (1 with the default of
		// 2) and moves again beyond followDistance.
		if (distanceVector.magnitude < followDistance * 0.5f && stoppedMoving == false )
        {

			Debug.Log("Stopped moving");
            // Clearing the flag first means the slow-down branch above will not scale the speed
            // down a second time.
            bool wasSpeedIncreased = speedIncreased;
            speedIncreased = false;
			stoppedMoving = true;
            xaitMoveComponent.SetNewTarget(transform.position);
			
            // The boost is undone here only while it is active.
            if (wasSpeedIncreased)
            {
                xaitMoveComponent.MaxSpeed = xaitMoveComponent.MaxSpeed * 0.05f;
                xaitMoveComponent.MaxAcceleration = xaitMoveComponent.MaxAcceleration * 0.05f;
            }
			
			//If we're not up with the Y position of targetObject, move closer.
			if(transform.position.y != targetObject.position.y)
			{
				transform.position = new Vector3(transform.position.x, targetObject.position.y, transform.position.z);
			}


            Invoke("CanCheckSpeeds", 1f);
        }

    }
    private void CanCheckSpeeds()
    {
        
        speedCheckAllowed = true;
    }
    private void ResetCalculator()
    {
        
        recalculateAllowed = true;
    }
    
	
	public void LateUpdate()
	{
		if (targetObject != null)
		{
			// This runs in LateUpdate, after Update has moved the character, so it faces the
			// target's final position for the frame.
			transform.LookAt(targetObject.transform);
		}
	}
}
