/*
 * Tracks a wheel puzzle's images as name lists. Checking a correct image moves it from the
 * available list to the found list. Completion means exactly six found entries, and slot lookups
 * index the available list.
 */
using UnityEngine;
using System.Collections.Generic;



public class PosMoeWheelPuzzle : MonoBehaviour 
{
	public List<string> ImagesFound;
	public List<string> ImagesAvailable;
	public List<string> ImagesCorrect;
	public List<string> ImagesMounted;
	
	public string saveOutput = "1 2 3 4 5 6 7 8 9 10 11 12 13 Pa1 Pa2 Pa3 Pb1 Pb2 Pb3";
	
	void Start () 
	{
		
	}
	

	void LateUpdate () 
	{
		
	}
	
	public bool puzzleCheckImageCorrect( string inImageName )
	{
		int k;
		bool returnVal = false;
		
		for( k = 0; k < ImagesCorrect.Count && returnVal == false; k++ )
		{				
			if( ImagesCorrect[ k ].Equals( inImageName ) )
			{
				returnVal = true;				
			}		                          
		}
		
		// The name is added to ImagesFound and its first copy removed from ImagesAvailable.
		// Checking the same correct name again adds a second found entry, which also counts toward
		// six.
		if (returnVal == true)
        {
            ImagesFound.Add(inImageName);
            ImagesAvailable.Remove(inImageName);
        }
		
		return returnVal;
	}
	
	
	public bool puzzleCheckImageFound( string inImageName )
	{
		int k;
		bool returnVal = false;
		
		for( k = 0; k < ImagesFound.Count && returnVal == false; k++ )
		{				
			if( ImagesFound[ k ].Equals( inImageName ) )
			{
				returnVal = true;				
			}		                          
		}
		
		return returnVal;
	}
	
	public bool puzzleCheckComplete()
	{
		if( ImagesFound.Count == 6 )
		{ 
			return true;
        }
		
		return false;
	}
	
	public string puzzleGetImage( int inSlotNum )
	{
		// Indices shift as images are removed, so inSlotNum must be below
		// puzzleGetImagesAvailableListSize.
		return ImagesAvailable[ inSlotNum ]; 
	}
	
	public int puzzleGetImagesAvailableListSize( )
	{
		return ImagesAvailable.Count;
	}
}
