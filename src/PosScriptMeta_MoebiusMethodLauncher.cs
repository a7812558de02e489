/*
 * A graph node that runs one of several scene-specific actions chosen by a method-name string,
 * passing up to four string arguments. In forwards to LaunchMethod, whose switch calls the
 * matching handler or logs an error for an unknown name. Each handler finds its targets by name
 * with GameObject.Find on every call and stores them in the shared obj fields. It then starts
 * animations, disables colliders, stops particles, sets a rotation, or forwards parsed arguments
 * to puzzle components. Numbers arrive as strings and go through int.Parse or float.Parse, and
 * puzzle indices are treated as one-based and shifted down by one.
 */
using UnityEngine;
using System;

[NodePath("Meta")]
[FriendlyName("Moebius Method Launcher")]
public class PosScriptMeta_MoebiusMethodLauncher : PosScriptLogic
{
	
	//-------------------------
	//	Variables
	//-------------------------
	
	public GameObject obj1;
	/// <summary>
	/// The obj fields are scratch slots that handlers overwrite with Find results. Any value set
	/// beforehand is replaced by the first call that uses that slot, and the last result stays
	/// until the next call.
	/// </summary>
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
	
	/// <summary>
	/// Out always reads true, so flow continues after any handler that returns normally; a Find or
	/// parse failure throws out of In instead.
	/// </summary>
	public void In ([FriendlyName("Method Name")] string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4)
	{
		LaunchMethod(methodName, arg1, arg2, arg3, arg4);
	}
	
	//-------------------------
	//	Methods
	//-------------------------
	
	
	void LaunchMethod(string methodName, string arg1, string arg2, string arg3, string arg4)
	{
		// Names match exactly and case-sensitively, and each handler receives only the arguments
		// it takes.
		switch(methodName)
		{
			case "CutsceneChapter5EndShot03c":
				CutsceneChapter5EndShot03c();
				break;
			case "CutsceneChapter5EndShot07":
				CutsceneChapter5EndShot07();
				break;
			case "CutsceneChapter5EndShot08":
				CutsceneChapter5EndShot08();
				break;
			case "ManhattanMalachiApartmentRopeThrow":
				ManhattanMalachiApartmentRopeThrow();
				break;
			case "ManhattanPuzzleBoxDeactivatePieces":
				ManhattanPuzzleBoxDeactivatePieces();
				break;
			case "ManhattanPuzzleBoxLoadPieces":
				ManhattanPuzzleBoxLoadPieces(arg1, arg2);
				break;
			case "ManhattanPuzzleBoxSwapPiece":
				ManhattanPuzzleBoxSwapPiece(arg1, arg2, arg3, arg4);
				break;
			case "ParisCarolineSafeDisplayDigits":
				ParisCarolineSafeDisplayDigits(arg1);
				break;
			case "ParisCatacombsLoadArray":
				ParisCatacombsLoadArray(arg1, arg2);
				break;
			case "ParisCatacombsSwapItemSkull":
				ParisCatacombsSwapItemSkull(arg1, arg2 ,arg3, arg4);
				break;
			case "ParisCatacombsSwapItemBone":
				ParisCatacombsSwapItemBone(arg1, arg2 ,arg3, arg4);
				break;
			case "ParticlesStop":
				ParticlesStop();
				break;
			case "ZurichTelescopeSetRotation":
				ZurichTelescopeSetRotation(arg1, arg2, arg3, arg4);
				break;
			default:
				Debug.LogError("Can't find method with name: " + methodName);
				break;
		}
	}
	
	void CutsceneChapter5EndShot03c()
	{
		// Find returns null when no active object has the given name, and the animation access
		// that follows then throws.
		obj1 = GameObject.Find("HeleneLorraine");
		obj2 = GameObject.Find("Waiter");
		obj3 = GameObject.Find("AsianWoman");
		obj4 = GameObject.Find("GeoAnim_GardenDoorLT");
		obj5 = GameObject.Find("GeoAnim_GardenDoorRT");
		
		// A 0.001 second cross-fade makes each clip take over almost at once.
		obj1.animation.CrossFade("Cutscene_Chapter5End_Shot03c_F_Helene", 0.001f);
		obj2.animation.CrossFade("Cutscene_Chapter5End_Shot03c_M_Waiter", 0.001f);
		obj3.animation.CrossFade("Cutscene_Chapter5End_Shot03c_F_AsianWoman", 0.001f);
		obj4.animation.CrossFade("Cutscene_Chap5End_Shot03c", 0.001f);
		obj5.animation.CrossFade("Cutscene_Chap5End_Shot03c", 0.001f);
				
	}
	
	void CutsceneChapter5EndShot07()
	{
		obj1 = GameObject.Find("HeleneLorraine");
		obj2 = GameObject.Find("Thug01");
		obj3 = GameObject.Find("Waiter");
		obj4 = GameObject.Find("AsianWoman");
		obj5 = GameObject.Find("Van");
		obj6 = GameObject.Find("DavidWalker");
				
		obj1.animation.CrossFade("Cutscene_Chapter5End_Shot07_F_Helene", 0.001f);
		obj2.animation.CrossFade("Cutscene_Chapter5End_Shot07_M_Thug01", 0.001f);
		obj3.animation.CrossFade("Cutscene_Chapter5End_Shot07_M_Waiter", 0.001f);
		obj4.animation.CrossFade("Cutscene_Chapter5End_Shot07_F_AsianWoman", 0.001f);
		obj5.animation.CrossFade("Cutscene_Chapter5End_Shot07", 0.001f);
		obj6.animation.CrossFade("Cutscene_Chapter5End_Shot07_M_David", 0.001f);
	}
	
	void CutsceneChapter5EndShot08()
	{
		obj1 = GameObject.Find("Waiter");
		obj2 = GameObject.Find("Van");
		obj3 = GameObject.Find("DavidWalker");
				
		obj1.animation.CrossFade("Cutscene_Chapter5End_Shot08_M_Waiter", 0.001f);
		obj2.animation.CrossFade("Cutscene_Chapter5End_Shot08", 0.001f);
		obj3.animation.CrossFade("Cutscene_Chapter5End_Shot08_M_David", 0.001f);
	}
	
	void ManhattanMalachiApartmentRopeThrow()
	{
		obj1 = GameObject.Find("David");
		obj2 = GameObject.Find("JumpRopesThrow");
		
		obj1.animation.CrossFade("BalconyRopeThrow_M_David", 0.001f);
		obj2.animation.CrossFade("RopeThrow", 0.001f);
	}
	
	void ManhattanPuzzleBoxDeactivatePieces()
	{
		obj1 = GameObject.Find("PuzzleboxSlots");
		MeshCollider[] pieceColliderList;
		
		// Both the object's own collider and those of its active children are collected, so all of
		// them stop taking part in collisions and raycasts.
		pieceColliderList = obj1.GetComponentsInChildren<MeshCollider>();
		
		foreach(MeshCollider col in pieceColliderList)
		{
			col.enabled = false;	
		}
		
		Debug.LogError("Deactivating Puzzlebox pieces");
	}
	
	void ManhattanPuzzleBoxLoadPieces(string arg1, string arg2)
	{
		obj1 = GameObject.Find("Puzzlebox");
		// arg1 is a one-based section number shifted to a zero-based index, and arg2 is passed on
		// unchanged.
		obj1.GetComponent<PosMoePuzzleBox>().LoadPieces(int.Parse(arg1)-1, arg2);
		Debug.LogError("LoadArray: " + arg2);
	}
	
	void ManhattanPuzzleBoxSwapPiece(string arg1, string arg2, string arg3, string arg4)
	{
		obj1 = GameObject.Find("Puzzlebox");
		Debug.Log("Arguments are the following arg1 : " + arg1 + " arg2 : " + arg2 + " arg3 : " + arg3 + " arg 4 : " + arg4);

		obj1 = GameObject.Find("Puzzlebox");
		// The old slot value is saved first because the next call overwrites it. Example:
		// arguments 2, 3, X, 5 put X into Section[1] slot 2 and move the previous value there into
		// slot 4.
		string tempSwap = obj1.GetComponent<PosMoePuzzleBox>().Section[int.Parse(arg1)-1].Slots[int.Parse(arg2)-1];
		obj1.GetComponent<PosMoePuzzleBox>().UpdatePieces(int.Parse(arg1)-1, int.Parse(arg2)-1, arg3);
		obj1.GetComponent<PosMoePuzzleBox>().UpdatePieces(int.Parse(arg1)-1, int.Parse(arg4)-1, tempSwap);
	}
	
	void ParisCarolineSafeDisplayDigits(string arg1)
	{
		int i = 0;
		char[] delimiterChars = {' ', ',', '.', ':', '\t'};
		// String.Split keeps empty tokens, so "1, 2" yields "1", "" and "2", and the empty token
		// still uses up digit index 1.
		string[] arg1List = arg1.Split(delimiterChars);
		
		foreach(string digit in arg1List)
		{
			// The token's position picks the digit object, so "4:7" plays SafeDigitDisplay4 on
			// GeoAnim_SafeDigit0 and SafeDigitDisplay7 on GeoAnim_SafeDigit1. Missing digit
			// objects are skipped by the check below.
			obj1 = GameObject.Find("GeoAnim_SafeDigit" + i.ToString());
			
			if(obj1)
			{
				obj1.animation.CrossFade("SafeDigitDisplay" + digit, 0.001f);
			}
			
			i++;
		}
	}
	
	void ParisCatacombsLoadArray(string arg1, string arg2)
	{
		obj1 = GameObject.Find("SkullBonePuzzle");
		obj1.GetComponent<ArrayTest>().LoadArray(arg1, arg2);
		Debug.LogError("LoadArray: " + arg1);
	}
	
	void ParisCatacombsSwapItemSkull(string arg1, string arg2, string arg3, string arg4)
	{
		obj1 = GameObject.Find("SkullBonePuzzle");
		// The skull slot at one-based arg1 receives arg2, and its previous value moves to slot
		// arg3. For example, 1, S, 4 puts S in index 0 and the old index 0 value in index 3.
		string tempSwap = obj1.GetComponent<ArrayTest>().skullSlots[int.Parse(arg1)-1];
		obj1.GetComponent<ArrayTest>().UpdateSkulls(int.Parse(arg1)-1, arg2);
		obj1.GetComponent<ArrayTest>().UpdateSkulls(int.Parse(arg3)-1, tempSwap);
	}
	
	void ParisCatacombsSwapItemBone(string arg1, string arg2, string arg3, string arg4)
	{
		obj1 = GameObject.Find("SkullBonePuzzle");
		string tempSwap = obj1.GetComponent<ArrayTest>().boneSlots[int.Parse(arg1)-1];
		obj1.GetComponent<ArrayTest>().UpdateBones(int.Parse(arg1)-1, arg2);
		obj1.GetComponent<ArrayTest>().UpdateBones(int.Parse(arg3)-1, tempSwap);
	}
	
	void ParticlesStop()
	{
		obj1 = GameObject.Find("CinnamonHeartShape_Particles");
		ParticleSystem particles = obj1.GetComponent<ParticleSystem>();
        // Emission is zeroed before the system stops. Passing true also stops and clears child
        // systems, so no live particles remain.
        particles.emissionRate = 0;
        particles.Stop(true);
        particles.Clear(true);
	}
	
	void ZurichTelescopeSetRotation(string arg1, string arg2, string arg3, string arg4)
	{
		obj1 = GameObject.Find(arg1);
		obj2 = GameObject.Find("TelescopeRotX_Text");
		obj3 = GameObject.Find("TelescopeRotY_Text");
		
		// arg2 and arg3 become the X and Y Euler angles in degrees with Z fixed at zero, and the
		// unparsed strings are shown on the two text meshes.
		obj1.transform.localRotation = Quaternion.Euler(float.Parse(arg2), float.Parse(arg3), 0);
		obj2.GetComponent<TextMesh>().text = arg2;
		obj3.GetComponent<TextMesh>().text = arg3;
	}
}
