/*
 * Serializable data only: BendingSegment holds settings and runtime state for a chain from
 * firstTransform to lastTransform, and NonAffectedJoints pairs a joint with an effect value.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment {
	public float bendingMultiplier = 0.6f;
	public Transform firstTransform; 
	public Transform lastTransform;
	public float maxAngleDifference = 30.0f;
	public float maxBendingAngle = 80.0f;
	public float responsiveness = 5.0f;
	public float thresholdAngleDifference; 
	public float delay;
	// internal stuff
	internal float angleH = 0.0f;
	internal float angleV = 0.0f;
	internal Vector3 dirUp;
	internal Vector3 referenceLookDir;
	internal Vector3 referenceUpDir; 
	internal int chainLength=0;
	internal Quaternion[] origRotations = null;
}

[System.Serializable]
public class NonAffectedJoints {
	public Transform joint;
	public float effect;
}
