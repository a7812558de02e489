using UnityEngine;

/// <summary>
/// Cuts to cam2: the camera tagged MainCamera is turned off and cam2 on, and the MainCamera tag
/// moves to cam2. When both cameras have a light group ("&lt;camera name&gt;_LightGroup"), the
/// old group's lights go off and the new group's on. Stop leaves the cut in place.
/// </summary>
public class SwitchCameraEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public Camera cam2;
	public string cam2Name;
	
	/// <summary>
	/// The camera to cut to, by reference and by name.
	/// </summary>
	public Camera SetCamera {
		set {
			cam2 = value;
			cam2Name = value ? value.name : null;
		}
	}
	
	public override void Reload() {
		if (cam2 && cam2.name != cam2Name) {
			cam2Name = cam2.name;
		}
	}
	
	public override void Play() {
		
		if (!muteEvent) {
			if (!cam2 && GameObject.Find(cam2Name) != null) {
				cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
			}
			
			GameObject cam1Object = GameObject.FindGameObjectWithTag("MainCamera");
			Camera cam1 = cam1Object != null ? cam1Object.GetComponent<Camera>() : null;
			
			if (cam2 && cam1 != cam2) {
				if (cam1) {
					cam1.enabled = false;
					cam1.tag = "Camera";
				}
				cam2.enabled = true;
				cam2.tag = "MainCamera";
				
				if (cam1) {
					GameObject cam1Lights = GameObject.Find(cam1.name + "_LightGroup");
					GameObject cam2Lights = GameObject.Find(cam2.name + "_LightGroup");
					if (cam1Lights != null && cam2Lights != null) {
						SetLights(cam1Lights.transform, false);
						SetLights(cam2Lights.transform, true);
					}
				}
			}
			else if (!cam2) {
				Debug.LogWarning("The switch camera event " + gameObject.name + " has no camera named " + cam2Name);
			}
		}
		
		base.Play();
	}
	
	private void SetLights(Transform lightGroup, bool lightsOn) {
		foreach (Transform child in lightGroup) {
			if (child.GetComponent<Light>() != null) {
				child.GetComponent<Light>().enabled = lightsOn;
			}
		}
	}
}
