/*
 * Attaches one object to a named child transform of another. Play resolves the object, the parent
 * and the mount point name, either from inspector fields or from global context keys chosen by the
 * argsEnum fields. It then parents the object to the mount point and snaps its position and
 * rotation. ClearEvent detaches it again and moves it back to the world position saved at mount
 * time. Reload keeps the name fields in step with the references.
 */
using System;
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class MountEvent : GameEvent
{
    public bool muteEvent = false;
	
	public Transform parentObj;
	public string parentObjName;
	public argsEnum parentObjArgument = argsEnum.None;
	
	public GameObject mountObj;
	public string mountObjName;
	public argsEnum mountObjArgument = argsEnum.None;
	
	public Transform mountPoint;	
	public string mountPointName;
	public argsEnum mountPointArgument = argsEnum.None;
	
	
	public Vector3 offSetPosition = Vector3.zero;
	public Vector3 offSetRotation = Vector3.zero;
	
	public bool offset = false;
	
	public Vector3 startPosition;
	
	private GameObject originalAsset1;
	private GameObject originalAsset2;
	
	
	public override void Reload()
	{
		if (mountObj)
		{ 
			if ((mountObj.name != null)&&(mountObj.name != mountObjName))
			{
				
				mountObjName = mountObj.name;
			}
		} 
		if (parentObj && (parentObj.name != parentObjName))
		{
			parentObjName = parentObj.name;
		}
		
		if (mountPoint && (mountPoint.name != mountPointName))
		{
			mountPointName = mountPoint.name;
			parentObj = mountPoint.transform.root.parent;
		}
	}
	
	public override void Play()
	{
        if (!muteEvent)
        {
            if (!mountObj)
            {
                if (GameObject.Find(mountObjName) != null)
                {
                    mountObj = GameObject.Find(mountObjName);
                }
            }
            // An argument overrides any object resolved above. The enum name is the context key,
            // so with EventArg2 the object is the one named by the context value "EventArg2". A
            // name that is not found leaves mountObj null.
            if (!mountObjArgument.ToString().Equals("None"))
            {
                mountObj = GameObject.Find(PosScript.GlobalContext.Get<string>(mountObjArgument.ToString()));
            }

            if (!parentObj)
            {
                if (GameObject.Find(parentObjName) != null)
                {
                    parentObj = GameObject.Find(parentObjName).transform;
                }
            }
            if (!parentObjArgument.ToString().Equals("None"))
            {
                GameObject parentArgObj = GameObject.Find(PosScript.GlobalContext.Get<string>(parentObjArgument.ToString()));
                parentObj = parentArgObj != null ? parentArgObj.transform : null;
            }

            if (!mountPointArgument.ToString().Equals("None"))
            {
                mountPointName = PosScript.GlobalContext.Get<string>(mountPointArgument.ToString());
            }

	        if (parentObj)
	        {  
	            Transform[] children;

            children = parentObj.GetComponentsInChildren<Transform>();

            // GetComponentsInChildren includes the parent itself and all its descendants. The loop
            // does not stop at a match, so with duplicate names the last one found wins. With no
            // match, mountPoint keeps its previous value.
            foreach (Transform child in children)
            {
                if (child.name == mountPointName)
                {
                    mountPoint = child;
                }
            }
			}

            if (mountObj != null && mountPoint)
            {
                // This world position, taken before mounting, is what ClearEvent restores.
                startPosition = mountObj.transform.position;
                mountObj.transform.parent = mountPoint.transform;
                mountObj.transform.position = mountPoint.transform.position;
                mountObj.transform.rotation = mountPoint.transform.rotation;
            }
            if (offset)
            {
				// The offset is added in world space and applies whenever mountObj exists, even if
				// no mount point was found.
				if (mountObj) {
	                mountObj.transform.position += offSetPosition;
	            }
				else{
					Debug.Log("There's no object assigned to be mounted in event " +gameObject.name+" in sequence "+gameObject.transform.parent.gameObject.name);
				}
            }
        }
        base.Play();
	}

    public void ClearEvent()
    {
        MonoBehaviour.print("ClearEvent Called");
        
        isPlaying = false;
            
        // Only position is restored; the rotation taken from the mount point stays. mountObj must
        // still be set when this runs.
        mountObj.transform.parent = null;
        mountObj.transform.position = startPosition;
    }
	
	 // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        base.Stop();
    }
	public enum argsEnum {None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15};

}
