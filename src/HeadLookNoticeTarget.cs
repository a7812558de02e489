/*
 * Each LateUpdate picks the nearest gathered object of interest that is in range and interesting
 * enough, and points the sibling HeadLookControllerAdvanced at it for at most attentionSpan
 * seconds. After that, or with no pick, the controller falls back to defaultTargetObject. Objects
 * are gathered once in Start.
 */
using UnityEngine;

public class HeadLookNoticeTarget : MonoBehaviour {
	public bool mute;
	public float rangeOfInterest = 1.0f;
	public float minLevelOfInterest = 0.0f;
	public float attentionSpan = 1.0f;
	public HeadLookObjectOfInterest[] objOfInterest;
	
	public float distanceToObj = 0.0f;
	public GameObject closestObj;
	public GameObject previousObj;
	private float currentDistance = 0.0f;
	private float currentRangeOfInterest = 0.0f;
	private float newTurnTime = 0.0f;
	private int x;
	
	public void Reload() {
	}
	
	void Start() {
		objOfInterest = FindObjectsOfType(typeof(HeadLookObjectOfInterest)) as HeadLookObjectOfInterest[];
	}
	
	void LateUpdate() {
		if (!mute) {
			newTurnTime += Time.deltaTime;
			previousObj = closestObj;
			closestObj = null;
			
			// Because the running distance starts at rangeOfInterest, an object's own range can
			// narrow that limit but never extend it.
			currentDistance = rangeOfInterest;

			for (x = 0; x < objOfInterest.Length; x++) {
				
				if (objOfInterest[x].range > 0) {
					currentRangeOfInterest = objOfInterest[x].range;
				} else {
					currentRangeOfInterest = rangeOfInterest;
				}
				
				distanceToObj = Vector3.Distance(transform.position, objOfInterest[x].gameObject.transform.position);

				if (distanceToObj <= currentDistance && distanceToObj <= currentRangeOfInterest && objOfInterest[x].levelOfInterest >= minLevelOfInterest) {	
					currentDistance = distanceToObj;
					closestObj = objOfInterest[x].gameObject;
				}
			}

			// The timer restarts when the pick changes or when nothing was picked last frame; with
			// attentionSpan 1, staying on one object for 1.2 seconds reverts to the default after
			// 1 second.
			if ((previousObj && closestObj && closestObj.GetInstanceID() != previousObj.GetInstanceID()) || !previousObj) {
				newTurnTime = 0.0f;
			}
			
			if (closestObj && newTurnTime <= attentionSpan) {
				GetComponent<HeadLookControllerAdvanced>().targetObject = closestObj;
			} else {
				GetComponent<HeadLookControllerAdvanced>().targetObject = GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
			}
		}
	}
}
