using UnityEngine;

/// <summary>
/// The camera part of a TeleportCameraSwitchMultiEvent: with useCameraSwitch, Play cuts from the
/// camera tagged MainCamera (cam1) to cam2 and swaps their light groups. cam1 and the light group
/// names and transforms are filled in by Play; only cam2 (or cam2Name) is set up.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventCamera
{
	public bool useCameraSwitch;
	
	public Camera cam2;
	public string cam2Name;
	
	[HideInInspector]
	public Camera cam1;
	[HideInInspector]
	public string cam1Name;
	
	[HideInInspector]
	public string cam1LightsName;
	[HideInInspector]
	public string cam2LightsName;
	[HideInInspector]
	public Transform cam1LightGroup;
	[HideInInspector]
	public Transform cam2LightGroup;
}
