/*
 * Makes this object shadow a character: each frame it follows the character's position plus offset
 * and its rotation, and Synch copies the character's animation states onto its own, adding missing
 * clips.
 */
using UnityEngine;

public class GhostOriginal : MonoBehaviour
{
	
	public GameObject character;

	public Vector3 offset;

	private void LateUpdate () 
	{
		transform.position = character.transform.position + offset;
		transform.rotation = character.transform.rotation;
	}
	
	public void Synch()
	{
		foreach(AnimationState state in character.animation)
		{
			AnimationState otherstate = animation[state.name];
			if(otherstate == null)
			{
				animation.AddClip(state.clip, state.name);
				otherstate = animation[state.name];
			}
			
			// Wrap mode and speed are copied only when the enabled flag differs, while weight and
			// time are synced on every call.
			if(otherstate.enabled != state.enabled)
			{
				otherstate.wrapMode = state.wrapMode;
				otherstate.enabled = state.enabled;
				otherstate.speed = state.speed;
			}
			otherstate.weight = state.weight;
			otherstate.time = state.time;
		}
	}
}
