// Stands for the Locomotion System's LegAnimator (the component that animates a character's legs
// and plants its feet as it moves). Only what the game calls: the component's enabled flag and
// currentActiveFoot. This replacement has no legs to pose; it keeps the step cycle: as the
// character moves over the ground, the active foot changes every stepLength of travel (0 is the
// left foot, 1 the right).
using UnityEngine;

public class LegAnimator : MonoBehaviour
{
	public int currentActiveFoot = 0;

	/// <summary>The ground distance one step covers.</summary>
	public float stepLength = 0.7f;

	private Vector3 lastPosition;
	private float travelledInStep;

	void OnEnable()
	{
		// A jump made while the component was off (a teleport) is not walked.
		lastPosition = transform.position;
	}

	void LateUpdate()
	{
		Vector3 moved = transform.position - lastPosition;
		moved.y = 0f;
		lastPosition = transform.position;
		travelledInStep += moved.magnitude;
		while (stepLength > 0f && travelledInStep >= stepLength)
		{
			travelledInStep -= stepLength;
			currentActiveFoot = 1 - currentActiveFoot;
		}
	}
}
