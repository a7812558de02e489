/*
 * Each LateUpdate derives a zoom and a pan offset from obj's local transform and passes them to
 * the PanCamera on this object.
 */
using UnityEngine;
[AddComponentMenu("Brightvale Games/Camera/FOVAnimator")]

public class FOVAnimator : MonoBehaviour {
	
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	public float FOVOffset = 0.0f;
	public float tempFOV = 0.0f;
	public float tempZoom = 0.0f;
	public float tempXOffset = 0.0f;
	public float tempYOffset = 0.0f;
	
	public float maxX = 0.21f;
	public float maxY = 0.21f;
		
	void Start () {
	}
	
	void LateUpdate () {
	
		 // Trace: a localPosition.y of 0.5 gives 20.25/100 = 0.2025. Its arctangent is about
		 // 0.1998, which times 114.59156 is about 22.9 before FOVOffset is added.
		 tempFOV = 114.59156f * (Mathf.Atan(20.25f / (2f * (obj.transform.localPosition.y * 100f))))+ FOVOffset;
		
		tempZoom = tempFOV * obj.transform.localScale.z;
		
		// The X offset uses the negated X scale, so positive scale pans the other way from Y.
		tempXOffset = maxX * -obj.transform.localScale.x;
		tempYOffset = maxY * obj.transform.localScale.y;
		
		GetComponent<PanCamera>().setFOV(tempZoom);
		GetComponent<PanCamera>().setOffset(tempXOffset,tempYOffset);
	}
}
