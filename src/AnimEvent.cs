/*
 * Plays an animation clip on a scene object as one timed event in a sequence. Reload keeps the
 * event duration, clip name and paths in step with the assigned clip, and Start turns frame
 * numbers into seconds. Play finds the target object, either directly or by a name read from
 * PosScript.GlobalContext. It then makes sure the clip is on the object's Animation component,
 * loading it from Resources if needed, and either cross-fades the clip or blends it additively on
 * layers 10 to 17. Stop returns Player and NPC objects to an idle clip or stops the additive
 * state, and StopEarly lets a later Stop skip all of that. State set in Play (currentObj, anim,
 * the argument flags) is what Stop and later Play calls work from.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class AnimEvent : GameEvent
{
	/// <summary>
	/// Argument1 to Argument15 select the context keys "EventArg1" to "EventArg15" that Play reads
	/// as the clip name.
	/// </summary>
	public enum ClipArgsEnum
	{
		None,
		Argument1,
		Argument2,
		Argument3,
		Argument4,
		Argument5,
		Argument6,
		Argument7,
		Argument8,
		Argument9,
		Argument10,
		Argument11,
		Argument12,
		Argument13,
		Argument14,
		Argument15
	}

	public enum ObjArgsEnum
	{
		None,
		Argument1,
		Argument2,
		Argument3,
		Argument4,
		Argument5,
		Argument6,
		Argument7,
		Argument8,
		Argument9,
		Argument10,
		Argument11,
		Argument12,
		Argument13,
		Argument14,
		Argument15
	}

	/// <summary>
	/// Unlike the other two enums, the member name itself is the key: Stop passes
	/// idleClipArgument.ToString() straight to PosScript.GlobalContext.Get.
	/// </summary>
	public enum argsEnum
	{
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	}

	// plays clip (companion motiongroup optional)

	// muteEvent - allows you to mute this animation event
	public bool muteEvent;
	// ignoreClamping - enables looping clips
	public bool ignoreClamping;

	// obj assigns this to the gameobject you are trying to animate
	public GameObject obj;

	/// <summary>
	/// Name handed to GameObject.Find in Play; Reload copies it from obj, and an object argument
	/// overwrites it with a context value.
	/// </summary>
	public string objName;
	private bool usingObjectArg;
	/// <summary>
	/// The object Play animates and Stop returns to idle; once set, Play keeps it unless its name
	/// matches obj's name.
	/// </summary>
	public GameObject currentObj;
	public ObjArgsEnum objectArgument;
	/// <summary>
	/// Set by Play from objectArgument and only ever set to true in this class, so a flag from an
	/// earlier Play stays on.
	/// </summary>
	bool objectArgument1;
	bool objectArgument2;
	bool objectArgument3;
	bool objectArgument4;
	bool objectArgument5;
	bool objectArgument6;
	bool objectArgument7;
	bool objectArgument8;
	bool objectArgument9;
	bool objectArgument10;
	bool objectArgument11;
	bool objectArgument12;
	bool objectArgument13;
	bool objectArgument14;
	bool objectArgument15;

	// animationClip - clip to play
	public AnimationClip animationClip;

	// clipString - name of the clip
	public string clipString;
	/// <summary>
	/// Passed through getAnimationPath unchanged and appended to "Animations/" for Resources.Load;
	/// when empty, "Animations/Generic@" plus the clip name is loaded instead.
	/// </summary>
	public string clipPath;
	private string clipPathFull;
	/// <summary>
	/// Last clip name Reload saw, so the path is only refreshed when the assigned clip changes.
	/// </summary>
	private string clipCurrent;
	/// <summary>
	/// Clip name read from the context when a clip argument is in use; looked up on currentObj by
	/// that name.
	/// </summary>
	private string animationClipName;
	private bool usingClipArg;
	public ClipArgsEnum clipArgument;
	/// <summary>
	/// Like the object flags, these are only ever set to true, so they persist across Play calls.
	/// </summary>
	bool clipArgument1;
	bool clipArgument2;
	bool clipArgument3;
	bool clipArgument4;
	bool clipArgument5;
	bool clipArgument6;
	bool clipArgument7;
	bool clipArgument8;
	bool clipArgument9;
	bool clipArgument10;
	bool clipArgument11;
	bool clipArgument12;
	bool clipArgument13;
	bool clipArgument14;
	bool clipArgument15;

	// startFrame - assign clip to start playing at this specific frame in clip
	public int startFrame;

	// idleAnimation - idle anim to cross-fade to when animation is complete, specific are inputted on all animEvents need to ensure there won't be a snap
	public AnimationClip idleAnimation;

	// idleAnimationName - ensure idle anim name is reflective of its clip name so we can create a reference path
	public string idleAnimationName;

	// idleAnimationPath - path to the clip
	public string idleAnimationPath;
	/// <summary>
	/// When not None, Stop reads the idle clip name from the context key named after this member.
	/// </summary>
	public argsEnum idleClipArgument;

	// idleAnimationCurrent - used for Editor
	private string idleAnimationCurrent;

	// idleReturnTomotionGroup - returns character to motion group
	public bool idleReturnToMotionGroup;

	// animationWrapMode - is normally set to play once
	public WrapMode animationWrapMode;

	// animationLayer - normally set to 0
	public int animationLayer;

	// ignoreDefault - ignores clamp forever

	// animStartTime - actual time we use to start the clip
	private float animStartTime;
	// animEndTime - time we use to end the clip
	private float animEndTime;
	/// <summary>
	/// When true, Play keeps WrapMode.Default instead of turning it into ClampForever.
	/// </summary>
	public bool ignoreDefault;

	// animStartFrame - converting startFrame into time
	// animEndFrame - length of clip in frames
	public int animStartFrame;
	/// <summary>
	/// With animStartFrame, converted to seconds at 30 frames per second in Start.
	/// </summary>
	public int animEndFrame;

	// animationTime - length of clip in time - in most cases is only updated by parent sequence
	public float animationTime;

	// animationWeight - reduces the animation weight
	public float animationWeight = 1.0f;

	// animationSpeed - increases the animation speed
	public float animationSpeed = 1.0f;

	// crossfade - cross-fade duration at the beginning of event
	public float crossfadeTime = 0.3f;

	// endCrossfade - cross-fade duration at the end of event
	public float endCrossfadeTime = 0.3f;

	// additive - clip ignores current animations to play new animation
	public bool additiveAnimation1;
	/// <summary>
	/// When several are set, Play uses the lowest-numbered one for the layer, and any set flag
	/// switches Play and Stop to the additive path.
	/// </summary>
	public bool additiveAnimation2;
	public bool additiveAnimation3;
	public bool additiveAnimation4;
	public bool additiveAnimation5;
	public bool additiveAnimation6;
	public bool additiveAnimation7;
	public bool additiveAnimation8;

	// holdAnimation
	public bool holdAnimation;

	/// <summary>
	/// Set by StopEarly after its own Stop, so later Stop calls skip the idle transition until Play
	/// clears it.
	/// </summary>
	bool skipping;
	GameObject cam;
	/// <summary>
	/// State of the clip on currentObj, kept from Play so Stop can stop and rewind it on the
	/// additive path.
	/// </summary>
	private AnimationState anim;
	private GameObject animInstance;
	private GameObject idleInstance;
	private bool missingWarned;

	/// <summary>
	/// True from Play until a Stop that is not muted or skipped.
	/// </summary>
	public bool animEventPlaying;

	/// <summary>
	/// Runs on every reload of the event (the class also runs in edit mode) to keep derived fields
	/// in step with the inspector values.
	/// </summary>
	public override void Reload()
	{
		#region Update Time
		if(animationClip != null)
		{
			// The absolute speed is used so a reversed clip lasts as long as a forward one: a 2 s
			// clip at speed -0.5 gives 4 s.
			float speedFix = animationSpeed;
			float clipLength = animationClip.length;

			if(speedFix < 0)
				speedFix *= -1;

			clipLength = animationClip.length / speedFix;

			// Looping clips keep whatever duration is set, since their length does not bound the
			// event.
			if (animationWrapMode != WrapMode.Loop)
			{
				// Writes duration only when the rounded length differs, so an unchanged clip
				// leaves it untouched.
				if(TimeSpan.Parse(TimeSpan.FromSeconds((double)clipLength).ToString()) != this.duration)
					this.duration = TimeSpan.Parse(TimeSpan.FromSeconds((double)clipLength).ToString());
			}
		}
		#endregion
		// Warns once per instance, and only when neither a clip nor a clip name is set.
		if(!missingWarned && animationClip == null && clipString == string.Empty)
		{
			missingWarned = true;
			Debug.Log("There's no animation clip assigned to this event - " + gameObject.name + " in this sequence - " + transform.parent.gameObject.name);
		}
		if(obj != null && obj.name != null && obj.name != objName)
			objName = obj.name;

		// clipString
		if (animationClip != null)
		{
			// The clip name is mirrored into clipString so Play can find and load the clip by
			// name.
			clipString = animationClip.name;
			if(clipCurrent != clipString)
			{
				clipCurrent = clipString;
				clipPath = getAnimationPath(animationClip, clipPath);
			}
		}

		// idleAnimationName
		if (idleAnimation != null)
		{
			idleAnimationName = idleAnimation.name;
			if(idleAnimationCurrent != idleAnimationName)
			{
				idleAnimationCurrent = idleAnimationName;
				idleAnimationPath = getAnimationPath(idleAnimation, idleAnimationPath);
			}
		}
		// Raw clip length, not divided by speed, unlike duration above.
		if(animationClip != null && animationTime != animationClip.length)
			this.animationTime = animationClip.length;
		// Fills the end time only while it is zero, so a value set from animEndFrame in Start is
		// kept.
		if(animationClip != null && animEndTime == 0)
			this.animEndTime = animationClip.length;
	}

	/// <summary>
	/// Skipped for muted events; the end time is reset to zero first so Reload later falls back to
	/// the clip length unless animEndFrame is set.
	/// </summary>
	public void Start()
	{
		if(!muteEvent)
		{
			this.animEndTime = 0;
			// Frames are read at 30 frames per second: animStartFrame 45 gives animStartTime 1.5
			// s.
			if(this.animStartFrame != 0)
				this.animStartTime = this.animStartFrame / 30f;
			if(this.animEndFrame != 0)
				this.animEndTime = this.animEndFrame / 30f;
			
			if (animationClip != null)
			{
				clipString = animationClip.name;
				
				clipPath = getAnimationPath(animationClip, clipPath);
			}
		}
	}

	/// <summary>
	/// Values 1 to 8 set the matching additive flag and never clear one, so repeated calls
	/// accumulate; 0 only logs, and anything else warns.
	/// </summary>
	public void SetAdditive(int additive)
	{
		switch (additive)
		{
		case 0:
			Debug.Log("no additive added");
			break;
		case 1:
			additiveAnimation1 = true;
			break;
		case 2:
			additiveAnimation2 = true;
			break;
		case 3:
			additiveAnimation3 = true;
			break;
		case 4:
			additiveAnimation4 = true;
			break;
		case 5:
			additiveAnimation5 = true;
			break;
		case 6:
			additiveAnimation6 = true;
			break;
		case 7:
			additiveAnimation7 = true;
			break;
		case 8:
			additiveAnimation8 = true;
			break;
		default:
			Debug.LogWarning("recieved unexpected value");
			break;
		}
	}

	public override void Play()
	{
		// Clearing currentObj here makes the lookup below reset it to obj, or find it again by
		// name.
		if(currentObj != null && obj != null && currentObj.name.Equals(obj.name))
			currentObj = null;

		if(!muteEvent)
		{
			animEventPlaying = true;
			skipping = false;

			// None clears usingObjectArg, but the check below turns it back on if any flag is
			// still set from an earlier Play.
			switch (objectArgument)
			{
			case ObjArgsEnum.None:
				usingObjectArg = false;
				break;
			case ObjArgsEnum.Argument1:
				objectArgument1 = true;
				break;
			case ObjArgsEnum.Argument2:
				objectArgument2 = true;
				break;
			case ObjArgsEnum.Argument3:
				objectArgument3 = true;
				break;
			case ObjArgsEnum.Argument4:
				objectArgument4 = true;
				break;
			case ObjArgsEnum.Argument5:
				objectArgument5 = true;
				break;
			case ObjArgsEnum.Argument6:
				objectArgument6 = true;
				break;
			case ObjArgsEnum.Argument7:
				objectArgument7 = true;
				break;
			case ObjArgsEnum.Argument8:
				objectArgument8 = true;
				break;
			case ObjArgsEnum.Argument9:
				objectArgument9 = true;
				break;
			case ObjArgsEnum.Argument10:
				objectArgument10 = true;
				break;
			case ObjArgsEnum.Argument11:
				objectArgument11 = true;
				break;
			case ObjArgsEnum.Argument12:
				objectArgument12 = true;
				break;
			case ObjArgsEnum.Argument13:
				objectArgument13 = true;
				break;
			case ObjArgsEnum.Argument14:
				objectArgument14 = true;
				break;
			case ObjArgsEnum.Argument15:
				objectArgument15 = true;
				break;
			}

			if (objectArgument1 || objectArgument2 || objectArgument3 || objectArgument4 || objectArgument5 || objectArgument6 || objectArgument7 || objectArgument8 || objectArgument9 || objectArgument10 || objectArgument11 || objectArgument12 || objectArgument13 || objectArgument14 || objectArgument15)
				usingObjectArg = true;

			// Every set flag is read in order, so with several flags set the highest-numbered key
			// decides objName.
			if (usingObjectArg == true)
			{
				if (objectArgument1)
					objName = PosScript.GlobalContext.Get<string>("EventArg1");
				if (objectArgument2)
					objName = PosScript.GlobalContext.Get<string>("EventArg2");
				if (objectArgument3)
					objName = PosScript.GlobalContext.Get<string>("EventArg3");
				if (objectArgument4)
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
				if (objectArgument5)
					objName = PosScript.GlobalContext.Get<string>("EventArg5");
				if (objectArgument6)
					objName = PosScript.GlobalContext.Get<string>("EventArg6");
				if (objectArgument7)
					objName = PosScript.GlobalContext.Get<string>("EventArg7");
				if (objectArgument8)
					objName = PosScript.GlobalContext.Get<string>("EventArg8");
				if (objectArgument9)
					objName = PosScript.GlobalContext.Get<string>("EventArg9");
				if (objectArgument10)
					objName = PosScript.GlobalContext.Get<string>("EventArg10");
				if (objectArgument11)
					objName = PosScript.GlobalContext.Get<string>("EventArg11");
				if (objectArgument12)
					objName = PosScript.GlobalContext.Get<string>("EventArg12");
				if (objectArgument13)
					objName = PosScript.GlobalContext.Get<string>("EventArg13");
				if (objectArgument14)
					objName = PosScript.GlobalContext.Get<string>("EventArg14");
				if (objectArgument15)
					objName = PosScript.GlobalContext.Get<string>("EventArg15");
			}

			// find object - required before we can do anything
			if (currentObj == null)
			{
				// Objects are looked up by name only when none is assigned or an argument supplied
				// the name; a trailing "WithLocomotion" is dropped, so "HeroWithLocomotion" finds
				// "Hero".
				if(obj == null || usingObjectArg)
				{
					// object that needs to be animated - inspector
					if(objName != null && objName.EndsWith("WithLocomotion")) // ensures we are using the right gameobjects for locomotion groups
						obj = GameObject.Find(objName.Replace("WithLocomotion", string.Empty));
					else
						obj = GameObject.Find(objName);
					// Retries with the full name when the shortened one finds nothing.
					if(obj == null) // extra find method for encounter cursors
						obj = GameObject.Find(objName);
				}
				// Can still be null here, and every later step checks for that.
				currentObj = obj;
			}

			// get clip (ensure it's linked up)
			if (clipString != string.Empty)
				if(currentObj != null && currentObj.animation.GetClip(clipString) == null)
				{
					// Loads the clip from Resources into the object's Animation, then looks it up
					// again to see whether loading worked.
					if (currentObj != null && animationClip != null)
					{
						clipPath = getAnimationPath(animationClip, clipPath);
						loadDynamicAnimation(clipPath, clipString);
					}
					if (currentObj != null && currentObj.animation.GetClip(clipString) != null) // allocates clip once loaded in
						animationClip = currentObj.animation.GetClip(clipString);
					else if (currentObj != null && currentObj.animation.GetClip(clipString) == null)
						Debug.LogWarning("Assign clip " + clipString + " to " + objName + "'s preloader");
				}

			// Same scheme as the object argument: None clears usingClipArg, but flags left from
			// earlier calls turn it back on.
			switch (clipArgument)
			{
			case ClipArgsEnum.None:
				usingClipArg = false;
				break;
			case ClipArgsEnum.Argument1:
				clipArgument1 = true;
				break;
			case ClipArgsEnum.Argument2:
				clipArgument2 = true;
				break;
			case ClipArgsEnum.Argument3:
				clipArgument3 = true;
				break;
			case ClipArgsEnum.Argument4:
				clipArgument4 = true;
				break;
			case ClipArgsEnum.Argument5:
				clipArgument5 = true;
				break;
			case ClipArgsEnum.Argument6:
				clipArgument6 = true;
				break;
			case ClipArgsEnum.Argument7:
				clipArgument7 = true;
				break;
			case ClipArgsEnum.Argument8:
				clipArgument8 = true;
				break;
			case ClipArgsEnum.Argument9:
				clipArgument9 = true;
				break;
			case ClipArgsEnum.Argument10:
				clipArgument10 = true;
				break;
			case ClipArgsEnum.Argument11:
				clipArgument11 = true;
				break;
			case ClipArgsEnum.Argument12:
				clipArgument12 = true;
				break;
			case ClipArgsEnum.Argument13:
				clipArgument13 = true;
				break;
			case ClipArgsEnum.Argument14:
				clipArgument14 = true;
				break;
			case ClipArgsEnum.Argument15:
				clipArgument15 = true;
				break;
			}

			if (clipArgument1 || clipArgument2 || clipArgument3 || clipArgument4 || clipArgument5 || clipArgument6 || clipArgument7 || clipArgument8 || clipArgument9 || clipArgument10 || clipArgument11 || clipArgument12 || clipArgument13 || clipArgument14 || clipArgument15)
				usingClipArg = true;

			if (usingClipArg == true)
			{
				if (clipArgument1)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg1");
				if (clipArgument2)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg2");
				if (clipArgument3)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg3");
				if (clipArgument4)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg4");
				if (clipArgument5)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg5");
				if (clipArgument6)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg6");
				if (clipArgument7)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg7");
				if (clipArgument8)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg8");
				if (clipArgument9)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg9");
				if (clipArgument10)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg10");
				if (clipArgument11)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg11");
				if (clipArgument12)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg12");
				if (clipArgument13)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg13");
				if (clipArgument14)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg14");
				if (clipArgument15)
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg15");

				// Needs a valid currentObj; if the object could not be found, the clip is left
				// as it was. A name that is not found leaves animationClip null, and nothing plays.
				if (currentObj != null)
					animationClip = currentObj.animation.GetClip(animationClipName);
			}

			// assigns object to anim.
			if(currentObj != null && animationClip != null)
			{
				// Looks the clip up by name on the target object; a missing state only warns and
				// nothing plays.
				anim = currentObj.animation[animationClip.name];
				if(!anim)
				{
					Debug.LogWarning("This object " + currentObj.name + " is missing this animation " + animationClip.name + " for this event " + gameObject.name);
				}
				else
				{
					// sets wrapMode
					anim.wrapMode = animationWrapMode;

					// A Default wrap mode becomes ClampForever, holding the last frame, unless
					// clamping is ignored or the clip is additive.
					if(!ignoreDefault && !additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8 && animationWrapMode == WrapMode.Default && !ignoreClamping)
						anim.wrapMode = WrapMode.ClampForever;

					// takes animEvent time and sets speed and time
					anim.speed = this.animationSpeed;
					// A start time of zero leaves the state's time as it was, so frame 0 does not
					// rewind the clip.
					if(this.animStartTime != 0)
					{
						anim.time = this.animStartTime;
					}

					// plays new animation
					if(currentObj.animation[animationClip.name] != null && !additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8)
						currentObj.animation.CrossFade(animationClip.name, this.crossfadeTime);
					// Additive clips blend on their own layer instead of cross-fading: flag 1
					// gives layer 10 and flag 8 gives layer 17.
					if (additiveAnimation1 || additiveAnimation2 || additiveAnimation3 || additiveAnimation4 || additiveAnimation5 || additiveAnimation6 || additiveAnimation7 || additiveAnimation8)
					{
						if (additiveAnimation1)
							anim.layer = 10;
						else if (additiveAnimation2)
							anim.layer = 11;
						else if (additiveAnimation3)
							anim.layer = 12;
						else if (additiveAnimation4)
							anim.layer = 13;
						else if (additiveAnimation5)
							anim.layer = 14;
						else if (additiveAnimation6)
							anim.layer = 15;
						else if (additiveAnimation7)
							anim.layer = 16;
						else if (additiveAnimation8)
							anim.layer = 17;
						anim.blendMode = AnimationBlendMode.Additive;
						// Blends to animationWeight over crossfadeTime seconds, leaving the
						// lower-layer animations playing.
						currentObj.animation.Blend(anim.name, this.animationWeight, this.crossfadeTime);
					}
				}
			}
		}
		// Called for muted events too, so the base event still runs its timing.
		base.Play ();
	}

	public override void UpdateState()
	{
		// triggers UpdateState every frame
	}

	/// <summary>
	/// Stop runs first while skipping is still false, so the idle transition happens once; setting
	/// skipping then turns later Stop calls into just base.Stop.
	/// </summary>
	public void StopEarly()
	{
		Stop ();
		skipping = true;

	}

	/// <summary>
	/// Idle handling runs only for unmuted, unskipped events on objects tagged Player or NPC; other
	/// objects keep their last animation.
	/// </summary>
	public override void Stop()
	{
		// idle transition after animEvent and needs to play last part of the clip
		if (!muteEvent && !skipping)
		{
			animEventPlaying = false;
			if (holdAnimation)
			{
				// Returning here also skips base.Stop for held animations.
				return;
			}

			if (currentObj != null)
			{
				if ((currentObj.tag == "Player" || currentObj.tag == "NPC"))
				{
					if (!additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8)
					{
						// With no idle clip or argument, a CharacterProperties with no idle gets
						// the object's "MotionGroup1" clip; without CharacterProperties the object
						// cross-fades to a clip named "Idle".
						if (idleAnimation == null && idleClipArgument.ToString().Equals("None"))
						{
							if (currentObj.GetComponent<CharacterProperties>() != null)
							{
								if (currentObj.GetComponent<CharacterProperties>().currentIdle == null && currentObj.animation.GetClip("MotionGroup1") != null)
									currentObj.GetComponent<CharacterProperties>().currentIdle = currentObj.animation.GetClip("MotionGroup1");
							}
							else if (currentObj.animation.GetClip("Idle") != null)
								currentObj.animation.CrossFade("Idle", this.endCrossfadeTime);
						}
						else
						{
							// An argument overrides idleAnimationName, even when an idle clip is
							// assigned.
							if (!idleClipArgument.ToString().Equals("None"))
							{
								idleAnimationName = PosScript.GlobalContext.Get<string>(idleClipArgument.ToString());
							}

							Debug.Log("Animation argument found, using" + idleAnimationName);
							// sets the idle path
							if(currentObj.animation.GetClip(idleAnimationName) == null)
							{
								Debug.Log("Animation Entering Null loop " + idleAnimationName);
								idleAnimationPath = getAnimationPath(idleAnimation, idleAnimationPath);
								if(idleAnimationPath != string.Empty)
									idleInstance = Resources.Load("Animations/" + idleAnimationPath) as GameObject;
								else
									idleInstance = Resources.Load("Animations/Generic@" + idleAnimationName) as GameObject;
								Debug.Log("Animation Entering Null loop  2 " + idleAnimationName);

								if (idleInstance != null)
								{
									currentObj.animation.AddClip(idleInstance.animation.clip, idleAnimationName);
									if (currentObj != null && currentObj.GetComponent<CharacterProperties>() != null && idleInstance.animation.clip != null)
										currentObj.GetComponent<CharacterProperties>().currentIdle = idleInstance.animation.clip;
								}
								else
									Debug.LogWarning("This idle clip: " + idleAnimationName + " is either missing or split.");
							}
							else
							{
								if(currentObj.GetComponent<CharacterProperties>() != null)
								{
									currentObj.GetComponent<CharacterProperties>().currentIdle = currentObj.animation.GetClip(idleAnimationName);
								}
								Debug.Log("Animation argument found character properties " + idleAnimationName);
							}
						}
						// Every non-additive path ends here: it cross-fades to the character's
						// current idle if one is set.
						if (currentObj.GetComponent<CharacterProperties>() != null && currentObj.GetComponent<CharacterProperties>().currentIdle != null)
							currentObj.animation.CrossFade(currentObj.GetComponent<CharacterProperties>().currentIdle.name, this.endCrossfadeTime);
						else
							Debug.Log("In sequence: " + transform.parent.name + " object " + objName + " isn't assigned any idle to go back to");

						// Runs after the idle cross-fade, so when idleReturnToMotionGroup is set
						// the locomotion group takes over with a fixed 0.5 s fade.
						if (currentObj.GetComponent<CharacterProperties>() != null && currentObj.GetComponent<CharacterProperties>().currentLocomotionGroup != null && idleReturnToMotionGroup)
						{
							currentObj.animation.CrossFade(currentObj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
						}
					}
					else
					{
						// Additive clips are stopped and rewound to time 0 instead of fading to an
						// idle.
						if (anim)
						{
							currentObj.animation.Stop(anim.name);
							anim.time = 0;
						}
					}
				}
			}
		}
		base.Stop ();
	}

	/// <summary>
	/// Returns tempPath unchanged; the clip argument is not read.
	/// </summary>
	private string getAnimationPath(AnimationClip tempClip, string tempPath)
	{
		return tempPath;
	}

	/// <summary>
	/// Builds the Resources path the same way as the idle load in Stop, then adds the prefab's clip
	/// named tempClipName to currentObj's Animation under that name; callers check currentObj
	/// first.
	/// </summary>
	private void loadDynamicAnimation(string tempPath, string tempClipName)
	{
		if(tempPath != string.Empty)
			animInstance = Resources.Load("Animations/" + tempPath) as GameObject;
		else
			animInstance = Resources.Load("Animations/Generic@" + tempClipName) as GameObject;

		if (animInstance != null)
		{
			currentObj.animation.AddClip(animInstance.animation.GetClip(tempClipName), tempClipName);
		}
	}
}
