using System;
using UnityEngine;
using Phoenix.Ui;

/// <summary>
/// Detaches an object from its parent and optionally moves it to a fixed point, or to a marker and
/// under it. It can also destroy the object on Stop.
/// </summary>
public class DisMountEvent : GameEvent
{
	public bool muteEvent = false;
	
	public GameObject disMountObj;
	public string disMountObjName;
	public argsEnum disMountObjArgument = argsEnum.None;
	
	public argsEnum parentObjArgument = argsEnum.None;
	public GameObject parentObj = null;
	public string parentObjName;
	public Vector3 destination = new Vector3(0,0,0);
	
	public bool destroyOnDisMount = false;
	public bool reposition = false;
	public bool dismountToMarker = false;
	public GameObject dismountMarker;
	public string dismountMarkerName;
	public argsEnum dismountMarkerArgument;
	// Same as for other Events !!!
	public enum argsEnum
	{
		/// <summary>
		/// Any value but None is used by name as a key into PosScript.GlobalContext. The string
		/// found there names the scene object.
		/// </summary>
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15,
	}
	
	/// <summary>
	/// Caches object names so that Start and Play can find them again by name.
	/// </summary>
	public override void Reload()
	{
		if ((disMountObj) && disMountObj.name != null && disMountObj.name != disMountObjName) {
			disMountObjName = disMountObj.name;
		}
		if ((parentObj) && parentObj.name != null && parentObj.name != parentObjName) {
			parentObjName = parentObj.name;
		}
		if (dismountMarker && dismountMarker.name != null && dismountMarker.name != dismountMarkerName) {
			dismountMarkerName = dismountMarker.name;
		}	
	}

	public void Start()
	{		
		// Argument names are resolved first so that the name lookups below use them.
		if (muteEvent == false)
		{
			if (!disMountObjArgument.ToString().Equals("None")) {
				disMountObjName = GameObject.Find(PosScript.GlobalContext.Get<string>(disMountObjArgument.ToString())).name;
			}
			if (!parentObjArgument.ToString().Equals("None")) {
				parentObjName = GameObject.Find(PosScript.GlobalContext.Get<string>(parentObjArgument.ToString())).name;
			}
			if (!dismountMarkerArgument.ToString().Equals("None")) {
				dismountMarkerName = GameObject.Find(PosScript.GlobalContext.Get<string>(dismountMarkerArgument.ToString())).name;
			}	
			
			// Used () || () || ... instead of || in order to check if it's null first, so that there won't be a NullReferenceException.
			if (!disMountObj || !disMountObjArgument.ToString().Equals("None")) {
				disMountObj = GameObject.Find(disMountObjName);
			}
			if (!parentObj || !parentObjArgument.ToString().Equals("None")) {
				parentObj = GameObject.Find(parentObjName);
			}	
			if (!dismountMarker) {						//removed !dismountMarker.transform.parent because CountSwimmerEvent sets it right before executing.
				if (dismountMarkerName != string.Empty || !dismountMarkerArgument.ToString().Equals("None")) {
					dismountMarker = GameObject.Find(dismountMarkerName);
				}
			}
			
		}
	}
	
	public override void Play()
	{
		
		// Somehow this is getting run before setting the object name
		// so it seems it's being referenced before being specified. Put a fix in to set the Start() method again just in case
		// that's not got set first.
		if (muteEvent == false)
		{ 
			
			if (!disMountObjArgument.ToString().Equals("None")) {
				disMountObjName = GameObject.Find(PosScript.GlobalContext.Get<string>(disMountObjArgument.ToString())).name;
			}
			if (!parentObjArgument.ToString().Equals("None")) {
				parentObjName = GameObject.Find(PosScript.GlobalContext.Get<string>(parentObjArgument.ToString())).name;
			}			
			if (!dismountMarkerArgument.ToString().Equals("None")) {
				dismountMarkerName = GameObject.Find(PosScript.GlobalContext.Get<string>(dismountMarkerArgument.ToString())).name;
			}	

			// Used () || () || ... instead of || in order to check if it's null first, so that there won't be a NullReferenceException.
			if (!disMountObj || !disMountObjArgument.ToString().Equals("None")) {
				disMountObj = GameObject.Find(disMountObjName);
			}
			if (!parentObj || !parentObjArgument.ToString().Equals("None")) {
				parentObj = GameObject.Find(parentObjName);
			}
			if (!dismountMarker || !dismountMarkerArgument.ToString().Equals("None")) {
				dismountMarker = GameObject.Find(dismountMarkerName);
			}
			
			
			// The marker move comes after the fixed reposition, so the marker wins when both are
			// set.
			if (disMountObj)
			{	
				disMountObj.transform.parent = null;
				
				if (reposition == true)
				{
					disMountObj.transform.position = destination;
				}
				if (dismountToMarker == true)
				{
					if (dismountMarker)
					{
						disMountObj.transform.position = dismountMarker.transform.position;
						// The position is set before reparenting, so the object stays at the
						// marker's world position.
						disMountObj.transform.parent = dismountMarker.transform;
					}
				}
			}
		}

		base.Play();
	}
	
	public override void Stop()
	{
		if (muteEvent == false)
		{ 
				
			if (destroyOnDisMount == true)
			{
				Destroy(disMountObj);
			}
		}
		base.Stop();
	}
}
