/*
 * Each LateUpdate, when clampRotation is set, passes this transform and both limit vectors to
 * PosGuiLayers.ClampLocalRotation.
 */
using UnityEngine;

public class AngleClamper : MonoBehaviour {

	public bool clampRotation = false;
	public Vector3 minRotation;
	public Vector3 maxRotation;
	
	public void LateUpdate (){
		if(clampRotation)
			PosGuiLayers.ClampLocalRotation(transform,minRotation,maxRotation);
	}
}
