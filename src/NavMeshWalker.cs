using System.Collections;
using UnityEngine;

/// <summary>
/// What the player's and the other characters' walk controllers share for the walk events:
/// startWalkEvent sends the character, through its XaitMoveComponent, to a point, and
/// endWalkEvent turns it to a marker's facing.
/// </summary>
public abstract class NavMeshWalker : CharacterWatcher {
	
	/// <summary>
	/// Degrees a second of the final turn to a destination's facing.
	/// </summary>
	public float finalRotationSpeed = 360f;
	
	public void startWalkEvent (Vector3 destination) {
		XaitMoveComponent xaitMoveComponent = GetComponent<XaitMoveComponent>();
		if (xaitMoveComponent != null) {
			xaitMoveComponent.SetNewTarget(destination);
		} else {
			Debug.LogWarning(name + " has no XaitMoveComponent to walk with.");
		}
	}
	
	/// <summary>
	/// Turns the character to the destination's facing, at finalRotationSpeed.
	/// </summary>
	public void endWalkEvent (GameObject destination) {
		StopCoroutine("FinalNavRotation");
		StartCoroutine("FinalNavRotation", destination.transform.rotation);
	}
	
	IEnumerator FinalNavRotation (Quaternion finalRotation) {
		while (Quaternion.Angle(transform.rotation, finalRotation) > 0.1f) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, finalRotation, finalRotationSpeed * Time.deltaTime);
			yield return null;
		}
		transform.rotation = finalRotation;
	}
}
