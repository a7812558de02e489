/*
 * Offset added to the look target, in the marker's parent space when localPosition is set,
 * otherwise in world space.
 */
using UnityEngine;

[System.Serializable]
public class HeadLookTargetOffsetVector {
	public bool localPosition;
	public Vector3 targetOffset = Vector3.zero;
}
