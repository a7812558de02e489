/*
 * Keeps a seven-book arrangement as id strings. LoadArray parses a delimited string into bookSlots
 * and moves each named book object onto its slot marker. SaveBooks joins the ids with spaces,
 * UpdateBooks sets one slot, and puzzleCheckCorrect checks every slot against its accepted ids.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Brightvale Games/Camera/BooksnakeArray")]
public class BooksnakeArray : MonoBehaviour {

	public List<string> bookSlots;
	public List<string> bookSlotsCorrect;
	
	public string  saveOutputBooks = "1 2 3 4 5 6 7";
	public string correctCombinationBooks1 = "4 2 3 1 5 7 6";
	
	public void LoadArray (string arg1){	
		int tmp = 0;
		char[] delimiterChars = {
			' ', ',', '.', ':', '\t'	};
		//Split string to slots
		string[] words = arg1.Split(delimiterChars);
		foreach(string w in words)
		{
			bookSlots[tmp] = w;
			tmp+=1;
		}
		
		//Move items to slots
		tmp = 0;
		GameObject itemToMove;
		GameObject slotToMove;
		int tmp2 = 0;
		
		//MOVE SLOTS
		for(tmp = 0; tmp<7; tmp++)
		{
			tmp2 = tmp + 1;
				
			// Slot 0 holding "4" moves GeoAnim_Book_04 onto ItemMarker_Book_01, since the "0" is
			// written before each id and marker number.
			itemToMove = GameObject.Find("GeoAnim_Book_0"+bookSlots[tmp]);
			slotToMove = GameObject.Find("ItemMarker_Book_0"+tmp2);
			
			itemToMove.transform.position = slotToMove.transform.position;
			itemToMove.transform.rotation = slotToMove.transform.rotation;
			
		}
		
	}
	
	public string  SaveBooks (){
		
		string outPutString = string.Empty;
		int tmp;
		for(tmp=0;tmp < 7;tmp += 1)
		{
			if(tmp > 0)
			{
				outPutString = outPutString + " ";
			}
			outPutString = outPutString + bookSlots[tmp];
		}
		return outPutString;
	}
	
	public void UpdateBooks(int arg1, string arg2){
			bookSlots[arg1] = arg2;
	}
	
	public bool puzzleCheckCorrect()
	{
		
		int tmp = 0;
		bool tmpCorrect = true;
		bool tmp2;

		char[] delimiterChars = {
			' ', ',', '.', ':', '\t'	};
		string[] words;
		
		//Check books
		
		for(tmp = 0; tmp < 7 && tmpCorrect; tmp++)
		{
			tmpCorrect = false;
			//Split string to slots
			words = bookSlotsCorrect[tmp].Split(delimiterChars);
			foreach(string w in words)
			{
				tmp2 = bookSlots[tmp].Equals(w);
				if(tmp2)
				{
				tmpCorrect =true;
				}	
			}
			
		}
			

		
		return tmpCorrect;
	}
	
}
