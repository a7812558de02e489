using UnityEngine;

/// <summary>
/// One character of a TeleportCameraSwitchMultiEvent. Each use flag turns on one step of Play:
/// teleport to the marker, scale, animation (the clip named clipString, or the idle), head look,
/// then the mounts and the renderer switches listed in MountGroup and RenderGroup. The object and
/// marker are found again by name when their references are lost.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventCharacter
{
	public GameObject obj;
	public string objName;
	
	public bool useTeleport;
	public GameObject teleportMarker;
	public string teleportMarkerName;
	
	/// <summary>
	/// With useScaleChange, IsMalachiRegular gives 1.025, else IsMalachiSitting gives 1, else
	/// otherScale on all three axes. finalScale holds the chosen scale.
	/// </summary>
	public bool useScaleChange;
	public bool IsMalachiRegular;
	public bool IsMalachiSitting;
	public float otherScale = 1f;
	[HideInInspector]
	public Vector3 finalScale = Vector3.one;
	
	/// <summary>
	/// With useAnimation, the clip named clipString is cross-faded in, or with playIdleAnimation
	/// it is stopped for the idle. clipString, clipCurrent and clipPath are kept by Reload.
	/// </summary>
	public bool useAnimation;
	public bool playIdleAnimation;
	public AnimationClip animationClip;
	[HideInInspector]
	public string clipString;
	[HideInInspector]
	public string clipCurrent;
	[HideInInspector]
	public string clipPath;
	
	public bool useHeadLookController;
	public float headLookControllerEffect = 1f;
	public GameObject headLookControllerTargetObject;
	public string headLookControllerTargetObjectName;
	public bool useHeadLookDefaulTargetObject;
	
	public TeleportCameraSwitchEventMount[] MountGroup = new TeleportCameraSwitchEventMount[0];
	
	public TeleportCameraSwitchEventRender[] RenderGroup = new TeleportCameraSwitchEventRender[0];
}

/// <summary>
/// Mounts mountObj on the descendant of parentObj named mountPointName (parentObj defaults to the
/// character): it is reparented there and takes the mount point's position and rotation, plus
/// offSetPosition in world space when offset is set. startPosition keeps where it was before.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventMount
{
	public bool useMount = true;
	
	public GameObject mountObj;
	public string mountObjName;
	
	public Transform parentObj;
	public string parentObjName;
	
	public Transform mountPoint;
	public string mountPointName;
	
	public bool offset;
	public Vector3 offSetPosition;
	
	[HideInInspector]
	public Vector3 startPosition;
}
