/*
 * A graph node like the method launcher, except that each handler answers a yes/no question about
 * a puzzle, a telescope or a traffic light and the answer leaves through Output. An unrecognised
 * name logs an error and yields false, so false may mean either a real negative or a bad name.
 * Each handler finds its target by name on every call and leaves the decision to that object's
 * component.
 */
using UnityEngine;
using System;

[NodePath("Meta")]
[FriendlyName("Moebius Method Launcher Output Boolean")]
public class PosScriptMeta_MoebiusMethodLauncherOutputBoolean : PosScriptLogic
{
	//-------------------------
	//	Variables
	//-------------------------
	
	public GameObject obj1;
	public GameObject obj2;
	public GameObject obj3;
	public GameObject obj4;
	public GameObject obj5;
	public GameObject obj6;
	public GameObject obj7;

	//-------------------------
	//	Output
	//-------------------------

	public bool Out { get { return true; } }
	
	public void In ([FriendlyName("Method Name")]string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4, [FriendlyName("Output")]out bool Output)
	{
		Output = LaunchMethod(methodName, arg1, arg2, arg3, arg4);
	}
	
	//-------------------------
	//	Methods
	//-------------------------
	
	
	bool LaunchMethod(string methodName, string arg1, string arg2, string arg3, string arg4)
	{
		switch(methodName)
		{
			case "ManhattanPuzzleBoxCheckComplete":
				return ManhattanPuzzleBoxCheckComplete();
			case "ManhattanPuzzleBoxCheckPieceLocked":
				return ManhattanPuzzleBoxCheckPieceLocked(arg1);
			case "ParisCatacombsPuzzleCheckComplete":
				return ParisCatacombsPuzzleCheckComplete(arg1);
			case "QatarWheelPuzzleCheckComplete":
				return QatarWheelPuzzleCheckComplete();
			case "QatarWheelPuzzleCheckImageCorrect":
				return QatarWheelPuzzleCheckImageCorrect(arg1);
			case "TrafficLightCanCharacterCross":
				return TrafficLightCanCharacterCross(arg1);
			case "TrafficLightsetCharacterIsCrossing":
				return TrafficLightsetCharacterIsCrossing(arg1);
			case "ZurichTelescopeVerifyLocation":
				return ZurichTelescopeVerifyLocation(arg1, arg2);
			default:
				Debug.LogError("Can't find method with name: " + methodName);
				return false;
		}
	}
	
	bool ManhattanPuzzleBoxCheckComplete()
	{
		obj1 = GameObject.Find("Puzzlebox");		
		return obj1.GetComponent<PosMoePuzzleBox>().puzzleCheckCorrect();
	}
	
	bool ManhattanPuzzleBoxCheckPieceLocked(string arg1)
	{
		obj1 = GameObject.Find(arg1);
		
		// Returns false instead of throwing when the named object is missing or has no piece
		// component.
		if(obj1 && obj1.GetComponent<PosMoePuzzleBoxPiece>() != null)
			return obj1.GetComponent<PosMoePuzzleBoxPiece>().locked;
		
		return false;
	}
	
	bool ParisCatacombsPuzzleCheckComplete(string arg1)
	{
		obj1 = GameObject.Find("SkullBonePuzzle");
		return obj1.GetComponent<ArrayTest>().puzzleCheckCorrect();
	}
	
	bool QatarWheelPuzzleCheckComplete()
	{
		obj1 = GameObject.Find("WheelPuzzle_ResultTracker");
		return obj1.GetComponent<PosMoeWheelPuzzle>().puzzleCheckComplete();
	}
	
	bool QatarWheelPuzzleCheckImageCorrect(string arg1)
	{
		obj1 = GameObject.Find("WheelPuzzle_ResultTracker");
		return obj1.GetComponent<PosMoeWheelPuzzle>().puzzleCheckImageCorrect(arg1);
	}
	
	bool TrafficLightCanCharacterCross(string arg1)
	{
		obj1 = GameObject.Find("TrafficLight");
		
		// arg1 must parse as an integer. A missing TrafficLight gives false, but one without the
		// component throws.
		if(obj1)
			return obj1.GetComponent<PathFromTrackTrafficLight>().canCharacterCross(int.Parse(arg1));
		
		return false;
	}
	
	bool TrafficLightsetCharacterIsCrossing(string arg1)
	{
		bool returnBool = false;
		obj1 = GameObject.Find("TrafficLight");
		
		// Only the exact spellings true, True and TRUE set the flag, so "1" or "tRue" count as
		// false. This check runs before the null check, so a null arg1 throws even when the light
		// is absent.
		if(arg1.Equals("true") || arg1.Equals("True") || arg1.Equals("TRUE"))
			returnBool = true;
		
		if(obj1)
			return obj1.GetComponent<PathFromTrackTrafficLight>().setCharacterIsCrossing(returnBool);
		
		return false;
	}
	
	bool ZurichTelescopeVerifyLocation(string arg1, string arg2)
	{
		obj1 = GameObject.Find(arg1);
		// arg1 names the telescope object, and arg2 is a location number passed on without the
		// one-based shift used for puzzle indices.
		return obj1.GetComponent<PosMoeTelescopePuzzle>().VerifyLocation(int.Parse(arg2));
	}
}
