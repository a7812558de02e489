/*
 * Drives paired additive head and eye clips on a character. Each axis uses two clips, one per
 * direction, and a signed weight curve: positive values weight the first clip and negative values
 * the second. Play resolves the character, builds clip names, loads missing clips from resources
 * and fades them in. UpdateState applies the curves each frame, and Stop fades the clips out
 * unless a hold flag is set. Reload also copies one weight curve onto another when asked.
 */
using UnityEngine;

/// <summary>
/// Head settings: which of the three axes are active, the layer suffix for clip names, a signed
/// weight curve per axis, a global weight scale, and fade-in and fade-out times in seconds.
/// </summary>
[System.Serializable]
public class HeadTurnEventGeneral
{	
	public bool turnLeftRight = false;
	public bool turnUpDown = false;
	public bool tiltLeftRight = false;
	public HeadTurnEvent.layersEnum layer;
	public bool blendWeightCurve = false;
	public float lookWeight = 1.0f;
	public AnimationCurve turnLeftRightWeightCurve;
	public AnimationCurve turnUpDownWeightCurve;
	public AnimationCurve tiltLeftRightWeightCurve;
	public float lookStartSpeed = 0.3f;
	public float lookStopSpeed = 0.3f;
	public bool holdHeadPosition = false;
}

/// <summary>
/// Eye settings, parallel to the head ones but with two axes. The hidden clip names are filled in
/// by Play and include the character name.
/// </summary>
[System.Serializable]
public class HeadTurnEventEyes
{
	public bool turnLeftRight = false;
	public bool turnUpDown = false;	
	public HeadTurnEvent.layersEnum turnlayer;
	public bool blendTurnWeightCurve = false;
	public float turnWeight = 1.0f;
	public AnimationCurve turnLeftRightWeightCurve;
	public AnimationCurve turnUpDownWeightCurve;	
	public float turnStartSpeed = 0.3f;
	public float turnStopSpeed = 0.3f;
	public bool holdEyeTurnPosition = false;
	
	[HideInInspector]
	public string clipName;
	[HideInInspector]
	public string clipName2;
	[HideInInspector]
	public string clipName3;
	[HideInInspector]
	public string clipName4;
}

/// <summary>
/// Inspector controls for copying one curve onto another. Both copy flags must be set before Reload
/// performs the copy, and afterwards all four fields reset.
/// </summary>
[System.Serializable]
public class HeadTurnEventCopyParameters
{
	public HeadTurnEvent.HeadTurnEventCurvesEnum sourceCurveName = HeadTurnEvent.HeadTurnEventCurvesEnum.None;
	public HeadTurnEvent.HeadTurnEventCurvesEnum destinationCurveName = HeadTurnEvent.HeadTurnEventCurvesEnum.None;
	[HideInInspector]
	private AnimationCurve sourceCurve = null;
	[HideInInspector]
	private AnimationCurve destinationCurve = null;
	public bool copyCurve = false;
	public bool copyCurveConfirm = false;		
}

public class HeadTurnEvent : GameEvent {
	/// <summary>
	/// Names the five curves that loadCurve and copyCurve can read or write. None matches neither
	/// and yields null.
	/// </summary>
	public enum HeadTurnEventCurvesEnum
	{
		None,
		turnLeftRightWeightCurve,
		turnUpDownWeightCurve,
		tiltLeftRightWeightCurve,
		eyesTurnLeftRightCurve,
		eyesTurnUpLeftCurve
	}
	
	/// <summary>
	/// The name, such as Layer2, is appended to clip and resource names, so assets must exist under
	/// each layer's suffix.
	/// </summary>
	public enum layersEnum
	{
		Layer1,
		Layer2,
		Layer3,
		Layer4		
	}
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	/// <summary>
	/// The character actually animated. It is kept between Plays and replaced when obj is set to a
	/// different object.
	/// </summary>
	[HideInInspector]
	public GameObject currentObj;
	
	public HeadTurnEventGeneral GeneralGroup;
	public HeadTurnEventEyes EyeGroup;
	public HeadTurnEventCopyParameters CopyParameters;
	

	// local use

	private string clipName;
	private string clipName2;
	private string clipName3;
	private string clipName4;
	private string clipName5;
	private string clipName6;
	
	private float currentTime = 0.0f;
	private float normalizedTime = 0.0f;
	private float eyeTurnNormalizedTime = 0.0f;
	private float totalTime = 0.0f;
	private float currentWeight;
	
	/// <summary>
	/// Either empty or an underscore plus the character's headTurnPrefix. It is inserted into head
	/// resource paths only, not clip names.
	/// </summary>
	private string currentHeadTurnPrefix = "";
		
	public override void Reload()
	{		

		// check if obj Name is different, if it is then update the new string (used to fix icons not matching name changes
		if (obj && (obj.name != objName))
			objName = obj.name;
		
		// Both flags act as a two-step confirmation. The destination field is assigned the same
		// curve object, and a None source copies nothing.
		if (CopyParameters.copyCurve && CopyParameters.copyCurveConfirm)
		{
			AnimationCurve tempCurve = loadCurve(CopyParameters.sourceCurveName);
			if (tempCurve != null)
			{
				Debug.LogWarning("Copying Fcurve Curve ");
				copyCurve(CopyParameters.destinationCurveName, tempCurve);
			}
			// Resetting after every attempt, successful or not, keeps the copy from repeating on
			// the next Reload.
			CopyParameters.sourceCurveName = HeadTurnEventCurvesEnum.None;
			CopyParameters.destinationCurveName = HeadTurnEventCurvesEnum.None;
			CopyParameters.copyCurve = false;
			CopyParameters.copyCurveConfirm = false;
		}
	}
	
	public override void Play() 
	{		
		currentTime = 0.0f;	
		totalTime = duration.Milliseconds;
		// The duration in seconds: 1.5 s gives 500/1000 plus 1 = 1.5. It is the divisor for
		// normalized time.
		totalTime = (totalTime/1000.0f) + (int)duration.TotalSeconds;
		if (GeneralGroup.blendWeightCurve)
		{
			// With blending, the fade-in weight is taken where the fade ends, so 0.3 s in a 1.5 s
			// event samples 0.2.
			normalizedTime = GeneralGroup.lookStartSpeed/totalTime;
		}
		if (EyeGroup.blendTurnWeightCurve)
		{
			eyeTurnNormalizedTime = EyeGroup.turnStartSpeed/totalTime;
		}

			
		
		if (!muteEvent)
		{
			// A cached object other than obj is dropped so obj is used instead.
			if (currentObj && obj && currentObj != obj)
			{
				currentObj = null;
			}

			if (currentObj == null)
			{
				if (!obj)
					currentObj = GameObject.Find(objName);
				else
					currentObj = obj;
			}

			
			
			currentHeadTurnPrefix = "";
			if (currentObj && currentObj.GetComponent<CharacterProperties>() && currentObj.GetComponent<CharacterProperties>().headTurnPrefix != "")
			{
				// The prefix is reset on each Play, so a later character without one uses no prefix.
				currentHeadTurnPrefix = "_"+currentObj.GetComponent<CharacterProperties>().headTurnPrefix;
			}
				
				
			// Names are only set when an axis is on, and a disabled axis keeps any names from
			// earlier Plays. Stop and UpdateState skip disabled axes.
			if (GeneralGroup.turnLeftRight)
			{
				clipName = "Script_TalkHead_HeadTurnLeft"+GeneralGroup.layer;
				clipName2 = "Script_TalkHead_HeadTurnRight"+GeneralGroup.layer;
			}

			if (GeneralGroup.turnUpDown)
			{
				clipName3 = "Script_TalkHead_HeadTurnUp"+GeneralGroup.layer;
				clipName4 = "Script_TalkHead_HeadTurnDown"+GeneralGroup.layer;
			}
			
			if (GeneralGroup.tiltLeftRight)
			{
				clipName5 = "Script_TalkHead_HeadTiltLeft"+GeneralGroup.layer;
				clipName6 = "Script_TalkHead_HeadTiltRight"+GeneralGroup.layer;
			}
			
			
			if (EyeGroup.turnLeftRight && currentObj)
			{
				// Eye clips are per character, so the object name is part of the clip name and
				// asset path; without currentObj nothing is set up.
				EyeGroup.clipName = "Script_TalkHead_"+currentObj.name+"_EyeTurnLeft"+EyeGroup.turnlayer;
				EyeGroup.clipName2 = "Script_TalkHead_"+currentObj.name+"_EyeTurnRight"+EyeGroup.turnlayer;
			}
			
			if (EyeGroup.turnUpDown && currentObj)
			{
				EyeGroup.clipName3 = "Script_TalkHead_"+currentObj.name+"_EyeTurnUp"+EyeGroup.turnlayer;
				EyeGroup.clipName4 = "Script_TalkHead_"+currentObj.name+"_EyeTurnDown"+EyeGroup.turnlayer;
			}
			

		   	if (GeneralGroup.turnLeftRight && currentObj)
			{
				// Head clips of all three axes load from one resource per layer. With no prefix
				// and Layer1 this is Generic@Script_TalkHead_HeadTurnTiltLayer1.
				initializeHeadTurnDirection(clipName, clipName2, "Generic@Script"+currentHeadTurnPrefix+"_TalkHead_HeadTurnTilt"+GeneralGroup.layer, GeneralGroup.turnLeftRightWeightCurve, normalizedTime, GeneralGroup.lookStartSpeed, GeneralGroup.layer.ToString() );
			}

			if (GeneralGroup.turnUpDown && currentObj)
			{
				initializeHeadTurnDirection(clipName3, clipName4, "Generic@Script"+currentHeadTurnPrefix+"_TalkHead_HeadTurnTilt"+GeneralGroup.layer, GeneralGroup.turnUpDownWeightCurve, normalizedTime, GeneralGroup.lookStartSpeed, GeneralGroup.layer.ToString() );
			}

			if (GeneralGroup.tiltLeftRight && currentObj)
			{	
				initializeHeadTurnDirection(clipName5, clipName6, "Generic@Script"+currentHeadTurnPrefix+"_TalkHead_HeadTurnTilt"+GeneralGroup.layer, GeneralGroup.tiltLeftRightWeightCurve, normalizedTime, GeneralGroup.lookStartSpeed, GeneralGroup.layer.ToString() );
			}

		   	if (EyeGroup.turnLeftRight && currentObj)
			{
				// Eye clips load from a per-character resource without a layer suffix, while the
				// clip names inside it carry the layer.
				initializeHeadTurnDirection(EyeGroup.clipName, EyeGroup.clipName2, "Generic@Script_TalkHead_"+currentObj.name+"_EyeTurn", EyeGroup.turnLeftRightWeightCurve, eyeTurnNormalizedTime, EyeGroup.turnStartSpeed, EyeGroup.turnlayer.ToString() );
			}

			if (EyeGroup.turnUpDown && currentObj)
			{
				initializeHeadTurnDirection(EyeGroup.clipName3, EyeGroup.clipName4, "Generic@Script_TalkHead_"+currentObj.name+"_EyeTurn", EyeGroup.turnUpDownWeightCurve, eyeTurnNormalizedTime, EyeGroup.turnStartSpeed, EyeGroup.turnlayer.ToString() );
			}
		}
		base.Play();
	}
	

	
	public override void UpdateState(){
		// Nothing runs at time zero, so a Scrub to the start leaves the weights as they are.
		if (!muteEvent && currentObj && time.TotalMilliseconds > 0.0f)
		{
			// currentTime advances by frame time only, so a Scrub steps it forward by one frame
			// instead of jumping to the scrubbed time.
			currentTime += Time.deltaTime;
			normalizedTime = currentTime/totalTime;
			
			// During the fade-in, the Blend from Play sets the weights. The curve takes over after
			// lookStartSpeed seconds.
			if (GeneralGroup.blendWeightCurve && currentTime < GeneralGroup.lookStartSpeed)
			{
					// nothing happens
			}
			else
			{
				
				if (GeneralGroup.turnLeftRight)
				{
					evaluateCurve(clipName, clipName2,GeneralGroup.turnLeftRightWeightCurve.Evaluate(normalizedTime), GeneralGroup.lookWeight);
				}
				if (GeneralGroup.turnUpDown)
				{
					evaluateCurve(clipName3, clipName4,GeneralGroup.turnUpDownWeightCurve.Evaluate(normalizedTime), GeneralGroup.lookWeight);
				}
				if (GeneralGroup.tiltLeftRight)
				{	
					evaluateCurve(clipName5, clipName6,GeneralGroup.tiltLeftRightWeightCurve.Evaluate(normalizedTime), GeneralGroup.lookWeight);
				}
			}
			
			
			if (EyeGroup.blendTurnWeightCurve && currentTime < EyeGroup.turnStartSpeed)
			{
					//NOTHING
			}
			else
			{	
				if (EyeGroup.turnLeftRight)
				{	
					evaluateCurve(EyeGroup.clipName, EyeGroup.clipName2, EyeGroup.turnLeftRightWeightCurve.Evaluate(normalizedTime), EyeGroup.turnWeight);
				}
				if (EyeGroup.turnUpDown)
				{
					evaluateCurve(EyeGroup.clipName3, EyeGroup.clipName4, EyeGroup.turnUpDownWeightCurve.Evaluate(normalizedTime), EyeGroup.turnWeight);
				}
			}
		}
	}
	
	public override void Stop() 
	{		
		float localStopSpeed = GeneralGroup.lookStopSpeed;
		float localStopSpeedEyes = EyeGroup.turnStopSpeed;
		
		// Without blending, the clips drop out almost at once, in 0.001 s, instead of over the
		// stop speed.
		if (!GeneralGroup.blendWeightCurve)
		{
			localStopSpeed = 0.001f;
		}
		
		if(!EyeGroup.blendTurnWeightCurve)
		{
			localStopSpeedEyes = 0.001f;
		}
		
		if (!muteEvent)
		{
			// holdHeadPosition leaves the head clips at their last weight after the event ends.
			// The eyes have their own hold flag.
			if (currentObj && !GeneralGroup.holdHeadPosition)
			{
				if (GeneralGroup.turnLeftRight)
				{
					currentObj.animation.Blend(clipName, 0f, localStopSpeed);
					currentObj.animation.Blend(clipName2, 0f, localStopSpeed);
				}

				if (GeneralGroup.turnUpDown)
				{
					currentObj.animation.Blend(clipName3, 0f, localStopSpeed);
					currentObj.animation.Blend(clipName4, 0f, localStopSpeed);
				}
				
				if (GeneralGroup.tiltLeftRight)
				{
					currentObj.animation.Blend(clipName5, 0f, localStopSpeed);
					currentObj.animation.Blend(clipName6, 0f, localStopSpeed);
				}
			
			}
		
			if (currentObj && !EyeGroup.holdEyeTurnPosition)
			{
				if (EyeGroup.turnLeftRight)
				{
					currentObj.animation.Blend(EyeGroup.clipName, 0f, localStopSpeedEyes);
					currentObj.animation.Blend(EyeGroup.clipName2, 0f, localStopSpeedEyes);
				}

				if (EyeGroup.turnUpDown)
				{
					currentObj.animation.Blend(EyeGroup.clipName3, 0f, localStopSpeedEyes);
					currentObj.animation.Blend(EyeGroup.clipName4, 0f, localStopSpeedEyes);
				}
			
			}
		}
		
		base.Stop();
	}
	
	/// <summary>
	/// Sets only the clip that matches the sign. A weight of 0.5 with global 0.8 gives the first
	/// clip 0.4, and -0.5 gives the second clip 0.4. The other clip's weight is left as is.
	/// </summary>
	void evaluateCurve(string inClip1, string inClip2, float inWeight, float inGlobalWeight)
	{		
		
		if (inWeight >= 0)
		{
			currentObj.animation[inClip1].weight = inWeight*inGlobalWeight;
		}
		else
		{
			currentObj.animation[inClip2].weight = (inWeight*-1)*inGlobalWeight;
		}
	}
	
	/// <summary>
	/// Makes sure both clips exist and are configured. It then fades in the clip that matches the
	/// sign of the curve at inTime and fades the other to zero over inLookStartStopSpeed seconds.
	/// </summary>
	void initializeHeadTurnDirection(string inClip1, string inClip2, string inPath, AnimationCurve inCurve, float inTime, float inLookStartStopSpeed, string inLayer)
	{	
		initializeClip(inClip1, inPath);
		initializeClip(inClip2, inPath);

		float clipWeight = inCurve.Evaluate(inTime);

		if (clipWeight >= 0)
		{
			currentObj.animation.Blend(inClip1, clipWeight, inLookStartStopSpeed);
			currentObj.animation.Blend(inClip2, 0, inLookStartStopSpeed);
		}
		else
		{
			// A negative value selects the second clip at its magnitude, so -0.7 fades clip 2 to
			// 0.7 and clip 1 to 0.
			clipWeight *= -1;
			currentObj.animation.Blend(inClip2, clipWeight, inLookStartStopSpeed);
			currentObj.animation.Blend(inClip1, 0, inLookStartStopSpeed);
		}
		
	}
	
	/// <summary>
	/// Loads the clip if the Animation lacks it, then sets layer 60, ClampForever and additive
	/// blending, so these settings are reapplied on every Play.
	/// </summary>
	void initializeClip(string inClip, string inPath)
	{
		
		if (currentObj && currentObj.animation.GetClip(inClip) == null)
		{
			loadDynamicAnimation(inPath, inClip);
		}
	    currentObj.animation[inClip].layer = 60;
	   	currentObj.animation[inClip].wrapMode =WrapMode.ClampForever;
	   	currentObj.animation[inClip].blendMode = AnimationBlendMode.Additive;
	 
	}
	
	/// <summary>
	/// An empty path falls back to Generic@ plus the clip name. The clip is added to currentObj
	/// only when the resource exists.
	/// </summary>
	void loadDynamicAnimation(string tempPath, string tempClipName) 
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
			currentObj.animation.AddClip(go.animation.GetClip(tempClipName),tempClipName);
		}
	}	
	
	/// <summary>
	/// Maps a curve name to the field it refers to. None returns null, which Reload treats as
	/// nothing to copy.
	/// </summary>
	public AnimationCurve loadCurve (HeadTurnEventCurvesEnum inList)
	{
				switch (inList) 
				{
					case HeadTurnEventCurvesEnum.turnLeftRightWeightCurve:
						return GeneralGroup.turnLeftRightWeightCurve;
					case HeadTurnEventCurvesEnum.turnUpDownWeightCurve:
						return GeneralGroup.turnUpDownWeightCurve;
					case HeadTurnEventCurvesEnum.tiltLeftRightWeightCurve:
						return GeneralGroup.tiltLeftRightWeightCurve;
					case HeadTurnEventCurvesEnum.eyesTurnLeftRightCurve:
						return EyeGroup.turnLeftRightWeightCurve;
					case HeadTurnEventCurvesEnum.eyesTurnUpLeftCurve:
						return EyeGroup.turnUpDownWeightCurve;
				}
				return null;
	}
	
	/// <summary>
	/// Assigns the given curve to the named field, and None changes nothing.
	/// </summary>
	public void copyCurve(HeadTurnEventCurvesEnum inList, AnimationCurve inCurve)
	{
				switch (inList) 
				{
					case HeadTurnEventCurvesEnum.turnLeftRightWeightCurve:
						GeneralGroup.turnLeftRightWeightCurve = inCurve;
						break;
					case HeadTurnEventCurvesEnum.turnUpDownWeightCurve:
						GeneralGroup.turnUpDownWeightCurve = inCurve;
						break;
					case HeadTurnEventCurvesEnum.tiltLeftRightWeightCurve:
						GeneralGroup.tiltLeftRightWeightCurve = inCurve;
						break;
					case HeadTurnEventCurvesEnum.eyesTurnLeftRightCurve:
						EyeGroup.turnLeftRightWeightCurve = inCurve;
						break;
					case HeadTurnEventCurvesEnum.eyesTurnUpLeftCurve:
						EyeGroup.turnUpDownWeightCurve = inCurve;
						break;
				}
	}

}
