/*
 * Keeps the current piece arrangement of a multi-section puzzle box as strings, one list of slot
 * values per section. LoadPieces fills a section from a word string and moves scene pieces onto
 * numbered mounts. SavePieces writes a section back as space-separated words that LoadPieces can
 * read. puzzleCheckCorrect compares every slot with its accepted names.
 */
using UnityEngine;



public class PosMoePuzzleBox : MonoBehaviour 
{
	public PosMoePuzzleBoxArray[] Section;
	
	private void Start () 
	{
		
	}
	
	private void LateUpdate () 
	{
		
	}
	
	public void UpdatePieces( int arg1, int arg2, string arg3 )
	{
		Section[ arg1 ].Slots[ arg2 ] = arg3;
	}
	
	public void LoadPieces( int arg1, string arg2 )
	{
		int j = 0;
		char[] delimiterChars = { ' ', ',', '.', ':', '\t' };
		
		GameObject localPiece; 
		GameObject localMount;
		
		int section = 0;
		int index = 0;
					
		
		// The string is split on space, comma, period, colon or tab, and repeated delimiters yield
		// empty words. Each word overwrites the next slot, so the word count must not exceed
		// Slots.Count.
		string[] words = arg2.Split( delimiterChars );
				
		foreach( string word in words )
		{			
			Section[ arg1 ].Slots[ j ] = word;
			j++;
		}
				
		j = 0;
		section = arg1 + 1;
		for( j = 0; j < Section[ arg1 ].Slots.Count; j++ )
        { 				
			index = j + 1;
			// Section and mount numbers in object names are 1-based. With arg1 0 and slot 2
			// holding "7", PuzzleboxPiece17 moves onto PuzzleBox:mount_BoxPiece13.
			localPiece = GameObject.Find("PuzzleboxPiece" + section.ToString() + Section[ arg1 ].Slots[ j ]);
			localMount = GameObject.Find("PuzzleBox:mount_BoxPiece" + section.ToString() + index.ToString());				
			
			localPiece.transform.position = localMount.transform.position;
			localPiece.transform.rotation = localMount.transform.rotation;
		}
		
	}
	
	
	public string SavePieces( int arg1 )
	{
		string savePuzzlePieces = string.Empty;
		int j;
		
        for( j = 0; j < Section[ arg1 ].Slots.Count; j++ )
        {
            if ( j > 0 )
                savePuzzlePieces = savePuzzlePieces + " "; 
            savePuzzlePieces = savePuzzlePieces + Section[ arg1 ].Slots[ j ];
        }
		
		return savePuzzlePieces;
	}
	
	public bool puzzleCheckCorrect()
	{
		int i;
		int j;
		bool returnVal=true;
		bool Checker=false;
		string[] words; 
		char[] delimiterChars = { ' ', ',', '.', ':', '\t' };
		
		// Passes only if every slot equals one of the delimiter-separated alternatives in its
		// SlotsCorrect entry. The first failing slot ends both loops, and an empty Section returns
		// true.
		for(i = 0; (i < Section.Length) && (returnVal == true); i++ )
		{		
			for(j = 0; j < Section[ i ].Slots.Count && (returnVal == true); j++)
			{
				returnVal = false;
							
				words = Section[ i ].SlotsCorrect[ j ].Split( delimiterChars );
				
				foreach( string word in words )
				{
					Checker = Section[ i ].Slots[ j ].Equals( word );

					if( Checker )
					{
						returnVal = true;
					}
					Debug.LogError("Can't find method with name: " + Section[ i ].Slots[ j ] + " and " + word );
				}

			}	
		}
		return returnVal; 
	}
}
