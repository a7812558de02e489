/*
 * Orbits this object around a pivot on the world up axis while turnActive is set, at 20 degrees
 * per second times speed. The pivot is targetObject, or with useTargetFootSteps, the foot chosen
 * by the LegAnimator on this object (0 means left).
 */
using UnityEngine;

public class TurnAroundPivot : MonoBehaviour {

	public bool turnActive = false;
	public GameObject targetObject;
	public float speed = 1;
	public bool useTargetFootSteps = false;
	public GameObject targetFootLeft;
	public GameObject targetFootRight;
	public int currentFoot = 0;
	public float stepCount = 0;
	GameObject finalTargetObject;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		currentFoot = this.GetComponent<LegAnimator>().currentActiveFoot;
		if(useTargetFootSteps)
		{
			if(currentFoot == 0)
			{
				finalTargetObject = targetFootLeft;
			}
			else
			{
				finalTargetObject = targetFootRight;
			}
		}
		else 
		{
			finalTargetObject = targetObject;
		}
		if(turnActive && finalTargetObject)
		{
			this.transform.RotateAround(finalTargetObject.transform.position, Vector3.up, 20 * Time.deltaTime * speed);		
		}
	}
}
