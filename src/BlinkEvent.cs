/*
 * Closes a character's eyes for the span of a sequence event. Play blends the additive
 * Facial_EyesClosed clip up to blinkWeight over blinkStartSpeed, and Stop blends it back to 0 over
 * blinkStopSpeed. Unless objNaturalBlinkAllowed is set, the character's CharacterProperties
 * autoblink is switched off on Play and back on at Stop.
 */
using UnityEngine;

public class BlinkEvent : GameEvent {
	
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	[HideInInspector]
	public GameObject currentObj;
	public bool objNaturalBlinkAllowed = false;
	
	public float blinkWeight = 1.0f;
	public float blinkStartSpeed = 0.05f;
	public float blinkStopSpeed = 0.05f;
	
		
	
	public override void Reload(){
		if (obj && obj.name != objName){
			objName = obj.name;
		}
	}
		
	public override void Play () {
	
		if(!muteEvent){
			// A cached object with the same name as obj is dropped so it is resolved again from
			// obj, or by objName when obj is unassigned.
			if(currentObj && obj && currentObj.name.Equals(obj.name))
			{
				currentObj = null;
			}
			if (!currentObj){
				if (!obj){
					currentObj = GameObject.Find(objName);
				}
				else{
					currentObj = obj;
				}
			}
			if (!currentObj){
				Debug.LogError("Couldn't find " + objName + " for BlinkEvent!");
			}
			else{
				if (!objNaturalBlinkAllowed && currentObj.GetComponent<CharacterProperties>() != null){
					currentObj.GetComponent<CharacterProperties>().autoblinkAllowed = false;
				}
				if(currentObj.animation.GetClip("Facial_EyesClosed") != null){
					// Layer 50, ClampForever and Additive hold the closed eyes on top of other
					// animation, the same setup CharacterProperties uses for blinking.
					currentObj.animation["Facial_EyesClosed"].layer = 50;
					currentObj.animation["Facial_EyesClosed"].wrapMode = WrapMode.ClampForever;
					currentObj.animation["Facial_EyesClosed"].blendMode = AnimationBlendMode.Additive;
					currentObj.animation.Blend("Facial_EyesClosed",blinkWeight,blinkStartSpeed);
				}
				else{
					Debug.LogWarning(currentObj.name + " does not have a Facial_EyesClosed clip loaded");
				}
			}
		}	

		base.Play();
	}
	
	public override void UpdateState () {}
	
	public override void Stop () {
		if(!muteEvent){
			if(currentObj)
			{
				currentObj.animation.Blend("Facial_EyesClosed",0f,blinkStopSpeed);
			}
			if (!objNaturalBlinkAllowed && currentObj && currentObj.GetComponent<CharacterProperties>() != null){
				currentObj.GetComponent<CharacterProperties>().autoblinkAllowed = true;
			}
		}
		base.Stop();
	}
		
}
