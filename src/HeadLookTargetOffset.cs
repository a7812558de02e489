/*
 * Keeps a marker object, named after this object with a position-marker suffix, that
 * HeadLookControllerAdvanced moves and reads back to shift its look target. Start finds or creates
 * the marker. It parents the marker beside a named alternate object, copying that object's pose,
 * or otherwise under this object. Each frame, the controller places the marker with an
 * UpdateTargetObjectTransform overload before reading one of the offset getters.
 */
using UnityEngine;

/// <summary>
/// Gives a target object an offset for better angle bending desired results.
/// </summary>
public class HeadLookTargetOffset : MonoBehaviour {
	public bool mute;
	
	public GameObject altertnateTargetObject;
	public string altertnateTargetObjectName;
	public HeadLookTargetOffsetVector targetOffsetVector;

	private GameObject targetObjectTransform;
	
	public void Reload() {
	}
	
	// Use this for initialization
	void Start () {
		// A marker with the expected name that already exists in the scene is reused instead of
		// creating another.
		if (!GameObject.Find(this.name + "_LocalPositionMarker")) {
			targetObjectTransform = new GameObject(this.name + "_LocalPositionMarker");
		} else if (targetObjectTransform == null) {
			targetObjectTransform = GameObject.Find(this.name + "_LocalPositionMarker");
		}

		if (!altertnateTargetObjectName.Equals(string.Empty)) {
			altertnateTargetObject = GameObject.Find(altertnateTargetObjectName);
			
		}
		
		if (altertnateTargetObject != null) {
			targetObjectTransform.transform.parent = altertnateTargetObject.transform.parent;
			targetObjectTransform.transform.position = altertnateTargetObject.transform.position;
			targetObjectTransform.transform.rotation = altertnateTargetObject.transform.rotation;
		} else {
			targetObjectTransform.transform.parent = this.transform;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
	}
	
	public void UpdateTargetObjectTransform() {
		targetObjectTransform.transform.parent = altertnateTargetObject.transform.parent;
		targetObjectTransform.transform.position = altertnateTargetObject.transform.position;
		targetObjectTransform.transform.rotation = altertnateTargetObject.transform.rotation;
	}
	
	public void UpdateTargetObjectTransform(Vector3 inPosition) {
		targetObjectTransform.transform.parent = this.transform;
		targetObjectTransform.transform.position = inPosition;
	}
	
	/// <summary>
	/// The offset is added in the marker's parent space, so it follows the parent's rotation and
	/// scale. Placing the marker before each call keeps the offset from piling up across frames.
	/// </summary>
	public Vector3 GetTargetObjectTransformOffsetLocal() {
		targetObjectTransform.transform.localPosition = targetObjectTransform.transform.localPosition + targetOffsetVector.targetOffset;
		return targetObjectTransform.transform.position;
	}
	
	public Vector3 GetTargetObjectTransformOffsetGlobal() {
		targetObjectTransform.transform.position = targetObjectTransform.transform.position + targetOffsetVector.targetOffset;
		return targetObjectTransform.transform.position;
	}
	
}
