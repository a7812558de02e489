/*
 * A graph node variant whose handlers return strings through Output. They return single slot
 * values and saved layouts from the puzzle box and the skull and bone puzzle, and image data from
 * the wheel puzzle. Each call finds its puzzle object by name and reads from its component. An
 * unknown name logs an error and yields an empty string.
 */
using UnityEngine;
using System;

[NodePath("Meta")]
[FriendlyName("Moebius Method Launcher Output String")]
public class PosScriptMeta_MoebiusMethodLauncherOutputString : PosScriptLogic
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
	
	public void In ([FriendlyName("Method Name")] string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4, [FriendlyName("Output")]out string Output)
	{
		Output = LaunchMethod(methodName, arg1, arg2, arg3, arg4);
	}
	
	//-------------------------
	//	Methods
	//-------------------------
	
	
	string LaunchMethod(string methodName, string arg1, string arg2, string arg3, string arg4)
	{
		switch(methodName)
		{
			case "ManhattanPuzzleBoxGetPiece":
				return ManhattanPuzzleBoxGetPiece(arg1, arg2);
			case "ManhattanPuzzleBoxSavePieces":
				return ManhattanPuzzleBoxSavePieces(arg1);
			case "ParisCatacombsPuzzleGetSkull":
				return ParisCatacombsPuzzleGetSkull(arg1);
			case "ParisCatacombsPuzzleGetBone":
				return ParisCatacombsPuzzleGetBone(arg1);
			case "ParisCatacombsPuzzleSaveSkulls":
				return ParisCatacombsPuzzleSaveSkulls(arg1);
			case "ParisCatacombsPuzzleSaveBones":
				return ParisCatacombsPuzzleSaveBones(arg1);
			case "QatarWheelPuzzleCheckImageFound":
				return QatarWheelPuzzleCheckImageFound(arg1, arg2);
			case "QatarWheelPuzzleGetImage":
				return QatarWheelPuzzleGetImage(arg1);
			default:
				Debug.LogError("Can't find method with name: " + methodName);
				return string.Empty;
		}
	}
	
	string ManhattanPuzzleBoxGetPiece(string arg1, string arg2)
	{
		obj1 = GameObject.Find("Puzzlebox");
		// arg1 is a one-based section and arg2 a one-based slot, so 1 and 1 read
		// Section[0].Slots[0]. Zero or out-of-range values throw.
		string pieceValue = obj1.GetComponent<PosMoePuzzleBox>().Section[int.Parse(arg1)-1].Slots[int.Parse(arg2)-1];
		return pieceValue;
	}
	
	string ManhattanPuzzleBoxSavePieces(string arg1)
	{
		string boxLayout = string.Empty;
		obj1 = GameObject.Find("Puzzlebox");
		
		// The result is whatever SavePieces builds for that zero-based section.
		boxLayout = obj1.GetComponent<PosMoePuzzleBox>().SavePieces(int.Parse(arg1)-1);

		return boxLayout;
	}
	
	string ParisCatacombsPuzzleGetSkull(string arg1)
	{
		obj1 = GameObject.Find("SkullBonePuzzle");
		// arg1 is a one-based slot number, so 1 reads skullSlots[0].
		string skullValue = obj1.GetComponent<ArrayTest>().skullSlots[int.Parse(arg1)-1];;
		return skullValue;
	}
	
	string ParisCatacombsPuzzleGetBone(string arg1)
	{
		obj1 = GameObject.Find("SkullBonePuzzle");
		string boneValue = obj1.GetComponent<ArrayTest>().boneSlots[int.Parse(arg1)-1];;

		return boneValue;
	}
	
	string ParisCatacombsPuzzleSaveSkulls(string arg1)
	{
		string skulls = string.Empty;
		obj1 = GameObject.Find("SkullBonePuzzle");
		
		skulls = obj1.GetComponent<ArrayTest>().SaveSkulls();

		return skulls;
	}
	
	string ParisCatacombsPuzzleSaveBones(string arg1)
	{
		string bones = string.Empty;
		obj1 = GameObject.Find("SkullBonePuzzle");
		
		bones = obj1.GetComponent<ArrayTest>().SaveBones();

		return bones;
	}
	
	string QatarWheelPuzzleCheckImageFound(string arg1, string arg2)
	{
		bool imageFound = false;
		obj1 = GameObject.Find("WheelPuzzle_ResultTracker");
		
		imageFound = obj1.GetComponent<PosMoeWheelPuzzle>().puzzleCheckImageFound(arg1);
		
		if(imageFound)
		{
			// Returns one of three fixed names. A found image with arg2 exactly "FadeIn" gives the
			// fade-in name, a found image with any other arg2 gives the fade-out name, and an
			// image not found gives the off name. arg2 is read only when the image is found.
			if(arg2.Equals("FadeIn"))
				return "WheelSelectedImage_FadeIn";
			else
				return "WheelSelectedImage_FadeOut";
		}
		else
			return "WheelSelectedImage_Off";
	}
	
	string QatarWheelPuzzleGetImage(string arg1)
	{
		obj1 = GameObject.Find("WheelPuzzle_ResultTracker");
		// arg1 is one-based, so 1 requests image index 0.
		return obj1.GetComponent<PosMoeWheelPuzzle>().puzzleGetImage(int.Parse(arg1)-1);
	}
}
