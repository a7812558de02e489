/*
 * Gives a HeadLookControllerAdvanced on a target object new settings for the event. Play looks the
 * object up by name if it is unset, applies effect, speed multiplier and look target, and mutes a
 * HeadLookNoticeTarget. With blending on, UpdateState moves effect along a curve over the
 * duration. muteEvent skips Play entirely, including base.Play.
 */
using UnityEngine;

public class HeadControllerEvent : GameEvent {
public bool muteEvent = false;
public GameObject obj;
public string objName;
public bool useHeadLookControllerEffect = false;
public float headLookControllerEffect;	
public bool blendHeadLookControllerEffect = false; 
public AnimationCurve headLookControllerEffectBlendCurve;
/// <summary>
/// The effect value captured at Play is where the blend starts, so the curve at 0 gives this value
/// and the curve at 1 gives headLookControllerEffect.
/// </summary>
float startHeadLookControllerEffect = 0.0f;
public bool useHeadLookControllerSpeedMultiplier = false;
public float headLookControllerSpeedMultiplier = 1.0f;
public GameObject headLookControllerTargetObject;
public string headLookControllerTargetObjectName;
public bool useHeadLookDefaulTargetObject = false;
public bool keepNoticeTargetScriptMuted = false;

// local use
float currentTime = 0.0f;
float normalizedTime = 0.0f;
float totalTime = 0.0f;
		
	public override void Reload()
	{		
			// check if obj Name is different, if it is then update the new string (used to fix icons not matching name changes
			if (obj && (obj.name != objName))
				objName = obj.name;
			// check if target obj name is different, if it is then update the new string (used to fix icons not matching name changes
			if (headLookControllerTargetObject && (headLookControllerTargetObject.name != headLookControllerTargetObjectName))
				headLookControllerTargetObjectName = headLookControllerTargetObject.name;
			
	}
	
	void Start()
	{
		// This only fills obj from objName when no object is assigned, and Play repeats the lookup
		// if it still failed here.
		if (!muteEvent && !obj)
			obj = GameObject.Find(objName);
	}
	
	public override void Play() 
	{
		if (!muteEvent)
		{
				currentTime = 0.0f;
				// Whole seconds plus the Milliseconds part; 1 min 2.5 s gives 62.5.
				totalTime = duration.Milliseconds;
				totalTime = (totalTime/1000.0f) + (int)duration.TotalSeconds;
				if (!obj)
					obj = GameObject.Find(objName);
				if (obj && obj.GetComponent<HeadLookControllerAdvanced>() != null)
				{
					if (useHeadLookControllerEffect)
					{
							startHeadLookControllerEffect = obj.GetComponent<HeadLookControllerAdvanced>().effect;
						// With blending on, effect is left unchanged here and UpdateState moves it
						// along the curve instead.
						if (!blendHeadLookControllerEffect)
						{
							obj.GetComponent<HeadLookControllerAdvanced>().effect = headLookControllerEffect;
						}
					}
					if (useHeadLookControllerSpeedMultiplier)
					{
						obj.GetComponent<HeadLookControllerAdvanced>().speedMultiplier = headLookControllerSpeedMultiplier;
					}
					if (headLookControllerTargetObject)
					{
						obj.GetComponent<HeadLookControllerAdvanced>().targetObject = headLookControllerTargetObject;
					}
					else if (headLookControllerTargetObjectName != null && GameObject.Find(headLookControllerTargetObjectName))
					{
						// The target found by name is stored in the field, so later Plays use the
						// object directly without searching.
						headLookControllerTargetObject = GameObject.Find(headLookControllerTargetObjectName);
						obj.GetComponent<HeadLookControllerAdvanced>().targetObject = headLookControllerTargetObject;
					}
					
					// This runs after the explicit target, so the default target overrides it when
					// both are set.
					if (useHeadLookDefaulTargetObject)
					{
						obj.GetComponent<HeadLookControllerAdvanced>().targetObject = obj.GetComponent<HeadLookControllerAdvanced>().defaultTargetObject;
					}
					if (obj.GetComponent<HeadLookNoticeTarget>() != null)
						obj.GetComponent<HeadLookNoticeTarget>().mute = true;
				}

			base.Play();
		}
	}
	
	public override void UpdateState(){
		if (!muteEvent && obj)
		{
			
			currentTime += Time.deltaTime;
			normalizedTime = currentTime/totalTime;
			if (useHeadLookControllerEffect)
			{
				if (blendHeadLookControllerEffect)
				{
					// Interpolation is driven by the curve: start 0.2, target 1.0 and curve value
					// 0.5 give 0.2 + 0.8 * 0.5 = 0.6.
					obj.GetComponent<HeadLookControllerAdvanced>().effect = startHeadLookControllerEffect + ((headLookControllerEffect - startHeadLookControllerEffect)*headLookControllerEffectBlendCurve.Evaluate(normalizedTime));					
				}
			}
		}
	}
	
	public override void Stop() 
	{
		// Stop does not restore effect, speed or target. It only unmutes the notice script, only
		// in the default-target case, and not when keepNoticeTargetScriptMuted is set.
		if (useHeadLookDefaulTargetObject)
		{
			if (!keepNoticeTargetScriptMuted && obj.GetComponent<HeadLookNoticeTarget>() != null)
				obj.GetComponent<HeadLookNoticeTarget>().mute = false;
		}
		
		base.Stop();
	}
}
