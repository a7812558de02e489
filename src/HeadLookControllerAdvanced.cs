/*
 * Turns chains of bones toward a target point each frame, after animation has posed them. Start
 * records, for each segment, its reference look and up directions in the space of the first bone's
 * parent, the chain length, and the rest local rotations. LateUpdate works out the target, which
 * may be reshaped by a HeadLookTargetOffset, and detects sudden target jumps. It then asks
 * getLookDirection for a smoothed rotation per segment and spreads it over the chain. Afterwards
 * it turns listed non-affected joints back toward their pre-bend direction. getLookDirection
 * advances each segment's smoothed angles, so it should run once per segment per frame.
 */
using UnityEngine;

public class HeadLookControllerAdvanced : MonoBehaviour {
	
	public Transform rootNode;
	public BendingSegment[] segments;
	public NonAffectedJoints[] nonAffectedJoints;
	
	public Vector3 headLookVector = Vector3.forward;
	public Vector3 headUpVector = Vector3.up;

	public bool useTargetObject;
	public GameObject targetObject;
	public GameObject defaultTargetObject;
	
	public bool overrideAnimation;
	
	public Vector3 target = Vector3.zero;
	/// <summary>
	/// previousTarget is last frame's target; storedTarget is the target from before the latest
	/// jump, which delayed segments keep looking at.
	/// </summary>
	private Vector3 previousTarget = Vector3.zero;
	private Vector3 storedTarget = Vector3.zero;
	
	private bool storedTargetInitialized;
	private float distanceToPreviousTarget;
	public float newTurnThreshold = 0.5f;
	
	/// <summary>
	/// Seconds since the target last jumped by newTurnThreshold or more. Starting at 10 lets any
	/// segment whose delay is below 10 use the live target before a first jump is seen.
	/// </summary>
	private float newTurnTime = 10;
	
	private Quaternion lookRot = Quaternion.identity;
	private Quaternion storedLookRot = Quaternion.identity;
	
	public float speedMultiplier = 1.0f;	
	public float effect = 1.0f;
	
	private void Start () {
		if (rootNode == null)
			rootNode = transform;

		foreach (BendingSegment segment in segments) {
			Quaternion parentRot = segment.firstTransform.parent.rotation;
			Quaternion parentRotInv = Quaternion.Inverse (parentRot);

			// The reference directions are kept relative to the parent of the first bone, so later
			// frames can compare against them however that parent has moved.
			segment.referenceLookDir = parentRotInv * rootNode.rotation * headLookVector.normalized;
			segment.referenceUpDir = parentRotInv * rootNode.rotation * headUpVector.normalized;
			
			segment.angleH = 0;
			segment.angleV = 0;
			
			segment.dirUp = segment.referenceUpDir;
			
			// Counts bones from lastTransform up to and including firstTransform, or up to the
			// scene root if firstTransform is never reached; for example, a head whose parent is
			// the neck given as firstTransform yields 2.
			segment.chainLength = 1;
			Transform element = segment.lastTransform;
			while (element != segment.firstTransform && element != element.root) {
				segment.chainLength++;
				element = element.parent;
			}
			
			// Rest rotations are stored with index 0 at the top of the chain and chainLength-1 at
			// lastTransform, the same order used when restoring them in LateUpdate.
			segment.origRotations = new Quaternion[segment.chainLength];
			element = segment.lastTransform;
			for (int i = segment.chainLength-1; i >= 0; i--) {
				segment.origRotations[i] = element.localRotation;
				element = element.parent;
			}
		}
	}
	
	private void LateUpdate () {

		// Skips frames where time does not advance, such as while paused; all smoothing below
		// scales by deltaTime.
		if (Time.deltaTime == 0.0f)
			return;

		// Each entry holds the direction from a non-affected joint to its first child before
		// bending; foreach over a Transform yields children, and the break keeps only the first,
		// so a joint with no children stays at zero.
		Vector3[] nonAffectedJointsPreviousDirection = new Vector3[nonAffectedJoints.Length];

		for (int i = 0; i < nonAffectedJoints.Length; i++) {
			foreach (Transform joint in nonAffectedJoints[i].joint) {
				nonAffectedJointsPreviousDirection[i] = joint.position - nonAffectedJoints[i].joint.position;
			break;
			}
		}
		
		if (useTargetObject && targetObject)
			target = targetObject.transform.position;
			
		// When the target object carries an unmuted HeadLookTargetOffset, its marker is first
		// placed at the alternate object or at the current target, then read back with the
		// configured offset added.
		if (targetObject != null && targetObject.GetComponent<HeadLookTargetOffset>() != null && !targetObject.GetComponent<HeadLookTargetOffset>().mute) {
			if (targetObject.GetComponent<HeadLookTargetOffset>().altertnateTargetObject != null) {
				targetObject.GetComponent<HeadLookTargetOffset>().UpdateTargetObjectTransform();
			} else {
				targetObject.GetComponent<HeadLookTargetOffset>().UpdateTargetObjectTransform(target);
			}
			
			if (targetObject.GetComponent<HeadLookTargetOffset>().targetOffsetVector.localPosition) {	
				target = targetObject.GetComponent<HeadLookTargetOffset>().GetTargetObjectTransformOffsetLocal();
			} else {
				target = targetObject.GetComponent<HeadLookTargetOffset>().GetTargetObjectTransformOffsetGlobal();
			}
		}			
			
		// Example with threshold 0.5: a 0.8 jump stores the old position and zeroes the timer, so
		// a segment with delay 0.3 keeps facing the old point for 0.3 seconds; on the first small
		// step, storedTarget is simply initialised.
		distanceToPreviousTarget = Vector3.Distance(previousTarget, target);
		
		if (distanceToPreviousTarget >= newTurnThreshold) {
			storedTarget = previousTarget;
			newTurnTime = 0.0f;
		} else {
			newTurnTime += Time.deltaTime;
			
			if (storedTargetInitialized == false) {
				storedTargetInitialized = true;
				storedTarget = previousTarget;
			}
		} previousTarget = target;

		foreach (BendingSegment segment in segments) {
			
			Transform element = segment.lastTransform;
			
			// Resetting to the rest rotations makes the bend apply to the rest pose rather than on
			// top of the animated pose.
			if (overrideAnimation) {
				for (int i = segment.chainLength-1; i >= 0; i--) {
					element.localRotation = segment.origRotations[i];
					element = element.parent;
				}
			}
			
			Quaternion parentRot = segment.firstTransform.parent.rotation;
			Quaternion parentRotInv = Quaternion.Inverse (parentRot);
			
			Quaternion effectiveness;
			
			if (newTurnTime > segment.delay) {
				lookRot = getLookDirection(target, segment, parentRot, parentRotInv);
				// Each bone gets effect/chainLength of the rotation; bones are turned in world
				// space from the bottom up, so each bone also carries its ancestors' shares. With
				// effect 1 and three bones, the last bone ends turned by the full rotation.
				effectiveness = Quaternion.Slerp(Quaternion.identity, lookRot, (effect / segment.chainLength));
			} else {
				storedLookRot = getLookDirection(storedTarget, segment, parentRot, parentRotInv);
				effectiveness = Quaternion.Slerp(Quaternion.identity, storedLookRot, (effect / segment.chainLength));
			}
			
			element = segment.lastTransform;
			for (int i = 0; i < segment.chainLength; i++) {
				element.rotation = effectiveness * element.rotation;
				element = element.parent;
			}
			
		}

		// After bending, each joint is turned so its child direction lies effect of the way from
		// the old to the new direction: 0 fully undoes the bend for that joint, and 1 keeps it.
		for (int i = 0; i < nonAffectedJoints.Length; i++) {

			Vector3 nonAffectedJointNewDirection = Vector3.zero;

			foreach (Transform joint in nonAffectedJoints[i].joint) {
				nonAffectedJointNewDirection = joint.position - nonAffectedJoints[i].joint.position;
				break;
			}

			Vector3 adjustedDirection = Vector3.Slerp(nonAffectedJointsPreviousDirection[i], nonAffectedJointNewDirection, nonAffectedJoints[i].effect);
			nonAffectedJoints[i].joint.rotation = Quaternion.FromToRotation(nonAffectedJointNewDirection, adjustedDirection) * nonAffectedJoints[i].joint.rotation;

		}

	}
	
	/// <summary>
	/// Returns the signed angle between the two directions after flattening both onto the plane
	/// perpendicular to axis, with the sign by the right-hand rule; for example, forward to right
	/// about up gives +90.
	/// </summary>
	public static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis) {

		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);
		
		float angle = Vector3.Angle (dirA, dirB);
		
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}
	
	/// <summary>
	/// Converts the target into a horizontal angle around the reference up and a vertical angle
	/// above that plane, both in parent space. The angles are shaped, clamped and smoothed into the
	/// segment. The result is the world-space rotation from the reference pose to the new look
	/// pose, which the caller premultiplies onto bone rotations.
	/// </summary>
	public Quaternion getLookDirection(Vector3 inVector, BendingSegment segment, Quaternion parentRot, Quaternion parentRotInv) {

		Vector3 targetDir = (inVector - segment.lastTransform.position).normalized;
	
		Vector3 localTargetDir = parentRotInv * targetDir;

		float angleH = AngleAroundAxis(segment.referenceLookDir, localTargetDir, segment.referenceUpDir);

		Vector3 axisV = Vector3.Cross(segment.referenceUpDir, localTargetDir);
		Vector3 projectedDir = localTargetDir - Vector3.Project(localTargetDir, segment.referenceUpDir);
		
		float angleV = AngleAroundAxis(projectedDir, localTargetDir, axisV);
		
		// Dead zone: with thresholdAngleDifference 10, an angle of 25 leaves 15 and an angle of 8
		// leaves 0.
		float remainingAngleH = Mathf.Max(0, Mathf.Abs(angleH) - segment.thresholdAngleDifference) * Mathf.Sign(angleH);
		float remainingAngleV = Mathf.Max(0, Mathf.Abs(angleV) - segment.thresholdAngleDifference) * Mathf.Sign(angleV);

		// The bend is the scaled remainder, but never lets the target get more than
		// maxAngleDifference ahead. Example: angle 80, threshold 10, multiplier 0.5,
		// maxAngleDifference 30 gives max(35, 50) = 50; a negative multiplier flips the direction.
		angleH = Mathf.Max (Mathf.Abs(remainingAngleH) * Mathf.Abs(segment.bendingMultiplier), Mathf.Abs(angleH) - segment.maxAngleDifference) * Mathf.Sign(angleH) * Mathf.Sign(segment.bendingMultiplier);
		angleV = Mathf.Max (Mathf.Abs(remainingAngleV) * Mathf.Abs(segment.bendingMultiplier), Mathf.Abs(angleV) - segment.maxAngleDifference) * Mathf.Sign(angleV) * Mathf.Sign(segment.bendingMultiplier);

		angleH = Mathf.Clamp (angleH, -segment.maxBendingAngle, segment.maxBendingAngle);
		angleV = Mathf.Clamp (angleV, -segment.maxBendingAngle, segment.maxBendingAngle);
		
		Vector3 referenceRight = Vector3.Cross (segment.referenceUpDir, segment.referenceLookDir);

		// The angles move toward the goal by deltaTime*responsiveness*speedMultiplier each frame,
		// for example 0.02*5*1 = 10 percent; Mathf.Lerp clamps the factor, so 1 or more snaps
		// straight to the goal.
		segment.angleH = Mathf.Lerp (segment.angleH, angleH, Time.deltaTime * segment.responsiveness * speedMultiplier);
		segment.angleV = Mathf.Lerp (segment.angleV, angleV, Time.deltaTime * segment.responsiveness * speedMultiplier);
		
		localTargetDir = Quaternion.AngleAxis (segment.angleH, segment.referenceUpDir) * Quaternion.AngleAxis (segment.angleV, referenceRight) * segment.referenceLookDir;
		
		Vector3 currentUp = segment.referenceUpDir;

		Vector3.OrthoNormalize(ref localTargetDir, ref currentUp);
		
		Vector3 currentForward = localTargetDir;

		// The up direction is eased separately at a fixed rate of 5 per second and kept in the
		// segment between frames, then made perpendicular to the new forward.
		segment.dirUp = Vector3.Slerp (segment.dirUp, currentUp, Time.deltaTime * 5);
		Vector3.OrthoNormalize(ref currentForward, ref segment.dirUp);

		Quaternion effectiveness = parentRot * Quaternion.LookRotation (currentForward, segment.dirUp) * Quaternion.Inverse (parentRot * Quaternion.LookRotation (segment.referenceLookDir, segment.referenceUpDir));

		return effectiveness;
	}
}
