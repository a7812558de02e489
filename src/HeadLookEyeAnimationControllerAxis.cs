/*
 * Picks the Euler axis the eye controller reads (x, then y, then z) and whether to negate it.
 */
using UnityEngine;

[System.Serializable]
public class HeadLookEyeAnimationControllerAxis {
	public bool x;
	public bool y;
	public bool z;
	public bool reverseDirection;
}
