/*
 * Keeps a puzzle arrangement of 14 skull slots and 3 bone slots as lists of item id strings.
 * LoadArray parses delimited strings into the slots and moves the matching scene objects onto
 * numbered slot markers. SaveSkulls and SaveBones join the slots back into space-separated
 * strings. UpdateSkulls and UpdateBones set one slot, and puzzleCheckCorrect compares the slots
 * with the correct lists. Every list is written by index and never grown, so each must already
 * hold at least 14 or 3 entries.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Brightvale Games/Camera/ArrayTest")]
public class ArrayTest : MonoBehaviour {

	public List<string> skullSlots;
	public List<string> boneSlots;
	public List<string> skullSlotsCorrect;
	public List<string> boneSlotsCorrect;
	
	public string  saveOutputSkulls = "1 2 3 4 5 6 7 8 9 10 11 12 13 14";
	public string  saveOutputBones = "3 2 1";
	public string correctCombinationSkulls1 = "13 9 7 10 11 8 2 14 12 6 3 1 4 5";

		  
	void Start (){
	
	}
	
	

	void LateUpdate (){
	
	}
	
	
	public void LoadArray (string arg1, string arg2){	
		int tmp = 0;
		char[] delimiterChars = {
			' ', ',', '.', ':', '\t'	};
		//Split string to slots
		string[] words = arg1.Split(delimiterChars);
		foreach(string w in words)
		{
			skullSlots[tmp] = w;
			tmp+=1;
		}
		
		tmp = 0;
		//Split string to slots
		words = arg2.Split(delimiterChars);
		foreach(string w in words)
		{
			boneSlots[tmp] = w;
			tmp+=1;
		}
		
		//Move items to slots
		tmp = 0;
		GameObject itemToMove;
		GameObject slotToMove;
		int tmp2 = 0;
		
		//MOVE SLOTS
		for(tmp = 0; tmp<14; tmp++)
		{
			tmp2 = tmp + 1;
				
			// Find returns null for a missing name, so every id and marker must exist in the scene
			// or the next line throws.
			itemToMove = GameObject.Find("GeoAnim_Skull"+skullSlots[tmp]);
			slotToMove = GameObject.Find("ItemMarker_SkullSlot"+tmp2);
			
			itemToMove.transform.position = slotToMove.transform.position;
			itemToMove.transform.rotation = slotToMove.transform.rotation;
		}
			
		//MOVE BONES
		for(tmp = 0; tmp<3; tmp++)
		{
			// Markers count from 1 while slots count from 0: for "3 2 1", slot 0 holds "3", so
			// GeoAnim_Bone3 moves to ItemMarker_BoneSlot1.
			tmp2 = tmp + 1;
				
			itemToMove = GameObject.Find("GeoAnim_Bone"+boneSlots[tmp]);
			slotToMove = GameObject.Find("ItemMarker_BoneSlot"+tmp2);
			
			itemToMove.transform.position = slotToMove.transform.position;	
			itemToMove.transform.rotation = slotToMove.transform.rotation;
		}

	}
	
	public string SaveSkulls() {
	
		string outPutString = string.Empty;
		int tmp;
		for(tmp=0;tmp < 14;tmp += 1)
		{
			if(tmp > 0)
			{
				outPutString = outPutString + " ";
			}
			outPutString = outPutString + skullSlots[tmp];
		}
		return outPutString;
	}
	
	public string SaveBones() {
		
		string outPutString = string.Empty;
		int tmp;
		for(tmp=0;tmp < 3;tmp += 1)
		{
			if(tmp > 0)
			{
				outPutString = outPutString + " ";
			}
			outPutString = outPutString + boneSlots[tmp];
		}
		return outPutString;
	}
	
	/// <summary>
	/// arg1 is a zero-based slot index and arg2 becomes that slot's id.
	/// </summary>
	public void UpdateSkulls(int arg1, string arg2){
			skullSlots[arg1] = arg2;
	}
	public void UpdateBones(int arg1, string arg2){
			boneSlots[arg1] = arg2;	
	}
	
	public bool puzzleCheckCorrect()
	{
		
		int tmp = 0;
		bool tmpCorrect = true;
		bool tmp2;

		char[] delimiterChars = {
			' ', ',', '.', ':', '\t'	};
		string[] words;
		
		//Check skulls
		
		for(tmp = 0; tmp < 14 && tmpCorrect; tmp++)
		{
			tmpCorrect = false;
			//Split string to slots
			words = skullSlotsCorrect[tmp].Split(delimiterChars);
			foreach(string w in words)
			{
				tmp2 = skullSlots[tmp].Equals(w);
				if(tmp2)
				{
				tmpCorrect =true;
				}	
				Debug.LogError("Can't find method with name: " + skullSlots[tmp] + " and " + w);
			}
			
		}
			
		
		//Check bones
		if(tmpCorrect)
		{
			for(tmp = 0; tmp < 3 && tmpCorrect; tmp++)
			{
				tmpCorrect = boneSlots[tmp].Equals(boneSlotsCorrect[tmp]);
				Debug.LogError("Can't find method with name for bones: " + boneSlots[tmp] + " and " + boneSlotsCorrect[tmp]);
			}
		}
		
		
		return tmpCorrect;
	}
	
}
