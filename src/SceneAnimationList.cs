using UnityEngine;

/// <summary>
/// Sits on "&lt;character name&gt;_SceneAnimationPreloader" and holds, in its own Animation, the
/// clips a character needs in this scene. DynamicLoadEvent calls animPreloader once it has loaded
/// the character, so the scene's events find those clips on it.
/// </summary>
public class SceneAnimationList : MonoBehaviour {
	
	/// <summary>
	/// Adds every clip of this object's Animation to the character named as this object without
	/// "_SceneAnimationPreloader", keeping any clip of the same name the character already has.
	/// </summary>
	public void animPreloader() {
		string characterName = name.Replace("_SceneAnimationPreloader", string.Empty);
		GameObject character = GameObject.Find(characterName);
		
		if (!character || !character.animation || !animation) {
			Debug.LogWarning("Can't preload the scene animations of " + characterName);
			return;
		}
		
		foreach (AnimationState state in animation) {
			if (character.animation.GetClip(state.name) == null) {
				character.animation.AddClip(state.clip, state.name);
			}
		}
	}
}
