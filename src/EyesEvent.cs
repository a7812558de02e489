using UnityEngine;
using System;

/// <summary>
/// Plays one additive eye clip on a character, on one of the four layers 40 to 43. A clip that does
/// not loop also sets the event's duration to the clip's length.
/// </summary>
public class EyesEvent : GameEvent
{
	public bool muteEvent;                       // TRUE if we don't want event to play
	public GameObject obj;                       // Character we want to set eyes on
	public string objName;                       // Obj's name for multi-editing purposes

	public enum eyesEnum {LookUp, LookUpStart, LookUpIdle, LookUpStop, LookDown, LookDownStart, LookDownIdle, LookDownStop, LookRight, LookRightStart, LookRightIdle, LookRightStop, 
         LookLeft, LookLeftStart, LookLeftIdle, LookLeftStop, LookRightUp, LookRightUpStart, LookRightUpIdle, LookRightUpStop, LookLeftUp, LookLeftUpStart, LookLeftUpIdle, LookLeftUpStop,
         LookDownRight, LookDownRightStart, LookDownRightIdle, LookDownRightStop, LookDownLeft, LookDownLeftStart, LookDownLeftIdle, LookDownLeftStop,
         RollDownRight, RollDownLeft, RollUpRight, RollUpLeft, Darting, Nervous}
	public enum eyesLayer {Layer1, Layer2, Layer3, Layer4} // Layers for eyes

	public float clipWeight = 1.0f;    // Strength of effect
	public bool loopEyes;              // Check to get it to loop

	public float crossfadeTime = .005f;       // Crossfade time for eyes
	public float endCrossfadeTime = .300f;    // Crossfade time for eyes

	public float speed = 1.0f;         // Speed of eyes animation

	private int clipSetLayer;	       // Layer to place base clip on
	public bool eyesEventPlaying;      // True if eyes event is still playing

	public eyesEnum eyes = eyesEnum.LookUp; // eyes enum for the eyes type
	public eyesLayer eyesClipLayer = eyesLayer.Layer1; // eyes enum for the eyes layer 
	
	private AnimationClip eyesClip;     // What clip are we playing for this event?
	private GameObject facialPrefab;    // Facial event
	private string clipName2;

	private string eyesClipString;      // The actual name of this clip
	
	/// <summary>
	/// Keeps objName in step with obj, so that Play can find the character again by name with
	/// GameObject.Find when the reference is empty.
	/// </summary>
	public override void Reload()
	{	// Called when any properties are changed in the editor, but not while running
		if (obj!=null && obj.name!=objName) { objName = obj.name; }
	}

	/// <summary>
	/// Copies the clip "Facial_Eyes" + clipName from the Generic@FacialEyes resource into obj's
	/// Animation component the first time it is needed. Later plays reuse the copy already on the
	/// character.
	/// </summary>
	public void instantiateClip(string clipName)
	{
        // The resource is loaded when no scene object with that name exists, or when this event has not loaded it yet.
        if (GameObject.Find("Generic@FacialEyes") == null || facialPrefab == null)
        {
            facialPrefab = Resources.Load("Animations/Generic@FacialEyes") as GameObject;
            facialPrefab.name = "Generic@FacialEyes";
        }

		if (obj && (obj.animation.GetClip("Facial_Eyes" + clipName) == null))
		{ 	   // Add eyes clips from prefab
			obj.animation.AddClip (facialPrefab.animation.GetClip ("Facial_Eyes" + clipName), "Facial_Eyes" + clipName);
		}
		// eyesClip always refers to the character's own clip, not to the one on the resource.
		eyesClip = obj.animation.GetClip("Facial_Eyes" + clipName);
	}

	public override void Play()
	{
		// The way Play works is to set the correct facial animation according to efficial mapping, and then use the play function on the animation component

		if (!muteEvent)
		{	eyesEventPlaying = true;
			skipping = false;
			if (!obj)
			{ 	   // If we haven't connected yet, locate our target referenced object
				obj = GameObject.Find(objName);
			}
		
			// Each enum value maps to the clip named "Facial_Eyes" plus the value's name, so a new
			// enum entry needs a matching clip on the resource.
			switch(eyes)
			{	// Choose the right eyes clip
                case eyesEnum.LookUp: instantiateClip("LookUp"); break;
                case eyesEnum.LookUpStart: instantiateClip("LookUpStart"); break;
                case eyesEnum.LookUpIdle: instantiateClip("LookUpIdle"); break;
                case eyesEnum.LookUpStop: instantiateClip("LookUpStop"); break;

                case eyesEnum.LookDown: instantiateClip("LookDown"); break;
                case eyesEnum.LookDownStart: instantiateClip("LookDownStart"); break;
                case eyesEnum.LookDownIdle: instantiateClip("LookDownIdle"); break;
                case eyesEnum.LookDownStop: instantiateClip("LookDownStop"); break;

                case eyesEnum.LookRight: instantiateClip("LookRight"); break;
                case eyesEnum.LookRightStart: instantiateClip("LookRightStart"); break;
                case eyesEnum.LookRightIdle: instantiateClip("LookRightIdle"); break;
                case eyesEnum.LookRightStop: instantiateClip("LookRightStop"); break;

                case eyesEnum.LookLeft: instantiateClip("LookLeft"); break;
                case eyesEnum.LookLeftStart: instantiateClip("LookLeftStart"); break;
                case eyesEnum.LookLeftIdle: instantiateClip("LookLeftIdle"); break;
                case eyesEnum.LookLeftStop: instantiateClip("LookLeftStop"); break;

                case eyesEnum.LookRightUp: instantiateClip("LookRightUp"); break;
                case eyesEnum.LookRightUpStart: instantiateClip("LookRightUpStart"); break;
                case eyesEnum.LookRightUpIdle: instantiateClip("LookRightUpIdle"); break;
                case eyesEnum.LookRightUpStop: instantiateClip("LookRightUpStop"); break;

                case eyesEnum.LookLeftUp: instantiateClip("LookLeftUp"); break;
                case eyesEnum.LookLeftUpStart: instantiateClip("LookLeftUpStart"); break;
                case eyesEnum.LookLeftUpIdle: instantiateClip("LookLeftUpIdle"); break;
                case eyesEnum.LookLeftUpStop: instantiateClip("LookLeftUpStop"); break;

                case eyesEnum.LookDownRight: instantiateClip("LookDownRight"); break;
                case eyesEnum.LookDownRightStart: instantiateClip("LookDownRightStart"); break;
                case eyesEnum.LookDownRightIdle: instantiateClip("LookDownRightIdle"); break;
                case eyesEnum.LookDownRightStop: instantiateClip("LookDownRightStop"); break;

                case eyesEnum.LookDownLeft: instantiateClip("LookDownLeft"); break;
                case eyesEnum.LookDownLeftStart: instantiateClip("LookDownLeftStart"); break;
                case eyesEnum.LookDownLeftIdle: instantiateClip("LookDownLeftIdle"); break;
                case eyesEnum.LookDownLeftStop: instantiateClip("LookDownLeftStop"); break;

                case eyesEnum.RollDownRight: instantiateClip("RollDownRight"); break;
                case eyesEnum.RollDownLeft: instantiateClip("RollDownLeft"); break;
                case eyesEnum.RollUpRight: instantiateClip("RollUpRight"); break;
                case eyesEnum.RollUpLeft: instantiateClip("RollUpLeft"); break;
                case eyesEnum.Darting: instantiateClip("Darting"); break;
                case eyesEnum.Nervous: instantiateClip("Nervous"); break;

                default: break;
			}	// End eyes clip choosing switch

			// EyesLookEvent uses layer 70, which sits above these four layers.
			switch(eyesClipLayer)
			{	// Choose the right layer
			case eyesLayer.Layer1: clipSetLayer = 40; break;
			case eyesLayer.Layer2: clipSetLayer = 41; break;
			case eyesLayer.Layer3: clipSetLayer = 42; break;
			case eyesLayer.Layer4: clipSetLayer = 43; break;
			default: break;
			}	// End clip layer choosing switch

			// If no clip was resolved, only a warning is logged, and the base event still runs
			// below.
			if (eyesClip != null)
			{
				eyesClipString = eyesClip.name;
				obj.animation[eyesClipString].layer = clipSetLayer;
				// The clip is additive, so the eye motion is added onto whatever lower layers
				// already pose the face instead of replacing it.
				obj.animation[eyesClipString].blendMode = AnimationBlendMode.Additive;
				obj.animation[eyesClipString].speed = speed;
				// The duration comes from the clip length at normal speed. For example, a 1.25 s
				// clip gives a duration of 00:00:01.25. A looping clip leaves the duration as it
				// was set.
				if (!loopEyes) { duration = TimeSpan.Parse(TimeSpan.FromSeconds(eyesClip.length).ToString()); }
				if (loopEyes) { obj.animation[eyesClipString].wrapMode = WrapMode.Loop; }
				else { obj.animation[eyesClipString].wrapMode = WrapMode.Once; }   // check to see if we loop
				// Blend is used instead of Play, so other clips keep running. The weight rises to
				// clipWeight over crossfadeTime seconds, and the default of 0.005 s is almost a
				// cut.
				obj.animation.Blend(eyesClipString, clipWeight, crossfadeTime);
			}
			else { Debug.LogWarning("Something went wrong with EyesEvent "+gameObject.name+"in sequence "+transform.parent.name); }
		}
		// Kick off the game event
		base.Play();
	} // End Play

    bool skipping = false;

    /// <summary>
    /// Stop runs while skipping is still false, so this call still fades the eyes out. Setting the
    /// flag afterwards makes any later Stop skip the fade.
    /// </summary>
    public void StopEarly()
    {
        Stop();
        skipping = true;
    }

	public override void Stop()
	{
        // A muted event never started a clip, so there is nothing to fade out.
        if (!muteEvent && !skipping)
		{
			eyesEventPlaying = false;

			if (eyesClip != null) 
			{ obj.animation.Blend( eyesClipString, 0f, endCrossfadeTime ); }
		}
		base.Stop();
	} // End Stop
}
