/*
 * Plays one additive head turn or tilt clip on a target object. Play picks a clip from the first
 * direction flag that is set, loads it from resources if the object's Animation lacks it, and
 * fades it in. UpdateState can drive the clip's weight along a curve, and Stop fades it out.
 */
using UnityEngine;

public class HeadLookEvent : GameEvent {
public bool muteEvent = false;
public GameObject obj;
public string objName;
public bool lookLeft = false;
public bool lookRight = false;
public bool lookUp = false;
public bool lookDown = false;
public bool tiltRight = false;
public bool tiltLeft = false;
public bool useWeightCurve = false;
public bool blendWeightCurve = false;
public float lookWeight = 1.0f;
public AnimationCurve lookWeightCurve;
public float lookStartSpeed = 0.3f;
public float lookStopSpeed = 0.3f;

// local use
private string clipName;
private float currentTime = 0.0f;
private float normalizedTime = 0.0f;
private float totalTime = 0.0f;
		
	public override void Reload()
	{		
			// check if obj Name is different, if it is then update the new string (used to fix icons not matching name changes
			if (obj && (obj.name != objName))
				objName = obj.name;
	}
	
	public override void Play() 
	{
		float clipWeight = 0.0f;
		currentTime = 0.0f;	
		totalTime = duration.Milliseconds;
		// The duration in seconds is Milliseconds/1000 plus whole TotalSeconds, so 3.25 s gives
		// 0.25 + 3 = 3.25.
		totalTime = (totalTime/1000.0f) + (int)duration.TotalSeconds;
		if (!useWeightCurve)
		{
			 clipWeight = lookWeight;
		}
		else
		{
			if (blendWeightCurve)
			{
				// With blending, the fade-in target is the curve sampled where the fade ends, so
				// 0.3 s of a 3 s event samples 0.1. A curve without blending leaves clipWeight at
				// 0.
				normalizedTime = lookStartSpeed/totalTime;
				clipWeight = lookWeightCurve.Evaluate(normalizedTime);
			}
		}
		
		if (!muteEvent)
		{
			if (!obj)
				obj = GameObject.Find(objName);

				// The flags are checked in this order, so only the first one set is used. If none
				// is set, clipName stays null and nothing is played.
				if (lookLeft == true)
				{
					clipName = "Script_TalkHead_HeadTurnLeftLayer2";
				}
				else if (lookRight == true)
				{
					clipName = "Script_TalkHead_HeadTurnRightLayer2";					
				}
				else if (lookUp == true)
				{
					clipName = "Script_TalkHead_HeadTurnUpLayer2";					
				}
				else if (lookDown == true)
				{
					clipName = "Script_TalkHead_HeadTurnDownLayer2";					
				}
				else if (tiltRight == true)
				{
					clipName = "Script_TalkHead_HeadTiltRightLayer2";					
				}
				else if (tiltLeft == true)
				{
					clipName = "Script_TalkHead_HeadTiltLeftLayer2";					
				}
				else
				{
					clipName = null;
				}
				
				
				if (clipName != null && obj)
				{		
					if (obj && obj.animation.GetClip(clipName) == null)
					{
						// All six clips come from one shared resource, which is loaded only when
						// the Animation does not already have the clip.
						loadDynamicAnimation("Generic@Script_TalkHead_HeadTurnTiltLayer2", clipName);
					}
				

					// obj is non-null here, guarded by the check above.
					if (obj.animation.GetClip(clipName) != null)
					{
						// Layer 60 with additive blending stacks the turn on top of lower layers.
						obj.animation[clipName].layer = 60;
	                    obj.animation[clipName].wrapMode = WrapMode.ClampForever;
	                    obj.animation[clipName].blendMode = AnimationBlendMode.Additive;

						obj.animation.Blend(clipName, clipWeight, lookStartSpeed);
					}
					else
					{
						Debug.LogWarning(obj.name +" does not have a"+clipName+" clip loaded");
					}
					
				}
		}
		base.Play();

	}
	
	public override void UpdateState(){
		if (!muteEvent && obj && clipName != null)
		{
			currentTime += Time.deltaTime;
			normalizedTime = currentTime/totalTime;
			if (useWeightCurve)
			{
				// Until lookStartSpeed seconds pass, the weight is left to the fade-in Blend from
				// Play. After that the curve sets it directly.
				if (blendWeightCurve && currentTime < lookStartSpeed)
				{
						//nothing for now
				}
				else
				{
					obj.animation[clipName].weight = lookWeightCurve.Evaluate(normalizedTime);
				}
			
			} 	
		}
	}
	
	public override void Stop() 
	{
		
		float localStopSpeed = lookStopSpeed;
		// A curve without blending fades out almost at once, in 0.001 s, rather than over
		// lookStopSpeed.
		if (useWeightCurve && !blendWeightCurve)
		{
			localStopSpeed = 0.001f;
		}
		
		if (!muteEvent && obj && clipName != null)
		{
			obj.animation.Blend(clipName, 0f, localStopSpeed);
		}

		base.Stop();
	}
	
	
	private void loadDynamicAnimation(string tempPath, string tempClipName) 
	{
		GameObject go;
		if (tempPath != string.Empty) 
		{
				go = Resources.Load("Animations/"+tempPath) as GameObject;
		}
		else 
		{
			go = Resources.Load("Animations/Generic@"+tempClipName) as GameObject;
		}
			
		if (go != null) 
		{
			obj.animation.AddClip(go.animation.GetClip(tempClipName),tempClipName);
		}
	}	


}
