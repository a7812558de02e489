/*
 * A serializable section record: Slots holds the current piece names, and SlotsCorrect holds the
 * accepted names for each slot.
 */
using UnityEngine;
using System.Collections.Generic;

[ System.Serializable ]
[ AddComponentMenu( "Bluecrest Games/Projects/Moebius/PuzzleBox" ) ]

public class PosMoePuzzleBoxArray  {

	public List<string> Slots;
	public List<string> SlotsCorrect;
	
	public string saveOutput = "1 2 3 4 5 6 7 8 9 10 11 12 13 14";
    
}
