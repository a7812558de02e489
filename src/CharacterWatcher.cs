/*
 * Abstract component base; every subclass must implement WalkCharacter.
 */
using UnityEngine;

public abstract class CharacterWatcher : MonoBehaviour {
	
	public abstract void WalkCharacter();
	
}
