/*
 * Turns on an extra camera, found by reference or by name, and optionally every Light under the
 * object named after the camera plus "_LightGroup". Stop turns them off again when disableAtEnd is
 * set. StopEarly runs that Stop and then sets skipping, so a later Stop leaves the camera as it
 * is.
 */
using UnityEngine;

public class ExtraCameraEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public Camera extraCamera;
	public string extraCameraName;
	public bool disableAtEnd;
	public bool useLights;
	
	public bool extraCameraEventPlaying;
	
	private bool skipping;
	
	private Transform camLightGroup;	
	
	public override void Reload() {
		if (extraCamera && extraCamera.name != extraCameraName) {
			extraCameraName = extraCamera.name;
		}
	}
	
	public override void Play(){
		
		if (!muteEvent) {
			extraCameraEventPlaying = true;
			skipping = false;
			
			if (!extraCamera) {
				if (GameObject.Find(extraCameraName) != null) {
					extraCamera = GameObject.Find(extraCameraName).GetComponent<Camera>();
				}
			}
			if (extraCamera && extraCamera.enabled == false) {
				extraCamera.enabled = true;
			}
			
			if (extraCamera && useLights) {
				// The light group found here is kept for Stop, which walks the same children to
				// disable them.
				camLightGroup = GameObject.Find(extraCameraName + "_LightGroup").transform;
				foreach (Transform childLight in camLightGroup) {
					childLight.GetComponent<Light>().enabled = true;
				}
			}
		}
		
		base.Play();
	}
	
	
	public void StopEarly() {
		Stop();	
		skipping = true;
	}
	
	public override void Stop(){
		if (!muteEvent) {
			if (!skipping){
				extraCameraEventPlaying = false;
				
				if (disableAtEnd) {
					extraCamera.enabled = false;
					
					if (useLights) {
						foreach (Transform childLight in camLightGroup) {
							childLight.GetComponent<Light>().enabled = false;
						}
					}
				}
			}
		}
		base.Stop();
	}
}
