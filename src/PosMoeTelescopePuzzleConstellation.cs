/*
 * A telescope target: location holds the declination and right ascension centres, and radius the
 * accepted half-width.
 */
using UnityEngine;

[ System.Serializable ]
public class PosMoeTelescopePuzzleConstellation {

    public string name;
    public Vector2 location;
    public float radius;
    public bool found;
	
}
