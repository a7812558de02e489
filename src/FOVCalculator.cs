using UnityEngine;

public class FOVCalculator : MonoBehaviour {


	public float focalLength;
	public float FOV;
	// Use this for initialization
	void Start () {
		// Same formula as FOVAnimator, but it runs once in Start, so later focalLength edits are
		// ignored.
		FOV = 114.59156f * (Mathf.Atan(20.25f / (2f * (focalLength)))); 
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
