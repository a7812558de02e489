using UnityEngine;
using Phoenix.Ui;

/// <summary>
/// Disables a camera and optionally its lights. Stop never turns either back on.
/// </summary>
public class DisableCameraEvent : GameEvent
{
	public bool muteEvent = false;
	
	public Camera disableCamera;
	public string disableCameraName;

	public bool turnOffLights = false;
	private Transform camLightGroup;
		
	public override void Reload()
	{
		if (disableCamera && disableCamera.name != disableCameraName) {
			disableCameraName = disableCamera.name;
		}
	}
	public override void Play()
	{
	
		if (muteEvent == false)
		{ 
			
			if (!disableCamera && (GameObject.Find(disableCameraName) != null)) {
				disableCamera = GameObject.Find(disableCameraName).GetComponent<Camera>();		// Had to set this here since the method would retain the cam name otherwise.
			}
			
			if (disableCamera.enabled == true)
			{
				disableCamera.enabled = false;
			}
			if (turnOffLights == true)
			{
				// Only direct children of the group are switched off. Every child must have a
				// Light.
				camLightGroup = GameObject.Find(disableCameraName + "_LightGroup").transform; // derives from the camera name and adds "_LightGroup" to the end.
				foreach (Transform light in camLightGroup)
				{
					light.GetComponent<Light>().enabled = false;
				}
			}
		}
		base.Play();
	}
	
	public override void Stop()
	{
		base.Stop();
	}
}
