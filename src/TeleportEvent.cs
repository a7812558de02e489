/*
 * Moves a target object onto a marker object's position and, optionally, its rotation when the
 * event plays. The object and the marker can come from direct references, from stored names looked
 * up with GameObject.Find, or from strings in PosScript.GlobalContext under the keys EventArg1 to
 * EventArg12, picked by the two enum fields. Reload keeps the stored names in step with the
 * assigned objects so the name lookup can find them again. The move is skipped when the object
 * already lies within the minimum distance of the marker, but the rotation is still copied, and
 * Stop copies the rotation once more.
 */
using UnityEngine;

public class TeleportEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public GameObject teleportMarker;
	public string teleportMarkerName;
	/// <summary>
	/// Read in both Play and Stop. When true, the object takes the marker's world rotation even
	/// when it was close enough to skip the position move.
	/// </summary>
	public bool matchRotationOfTeleportMarker = true;
	/// <summary>
	/// When set, any LegAnimator on the object is switched off for the position or rotation change
	/// and switched back on right after it.
	/// </summary>
	public bool adjustLegAnimator;
	private bool usingArg = false;
	private bool usingMarkerArg = false;
	/// <summary>
	/// Picks which context key supplies the object's name. The members Arg1 to Arg12 map to the
	/// keys EventArg1 to EventArg12.
	/// </summary>
	public ArgsEnum ArgsNames;
	/// <summary>
	/// There is one flag per ArgsEnum member. Play sets the flag for the chosen member, then reads
	/// the matching context key whenever any flag is true.
	/// </summary>
	private bool argument1;
	private bool argument2;
	private bool argument3;
	private bool argument4;
	private bool argument5;
	private bool argument6;
	private bool argument7;
	private bool argument8;
	private bool argument9;
	private bool argument10;
	private bool argument11;
	private bool argument12;
	/// <summary>
	/// Picks which context key supplies the marker's name. Argument3, for example, reads the same
	/// key EventArg3 that Arg3 reads for the object.
	/// </summary>
	public ArgsMarkerEnum ArgsMarkerNames;
	private bool argumentMarker1;
	private bool argumentMarker2;
	private bool argumentMarker3;
	private bool argumentMarker4;
	private bool argumentMarker5;
	private bool argumentMarker6;
	private bool argumentMarker7;
	private bool argumentMarker8;
	private bool argumentMarker9;
	private bool argumentMarker10;
	private bool argumentMarker11;
	private bool argumentMarker12;
	/// <summary>
	/// When true, Play uses customMinimumDistance as the threshold instead of the fixed 0.1.
	/// </summary>
	public bool useCustomMinimumDistance; 
	public float customMinimumDistance = 0.0001f;	
	private float distanceToMarker;
	/// <summary>
	/// Threshold in world units. The object is moved only when it is strictly farther than this
	/// from the marker, and the value is set again on each Play.
	/// </summary>
	private float minimumDistanceToMarker = 0.1f;
	
	public TeleportEvent () {}
	
	/// <summary>
	/// Copies each assigned object's name into its stored name field, so Play can find the object
	/// by name when the reference is empty. A missing reference leaves the stored name as it is.
	/// </summary>
	public override void Reload()
	{
		if((obj) && (obj.name != null) && (obj.name != objName))
		{
			objName = obj.name;
		}

		if((teleportMarker) && (teleportMarker.name != null) && (teleportMarker.name != teleportMarkerName))
		{
			teleportMarkerName = teleportMarker.name;
		}
	}
	
	private void Start () {
	}
	
	/// <summary>
	/// Resolves the object first, then the marker, then moves and rotates. All of this runs only
	/// when muteEvent is false, and base.Play runs in every case.
	/// </summary>
	public override void Play ()
	{
		if(!muteEvent)
		{
			// Matches on the enum member's name, so the case strings must equal the ArgsEnum
			// member names exactly.
			switch(ArgsNames.ToString())
			{
				case "None":
					usingArg = false;
					break;
				case "Arg1":
					argument1 = true;
					break;
				case "Arg2":
					argument2 = true;
					break;
				case "Arg3":
					argument3 = true;
					break;
				case "Arg4":
					argument4 = true;
					break;
				case "Arg5":
					argument5 = true;
					break;
				case "Arg6":
					argument6 = true;
					break;
				case "Arg7":
					argument7 = true;
					break;
				case "Arg8":
					argument8 = true;
					break;	
				case "Arg9":
					argument9 = true;
					break;						
				case "Arg10":
					argument10 = true;
					break;
				case "Arg11":
					argument11 = true;
					break;					
				case "Arg12":
					argument12 = true;
					break;					
			}
			if(argument1 || argument2 || argument3 || argument4 || argument5 || argument6 || argument7 || 
				argument8 || argument9 || argument10 || argument11 || argument12)
			{
				usingArg = true;
			}
			
			if(usingArg == true)
			{
				// The checks run in ascending order and each one overwrites objName, so if several
				// flags are true the highest-numbered key wins.
				if(argument1 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if(argument2 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg2");
				}			
				if(argument3 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg3");
				}	
				if(argument4 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
				if(argument5 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
				if(argument6 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
				if(argument7 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
				if(argument8 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
				if(argument9 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
				if(argument10 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
				if(argument11 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg11");
				}	
				if(argument12 == true)
				{
					objName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
			}		
			// A fresh lookup happens when no object is assigned or when an argument supplied the
			// name. Otherwise the assigned reference is kept, even if objName differs from it.
			if((!(obj)) || (usingArg == true))
			{
				obj = GameObject.Find(objName);
			}
			// Matches against the ArgsMarkerEnum member names, which use the prefix Argument
			// rather than Arg.
			switch(ArgsMarkerNames.ToString())
			{
				case "None":
					usingMarkerArg = false;
					break;
				case "Argument1":
					argumentMarker1 = true;
					break;
				case "Argument2":
					argumentMarker2 = true;
					break;
				case "Argument3":
					argumentMarker3 = true;
					break;
				case "Argument4":
					argumentMarker4 = true;
					break;
				case "Argument5":
					argumentMarker5 = true;
					break;
				case "Argument6":
					argumentMarker6 = true;
					break;
				case "Argument7":
					argumentMarker7 = true;
					break;
				case "Argument8":
					argumentMarker8 = true;
					break;	
				case "Argument9":
					argumentMarker9 = true;
					break;						
				case "Argument10":
					argumentMarker10 = true;
					break;
				case "Argument11":
					argumentMarker11 = true;
					break;					
				case "Argument12":
					argumentMarker12 = true;
					break;					
			}
			if(argumentMarker1 || argumentMarker2 || argumentMarker3 || argumentMarker4 || argumentMarker5 || argumentMarker6 || argumentMarker7 || 
				argumentMarker8 || argumentMarker9 || argumentMarker10 || argumentMarker11 || argumentMarker12)
			{
				usingMarkerArg = true;
			}
			
			if(usingMarkerArg == true)
			{
				if(argumentMarker1 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if(argumentMarker2 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg2");
				}			
				if(argumentMarker3 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg3");
				}	
				if(argumentMarker4 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
				if(argumentMarker5 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
				if(argumentMarker6 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
				if(argumentMarker7 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
				if(argumentMarker8 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
				if(argumentMarker9 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
				if(argumentMarker10 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
				if(argumentMarker11 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg11");
				}	
				if(argumentMarker12 == true)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
			}
			// Example: with useCustomMinimumDistance false the threshold is 0.1, so an object 0.05
			// from the marker stays put. With the custom default of 0.0001 the same object would
			// be moved.
			if(useCustomMinimumDistance == true)
			{
				minimumDistanceToMarker = customMinimumDistance;
			} else
			{
				minimumDistanceToMarker = 0.1f;
			}			
			if((!(teleportMarker)) || (usingMarkerArg == true))
			{
				teleportMarker = GameObject.Find(teleportMarkerName);
			}
			// Without both objects nothing is moved or rotated, and nothing is logged.
			if((obj) && (teleportMarker))
			{
				distanceToMarker = Vector3.Distance(obj.transform.position, teleportMarker.transform.position);
				// The comparison is strict, so an object exactly at the threshold distance is not
				// moved.
				if(distanceToMarker > minimumDistanceToMarker) 
				{
					if((obj.GetComponent<LegAnimator>() != null) && (adjustLegAnimator == true))
					{
						obj.GetComponent<LegAnimator>().enabled = false;
					}
						// Only the position is set here. The rotation is handled in the separate
						// block below.
						obj.transform.position = teleportMarker.transform.position;
						// StopCoroutine with a string stops only coroutines started under that
						// name on that component. Players and NPCs use different controller types,
						// and only the NPC branch checks that the component exists.
						if(obj.tag == "Player")
						{
							obj.GetComponent<ClickCharacterNavMeshController>().StopCoroutine("FinalNavRotation");
						}
						if((obj.tag == "NPC") && (obj.GetComponent<NPCNavMeshController>() != null))
						{
							obj.GetComponent<NPCNavMeshController>().StopCoroutine("FinalNavRotation");
						}						
						// Players and NPCs that carry a XaitMoveComponent get StopEntity called on
						// it after the jump.
						if((obj.tag == "Player") || ((obj.tag == "NPC")))
						{
							if (obj.GetComponent<XaitMoveComponent>() != null)
							{
								obj.GetComponent<XaitMoveComponent>().StopEntity();
							}
						}	
					if((obj.GetComponent<LegAnimator>() != null) && (adjustLegAnimator == true))
					{
						obj.GetComponent<LegAnimator>().enabled = true;
					}					
					if(!(obj))
					{
						Debug.Log("This event " + this.gameObject.name + " in this sequence " + this.transform.parent.gameObject.name + " has no object currently assigned");
					}
					if(!(teleportMarker))
					{
						Debug.Log("This event "+ this.gameObject.name + " in this sequence " + this.transform.parent.gameObject.name + " has no teleport marker currently assigned");
					}					
				}
				// Runs whether or not the position moved, so an object already near the marker
				// still takes the marker's facing.
				if(matchRotationOfTeleportMarker == true)
				{
					if((obj.GetComponent<LegAnimator>() != null) && (adjustLegAnimator == true))
					{
						obj.GetComponent<LegAnimator>().enabled = false;
					}
					obj.transform.rotation = teleportMarker.transform.rotation;					
					if((obj.GetComponent<LegAnimator>() != null) && (adjustLegAnimator == true))
					{
						obj.GetComponent<LegAnimator>().enabled = true;
					}
				}
			}
		}
		base.Play();
	}	
	
	/// <summary>
	/// Copies the marker's rotation again when the event ends, if both objects are present and
	/// matching is on. The position is not changed here.
	/// </summary>
	public override void Stop ()
	{
		if(!muteEvent)
		{
			if((obj != null) && (teleportMarker != null) && (matchRotationOfTeleportMarker == true))
			{
				obj.transform.rotation = teleportMarker.transform.rotation;
			}
		}
		base.Stop();
	}
	
	public enum ArgsEnum
	{
		None,
		Arg1,
		Arg2,
		Arg3,
		Arg4,
		Arg5,
		Arg6,
		Arg7,
		Arg8,
		Arg9,
		Arg10,
		Arg11,
		Arg12
	}
	
	public enum ArgsMarkerEnum
	{
		None,
		Argument1,
		Argument2,
		Argument3,
		Argument4,
		Argument5,
		Argument6,
		Argument7,
		Argument8,
		Argument9,
		Argument10,
		Argument11,
		Argument12
	}
}
