/*
 * A component holding one editable locked flag; its Start and LateUpdate do nothing.
 */
using UnityEngine;



[ AddComponentMenu( "Bluecrest Games/Projects/Moebius/PuzzleBoxPiece" ) ]

public class PosMoePuzzleBoxPiece : MonoBehaviour 
{
	public bool locked;
		
	private void Start () 
	{		
	}

	private void LateUpdate () 
	{
	}
}
