/*
 * Reload copies the current names of a teleport/camera event's scene references into their name
 * fields, so that Play can find the objects again with GameObject.Find when a reference is empty.
 * Play, unless muteEvent is set, goes through each character entry in turn: it moves the object
 * onto its marker, rescales it, plays or idles animation, sets head-look targets, attaches mount
 * objects to named mount points and toggles renderers. It then makes cam2 the MainCamera, swaps
 * which light group is lit and records the old camera name in PosScript.GlobalContext. Last, it
 * runs any named custom scripts through playCustomScript. The x and y fields are the loop indexes
 * that both Reload and Play use.
 */
using UnityEngine;

/// <summary>
/// One renderer toggle per entry: Play writes renderState into renderObj.renderer.enabled, and it
/// uses renderObjName with GameObject.Find when renderObj is empty. Entries with useRenderUpdate
/// false are skipped.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventRender
{
	public UnityEngine.GameObject renderObj;
	public string renderObjName;
	
	public bool renderState;
	
	public bool useRenderUpdate = true;
	
}

/// <summary>
/// One named hook per entry: Play passes customScriptName to playCustomScript, which logs an error
/// for any name its switch does not list. useCustomScript false skips the entry.
/// </summary>
[System.Serializable]
public class TeleportCameraSwitchEventCustomScript
{
	public string customScriptName;
	public bool useCustomScript = true;
}

public class TeleportCameraSwitchMultiEvent : GameEvent {
	
	#region Variables
	
	/// <summary>
	/// When true, Play skips all of its own work but still calls base.Play.
	/// </summary>
	public bool muteEvent = false;
	
	/// <summary>
	/// Play overwrites cam1 and cam1Name from the MainCamera-tagged object on every run, so only
	/// cam2 and cam2Name need to be set up in advance.
	/// </summary>
	public TeleportCameraSwitchEventCamera CameraGroup;
		
	public TeleportCameraSwitchEventCharacter[] CharacterGroup;
	
	public TeleportCameraSwitchEventCustomScript[] CustomScriptGroup;
	
	/// <summary>
	/// Loop indexes kept as fields; every loop resets them to 0 first, with x over characters or
	/// custom scripts and y over a character's mount or render entries.
	/// </summary>
	private int x;
	private int y;
	
	#endregion
	
	#region Initiate Variables
	
	/// <summary>
	/// Each name field is written only when its reference is set and the name differs, so running
	/// this repeatedly changes nothing once names are in sync. Play depends on these names when
	/// references are lost.
	/// </summary>
	public override void Reload(){
		
		if(CameraGroup.cam2 && CameraGroup.cam2.name != CameraGroup.cam2Name){
			CameraGroup.cam2Name = CameraGroup.cam2.name;
		}
		
		x = 0;
		
		while(x < CharacterGroup.Length){
			
			if(CharacterGroup[x].obj && CharacterGroup[x].obj.name != null && CharacterGroup[x].obj.name != CharacterGroup[x].objName){
				CharacterGroup[x].objName = CharacterGroup[x].obj.name;
			}
			
			if(CharacterGroup[x].teleportMarker && CharacterGroup[x].teleportMarker.name != null && CharacterGroup[x].teleportMarker.name != CharacterGroup[x].teleportMarkerName){
				CharacterGroup[x].teleportMarkerName = CharacterGroup[x].teleportMarker.name;
			}	
			
			// clipString is refreshed from the clip every time, but clipPath is recomputed only
			// when the name differs from the one stored in clipCurrent.
			if(CharacterGroup[x].animationClip){
			
				CharacterGroup[x].clipString = CharacterGroup[x].animationClip.name;
				
				if(CharacterGroup[x].clipCurrent != CharacterGroup[x].clipString){
					
					CharacterGroup[x].clipCurrent = CharacterGroup[x].clipString;
					
					CharacterGroup[x].clipPath = getAnimationPath(CharacterGroup[x].animationClip, CharacterGroup[x].clipPath);
				}
				
			}
			
			if(CharacterGroup[x].headLookControllerTargetObject && CharacterGroup[x].headLookControllerTargetObject.name != null && CharacterGroup[x].headLookControllerTargetObject.name != CharacterGroup[x].headLookControllerTargetObjectName){
				CharacterGroup[x].headLookControllerTargetObjectName = CharacterGroup[x].headLookControllerTargetObject.name;
			}
			
			y = 0;

			while(y < CharacterGroup[x].MountGroup.Length){
				
				if(CharacterGroup[x].MountGroup[y].mountObj && CharacterGroup[x].MountGroup[y].mountObj.name != null && CharacterGroup[x].MountGroup[y].mountObj.name != CharacterGroup[x].MountGroup[y].mountObjName){
					
					CharacterGroup[x].MountGroup[y].mountObjName = CharacterGroup[x].MountGroup[y].mountObj.name;
					
				}
				

				if(CharacterGroup[x].MountGroup[y].parentObj &&  CharacterGroup[x].MountGroup[y].parentObj.name != CharacterGroup[x].MountGroup[y].parentObjName){
					
					CharacterGroup[x].MountGroup[y].parentObjName = CharacterGroup[x].MountGroup[y].parentObj.name;
				
				}
				
				// A change of mount point name also resets parentObj from the mount point's root
				// transform.
				if(CharacterGroup[x].MountGroup[y].mountPoint &&  CharacterGroup[x].MountGroup[y].mountPoint.name != CharacterGroup[x].MountGroup[y].mountPointName){
					
					CharacterGroup[x].MountGroup[y].mountPointName = CharacterGroup[x].MountGroup[y].mountPoint.name;
					CharacterGroup[x].MountGroup[y].parentObj = CharacterGroup[x].MountGroup[y].mountPoint.transform.root.parent;
				}
				
				y++;
				
			}
			
			y = 0;
			
			while(y < CharacterGroup[x].RenderGroup.Length){
				
				if(CharacterGroup[x].RenderGroup[y].renderObj && CharacterGroup[x].RenderGroup[y].renderObjName != null && CharacterGroup[x].RenderGroup[y].renderObj.name != CharacterGroup[x].RenderGroup[y].renderObjName){
					
					CharacterGroup[x].RenderGroup[y].renderObjName = CharacterGroup[x].RenderGroup[y].renderObj.name;
					
				}
				
				y++;
				
			}
			
			x++;
			
		}
	}
	
	#endregion
	
	
	#region Play Event
	
	void Start(){
		
	}
	
	/// <summary>
	/// Character work runs first, then the camera and light switch, then custom scripts. Custom
	/// scripts read cam2Name, so the camera section runs before them.
	/// </summary>
	public override void Play(){
		
		if(muteEvent == false){
			
			x = 0;
			
			while(x < CharacterGroup.Length){
				
				// References that are missing are looked up again by the names Reload stored; the
				// teleport marker and head-look target are looked up only when their feature is
				// on.
				if(!CharacterGroup[x].obj){CharacterGroup[x].obj = GameObject.Find(CharacterGroup[x].objName);}
				
				
				if(!CharacterGroup[x].teleportMarker && CharacterGroup[x].useTeleport){CharacterGroup[x].teleportMarker = GameObject.Find(CharacterGroup[x].teleportMarkerName);}
				
				
				// The clip is fetched from the object's own Animation component by clipString, so
				// a clip that the component does not hold leaves animationClip unchanged.
				if(CharacterGroup[x].useAnimation && CharacterGroup[x].obj && CharacterGroup[x].obj.animation.GetClip(CharacterGroup[x].clipString)!= null){CharacterGroup[x].animationClip = CharacterGroup[x].obj.animation.GetClip(CharacterGroup[x].clipString);}
				
				if(!CharacterGroup[x].headLookControllerTargetObject && CharacterGroup[x].useHeadLookController){CharacterGroup[x].headLookControllerTargetObject = GameObject.Find(CharacterGroup[x].headLookControllerTargetObjectName);}
				
				// IsMalachiRegular is checked before IsMalachiSitting, so if both are true the
				// scale is 1.025. With neither set, otherScale 0.9 gives (0.9, 0.9, 0.9).
				if(CharacterGroup[x].useScaleChange){
					
					if(CharacterGroup[x].IsMalachiRegular)
					{
					CharacterGroup[x].finalScale = new UnityEngine.Vector3(1.025f, 1.025f, 1.025f);
					}else if(CharacterGroup[x].IsMalachiSitting){
					CharacterGroup[x].finalScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);	
					}
					else
					{
					CharacterGroup[x].finalScale = new UnityEngine.Vector3(CharacterGroup[x].otherScale, CharacterGroup[x].otherScale, CharacterGroup[x].otherScale);
					}
					
					
				}
				
				// LegAnimator is disabled before the position and rotation are copied from the
				// marker and enabled again afterwards, so the jump happens while that component is
				// off.
				if(CharacterGroup[x].useTeleport){
					
					if(CharacterGroup[x].obj.GetComponent<LegAnimator>() != null){
						CharacterGroup[x].obj.GetComponent<LegAnimator>().enabled = false;	
					}
					
					CharacterGroup[x].obj.transform.position = CharacterGroup[x].teleportMarker.transform.position;
					CharacterGroup[x].obj.transform.rotation = CharacterGroup[x].teleportMarker.transform.rotation;
					
					if(CharacterGroup[x].obj.GetComponent<LegAnimator>() != null){
						CharacterGroup[x].obj.GetComponent<LegAnimator>().enabled = true;	
					}
				}
		
				if(CharacterGroup[x].useScaleChange){
					CharacterGroup[x].obj.transform.localScale = CharacterGroup[x].finalScale;
				}
				
				// With playIdleAnimation, clipString is stopped. If CharacterProperties exists,
				// currentIdle is only filled with MotionGroup1 when empty and nothing is
				// cross-faded; otherwise the object cross-fades to "Idle" when it has that clip. A
				// fade of 0.001 seconds makes the switch practically instant.
				if(CharacterGroup[x].useAnimation){
					
					if(CharacterGroup[x].playIdleAnimation){
						
						CharacterGroup[x].obj.animation.Stop(CharacterGroup[x].clipString);
						
						if(CharacterGroup[x].obj.GetComponent<CharacterProperties>() != null){
							

							if(CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle == null && CharacterGroup[x].obj.animation.GetClip("MotionGroup1") != null){

								CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = CharacterGroup[x].obj.animation.GetClip("MotionGroup1");

							}
						}else{
							if(CharacterGroup[x].obj.animation.GetClip("Idle") != null){

								CharacterGroup[x].obj.animation.CrossFade("Idle", 0.001f);
								
							}	
						
							if(CharacterGroup[x].obj.GetComponent<CharacterProperties>() != null && CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle != null){
					
								CharacterGroup[x].obj.animation.CrossFade(CharacterGroup[x].obj.GetComponent<CharacterProperties>().currentIdle.name, 0.001f);
					
							}
						}
						
					}else{
						CharacterGroup[x].obj.animation.CrossFade(CharacterGroup[x].clipString, 0.001f);
					
					}
					
				}
				
				// The effect value is always applied. The target is set in two steps, and when
				// useHeadLookDefaulTargetObject is on, the second assignment replaces the found
				// target with the controller's defaultTargetObject.
				if(CharacterGroup[x].useHeadLookController && CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>() != null){
					
					CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().effect = CharacterGroup[x].headLookControllerEffect;
					
					if(CharacterGroup[x].headLookControllerTargetObject != null){
						CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().targetObject = CharacterGroup[x].headLookControllerTargetObject;
					}
					
					
					if(CharacterGroup[x].useHeadLookDefaulTargetObject){
					
						CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().targetObject = CharacterGroup[x].obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
						
					}
				}
				
				y = 0;

					// Entries with useMount false are skipped but still advance y. If parentObj is
					// empty it defaults to the character's transform, found again by objName.
					while(y < CharacterGroup[x].MountGroup.Length){
						if(CharacterGroup[x].MountGroup[y].useMount){
						
						//find mount objects..
						//if there's no reference, find it..
						
						if(!CharacterGroup[x].MountGroup[y].mountObj && GameObject.Find(CharacterGroup[x].MountGroup[y].mountObjName) != null){
						
							CharacterGroup[x].MountGroup[y].mountObj = GameObject.Find(CharacterGroup[x].MountGroup[y].mountObjName); 
						
						}
						
						if(!CharacterGroup[x].MountGroup[y].parentObj && GameObject.Find(CharacterGroup[x].objName) != null){
							
							CharacterGroup[x].MountGroup[y].parentObj = GameObject.Find(CharacterGroup[x].objName).transform;
						
						}
						
						// GetComponentsInChildren includes parentObj itself and all descendants.
						// If several transforms carry mountPointName, the last one visited is
						// kept.
						if(CharacterGroup[x].MountGroup[y].parentObj){
						
							foreach(Transform tempMountPoint in CharacterGroup[x].MountGroup[y].parentObj.GetComponentsInChildren<Transform>()) {
									
									if(tempMountPoint.name == CharacterGroup[x].MountGroup[y].mountPointName){

										CharacterGroup[x].MountGroup[y].mountPoint = tempMountPoint;
									}
							}
						}
						
						//once they're objects are linked..
						//position..
						//find the correct mount point..
			
						if(CharacterGroup[x].MountGroup[y].mountObj != null && CharacterGroup[x].MountGroup[y].mountPoint){
						
							CharacterGroup[x].MountGroup[y].startPosition = CharacterGroup[x].MountGroup[y].mountObj.transform.position;
						
							CharacterGroup[x].MountGroup[y].mountObj.transform.parent = CharacterGroup[x].MountGroup[y].mountPoint.transform;
							CharacterGroup[x].MountGroup[y].mountObj.transform.position = CharacterGroup[x].MountGroup[y].mountPoint.transform.position;
							CharacterGroup[x].MountGroup[y].mountObj.transform.rotation = CharacterGroup[x].MountGroup[y].mountPoint.transform.rotation;
							
						}
						
						//FixTool Offset..
						
						if(CharacterGroup[x].MountGroup[y].offset){
							if(CharacterGroup[x].MountGroup[y].mountObj){
								CharacterGroup[x].MountGroup[y].mountObj.transform.position = CharacterGroup[x].MountGroup[y].mountObj.transform.position + CharacterGroup[x].MountGroup[y].offSetPosition;
							}else{
								Debug.Log("There's no object assigned to be mounted in event " + gameObject.name + " in sequence " + transform.parent.gameObject.name);
							}
						}
										
						}
						y++;
					}
					
					y = 0;
					
					// Only entries with useRenderUpdate true are applied; an object that cannot be
					// found by name is left alone.
					while(y < CharacterGroup[x].RenderGroup.Length){
						if(CharacterGroup[x].RenderGroup[y].useRenderUpdate){
						
						if(!CharacterGroup[x].RenderGroup[y].renderObj && GameObject.Find(CharacterGroup[x].RenderGroup[y].renderObjName) != null){
						
							CharacterGroup[x].RenderGroup[y].renderObj = GameObject.Find(CharacterGroup[x].RenderGroup[y].renderObjName); 
						
						}
						
						if(CharacterGroup[x].RenderGroup[y].renderObj != null){
						CharacterGroup[x].RenderGroup[y].renderObj.renderer.enabled = CharacterGroup[x].RenderGroup[y].renderState;
						}
										
						}
						y++;
					}
					
				
				x++;
			}
			
			//only set if...not null..
			
			
			if(!CameraGroup.cam2  && GameObject.Find(CameraGroup.cam2Name) != null && CameraGroup.useCameraSwitch){ //For Some Reason, Won't Work On Load..Assumed Nothing Was Loaded..
				CameraGroup.cam2 = GameObject.Find(CameraGroup.cam2Name).GetComponent<Camera>();
			}
			
			
			
			if(CameraGroup.useCameraSwitch){
			// Whatever currently carries the MainCamera tag becomes cam1, which is the camera
			// being switched away from.
			CameraGroup.cam1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			CameraGroup.cam1Name = GameObject.FindGameObjectWithTag("MainCamera").name;

			if(!CameraGroup.cam2  && GameObject.Find(CameraGroup.cam2Name) != null){ //For Some Reason, Won't Work On Load..Assumed Nothing Was Loaded..
			CameraGroup.cam2 = GameObject.Find(CameraGroup.cam2Name).GetComponent<Camera>();
			}
			
			// A DynamicLoadProperties component with useCustomLightgroup supplies the light group
			// name; otherwise the name is the camera name plus "_LightGroup", so "CamA" gives
			// "CamA_LightGroup".
			if( GameObject.Find(CameraGroup.cam1Name).GetComponent<DynamicLoadProperties>() != null && GameObject.Find(CameraGroup.cam1Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup == true){
				CameraGroup.cam1LightsName = GameObject.Find(CameraGroup.cam1Name).GetComponent<DynamicLoadProperties>().customLightgroupName;
			}else{
				CameraGroup.cam1LightsName = CameraGroup.cam1Name + "_LightGroup";	
			}
			
			
			if(	GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>()!= null  && GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>().useCustomLightgroup == true){
				CameraGroup.cam2LightsName = GameObject.Find(CameraGroup.cam2Name).GetComponent<DynamicLoadProperties>().customLightgroupName;
			}else{
					CameraGroup.cam2LightsName = CameraGroup.cam2Name + "_LightGroup";	
			}
			
			}
			

			
			// Cameras are swapped only when cam2 is currently disabled. Retagging cam2 as
			// MainCamera means the next event's cam1 lookup returns this event's cam2.
			if(CameraGroup.cam2 && CameraGroup.cam2.enabled == false && CameraGroup.useCameraSwitch){
				
				CameraGroup.cam1.enabled = false;
				CameraGroup.cam2.enabled = true;
				
				CameraGroup.cam1.tag = "Camera";
				CameraGroup.cam2.tag = "MainCamera";
				
			}
			
			if(CameraGroup.useCameraSwitch){
			
			// Lights change only when both light groups are found. Iterating a Transform visits
			// its direct children only; cam1's lights are disabled before cam2's are enabled, so a
			// light in both groups ends up on.
			if(GameObject.Find(CameraGroup.cam1LightsName) != null && GameObject.Find(CameraGroup.cam2LightsName)){
				
				CameraGroup.cam1LightGroup = GameObject.Find(CameraGroup.cam1LightsName).transform;
			
					foreach(Transform tempCam in CameraGroup.cam1LightGroup){
						if(tempCam.GetComponent<Light>() != null){
							
							tempCam.GetComponent<Light>().enabled = false;
						
						}
					}
					
					CameraGroup.cam2LightGroup = GameObject.Find(CameraGroup.cam2LightsName).transform;
			
					foreach(Transform tempCam in CameraGroup.cam2LightGroup){
						if(tempCam.GetComponent<Light>() != null){
							
							tempCam.GetComponent<Light>().enabled = true;
						}
					}
			
			
			}
			
			// Other code can read the camera that was replaced from GlobalContext under
			// "PreviousCamera".
			PosScript.GlobalContext.Set<string>("PreviousCamera", CameraGroup.cam1Name);
			
			
			
			}
			
			//If Custom Script...Play..
			x = 0;

			// Custom scripts run in array order, whether or not the camera was switched.
			while(x < CustomScriptGroup.Length){

				if(CustomScriptGroup[x].useCustomScript){
					
					playCustomScript(CustomScriptGroup[x].customScriptName);
					
				}
				
				x++;

			}
			
		}
		
		// Reached on both muted and unmuted runs.
		base.Play();
	}
	
	public override void Stop(){
	
		base.Stop();
		
		
	}
	#endregion
	
	#region Working Functions
	
	/// <summary>
	/// Returns tempPath as given; tempClip is not read.
	/// </summary>
	private string getAnimationPath(AnimationClip tempClip, string tempPath){
		
		return tempPath;
	}
	
	/// <summary>
	/// Both listed names call the same routine. The first passes the value stored under
	/// "FlirtLevelString" and the second the one under "FlirtLevelPreviousString".
	/// </summary>
	public void playCustomScript(string inScriptName){
				
		//if has custom script..run script..
		
		switch(inScriptName) {
		
		
		case "DominiqueMainRoomMoveForCamera":
			
			DominiqueMainRoomMoveForCamera(PosScript.GlobalContext.Get<string>("FlirtLevelString"));	
			
			break;
			
		case "DominiqueMainRoomMoveForCameraStageChange":
			
			DominiqueMainRoomMoveForCamera(PosScript.GlobalContext.Get<string>("FlirtLevelPreviousString"));	
			
			break;
			
		default:
		
			Debug.LogError("Can't find custom script named : " + inScriptName);
			break;
			
		}
		
		
		
	}
	
	/// <summary>
	/// The marker name is built from cam2Name and the level: cam2Name "CamB" with level "2" gives
	/// "EventMarker_DominiqueSitting_CamB_FlirtStage2". If no object has that name, the general
	/// "EventMarker_DominiqueSitting" marker is used.
	/// </summary>
	private void DominiqueMainRoomMoveForCamera(string inFlirtLevel){
			
			//Grab Objects
		
			GameObject tempNPCObj = null;
			GameObject tempAnimationObj = null;
			GameObject tempHeadLookerSmooth = null;
			
			
			string tempNPCName = null;
			
			tempNPCName = "EventMarker_DominiqueSitting_" + CameraGroup.cam2Name + "_FlirtStage" + inFlirtLevel;
			
			tempHeadLookerSmooth = GameObject.Find(tempNPCName);
			
			
			tempNPCObj = GameObject.Find("DominiqueFreyre");
			
			AnimationState tempAnimationStateSoft = tempNPCObj.animation["Script_TalkHead_HeadTurnLeftLayer4"];
			AnimationState tempAnimationStateHard = tempNPCObj.animation["Script_TalkHead_HeadTurnUpLayer4"];

				float tempAnimationHardFrequency = 1;
				
				AnimationState tempAnimationStateHard2 = tempNPCObj.animation["Script_TalkHead_HeadTurnUpLayer4"];

				float tempAnimationHardFrequency2 = 1;
				
				// Levels "1" to "4" pick two blend weights by cam2Name; any other level, or any
				// camera not listed, gives 0 for both. For example, level "2" with
				// "Camera_TalkGabriellaOverShoulderMalachiPrefab" gives 0.35 and 0.05.
				if(inFlirtLevel == "1")
				{
				
				
					
					switch(CameraGroup.cam2Name) 
					{
						
						case "Camera_TalkGabriellaGroupPrefab":
					
							tempAnimationHardFrequency = .15f;
			
							tempAnimationHardFrequency2 = 0f;
						break;
						
						case "Camera_TalkGabriellaOverShoulderDominiquePrefab":
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
							
						break;
						
						case "Camera_TalkGabriellaOverShoulderMalachiPrefab":
							
							tempAnimationHardFrequency = .3f;
			
							tempAnimationHardFrequency2 = 0f;							
						
						break; 
						
						default:
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
						
						break;
					}
			
				}else if(inFlirtLevel == "2"){
				
					switch(CameraGroup.cam2Name) 
					{
						
						case "Camera_TalkGabriellaGroupPrefab":
					
							tempAnimationHardFrequency = .1f;
			
							tempAnimationHardFrequency2 = .05f;
						break;
						
						case "Camera_TalkGabriellaOverShoulderDominiquePrefab":
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
							
						break;
						
						case "Camera_TalkGabriellaOverShoulderMalachiPrefab":
							
							tempAnimationHardFrequency = .35f;
			
							tempAnimationHardFrequency2 = .05f;						
						
						break; 
						
						default:
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
						
						break;
					}
					
				}else if(inFlirtLevel =="3"){
					
					switch(CameraGroup.cam2Name) 
					{
						
						case "Camera_TalkGabriellaGroupPrefab":
					
							tempAnimationHardFrequency = .125f;
			
							tempAnimationHardFrequency2 = .075f;
						break;
						
						case "Camera_TalkGabriellaOverShoulderDominiquePrefab":
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
							
						break;
						
						case "Camera_TalkGabriellaOverShoulderMalachiPrefab":
							
							tempAnimationHardFrequency = .30f;
			
							tempAnimationHardFrequency2 = .05f;						
						
						break; 
						
						default:
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
						
						break;
					}
					
				}else if(inFlirtLevel == "4"){
					
					switch(CameraGroup.cam2Name) 
					{
						
						case "Camera_TalkGabriellaGroupPrefab":
					
							tempAnimationHardFrequency = .1f;
		
							tempAnimationHardFrequency2 = 0f;
						break;
						
						case "Camera_TalkGabriellaOverShoulderDominiquePrefab":
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
							
						break;
						
						case "Camera_TalkGabriellaOverShoulderMalachiPrefab":
							
							tempAnimationHardFrequency = .15f;
			
							tempAnimationHardFrequency2 = .05f;						
						
						break; 
						
						default:
							
							tempAnimationHardFrequency = 0f;
			
							tempAnimationHardFrequency2 = 0f;
						
						break;
					}
					
				}else{
				
					tempAnimationHardFrequency = 0;
		
					tempAnimationHardFrequency2 = 0;
				}
				
				
				
				// ClampForever holds each state on its last frame once it ends. Layers 17 and 18
				// put the two states on separate layers.
				tempAnimationStateHard2.blendMode = AnimationBlendMode.Blend;
				tempAnimationStateHard2.wrapMode = WrapMode.ClampForever;
				tempAnimationStateHard2.layer = 17;
				
				tempAnimationStateSoft.blendMode = AnimationBlendMode.Blend;
				tempAnimationStateSoft.wrapMode = WrapMode.ClampForever;
				tempAnimationStateSoft.layer = 18;
				
				
			if(!tempHeadLookerSmooth){ //if not found..
				tempHeadLookerSmooth = GameObject.Find("EventMarker_DominiqueSitting");
			}
			
			tempAnimationObj = GameObject.Find("Malachi");
			
			
			// The object named "Malachi" gets scale 1.01 for the over-shoulder-Dominique camera
			// and 1.025 for every other camera.
			switch(CameraGroup.cam2Name) {
				
				//if dominique is talking to gab and malachi, use a closer malachi..
				case "Camera_TalkGabriellaOverShoulderDominiquePrefab":
					
					tempAnimationObj.transform.localScale = new UnityEngine.Vector3(1.01f, 1.01f, 1.01f);
					
					break;
					
					
				default: 
					
					tempAnimationObj.transform.localScale = new UnityEngine.Vector3(1.025f, 1.025f, 1.025f);
					
					break;
				}
			
			
			Debug.LogError("Running Custom Script for Dominique Main Room");
			
			// The NPC is snapped to the chosen marker. Then the first weight is blended into the
			// left-turn state and the second into the up-turn state over 0.001 seconds.
			tempNPCObj.transform.position = tempHeadLookerSmooth.transform.position;
			tempNPCObj.transform.rotation = tempHeadLookerSmooth.transform.rotation;
			
			tempNPCObj.animation.Blend(tempAnimationStateSoft.name, tempAnimationHardFrequency, 0.001f);
			tempNPCObj.animation.Blend(tempAnimationStateHard.name, tempAnimationHardFrequency2, 0.001f);
			
			
	}
	#endregion
}
