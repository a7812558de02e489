/*
 * Drives one or more legacy Animation clips on scene objects as a single timed event, with one
 * AnimMultiEventAnimation entry in AnimationGroup for each clip. Reload does inspector-side
 * bookkeeping: it fixes a zero speed, derives the event duration from clip length and speed, and
 * caches object and clip names so they can be found again by name. Start turns frame numbers into
 * seconds at 30 frames per second. Play resolves each entry's target object, loads or looks up its
 * clip, and then either crossfades it or blends it on an additive layer; Stop sends Player or NPC
 * objects back to an idle or stops their additive clip. All four loops share the field x as their
 * index, and muteEvent turns off their per-entry work while the base Play and Stop still run.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[ExecuteInEditMode]
public class AnimMultiEvent : GameEvent
{
    /// <summary>
    /// When true, Start, Play and Stop skip their per-entry loops; Reload still runs.
    /// </summary>
    public bool muteEvent;

    public AnimMultiEventAnimation[] AnimationGroup;
    /// <summary>
    /// Holds the prefab most recently loaded by loadDynamicAnimation; each load overwrites it.
    /// </summary>
    private GameObject animInstance;
    /// <summary>
    /// Set only by StopEarly, after its own Stop call; once true, later Stop calls skip the
    /// per-entry reset. Nothing in this class sets it back to false.
    /// </summary>
    private bool skipping;
    /// <summary>
    /// True from a Play that is not muted until a Stop that is neither muted nor skipped.
    /// </summary>
    public bool animEventPlaying;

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
        EventArg15,
    }

    /// <summary>
    /// Loop index shared by Reload, Start, Play and Stop; each loop sets it to 0 when it starts, so
    /// none of these loops may call another while it runs.
    /// </summary>
    private int x;

    /// <summary>
    /// Refreshes each entry's cached names, paths and times, and sets duration from any clip that
    /// does not loop; each such entry overwrites it, so the last one in the array decides the event
    /// length.
    /// </summary>
    public override void Reload()
    {
        float tmpSpeed = 0;
        float calcDuration = 0;

        for (x = 0; x < AnimationGroup.Length; x++)
        {
            // A speed of 0 is written back into the entry as 1, so the division below never
            // divides by zero and Play never sets a speed of 0.
            if (AnimationGroup[x].animationSpeed == 0)
            {
                AnimationGroup[x].animationSpeed = 1;
            }
            if (AnimationGroup[x].animationClip != null)
            {
                tmpSpeed = AnimationGroup[x].animationSpeed;
                calcDuration = AnimationGroup[x].animationClip.length;
                // A negative speed plays the clip backwards but takes just as long, so its
                // absolute value is used.
                if (tmpSpeed < 0)
                {
                    tmpSpeed *= -1;
                }
                // Example: a 3 s clip at speed -1.5 gives tmpSpeed 1.5 and calcDuration 2 s.
                calcDuration = AnimationGroup[x].animationClip.length / tmpSpeed;

                // A looping clip has no natural end, so it leaves duration alone. The seconds are
                // formatted and parsed back into a TimeSpan, and it is assigned only when it
                // differs from the current value.
                if (AnimationGroup[x].animationWrapMode != WrapMode.Loop)
                {
                    if (TimeSpan.Parse(TimeSpan.FromSeconds(calcDuration).ToString()) != duration)
                        duration = TimeSpan.Parse(TimeSpan.FromSeconds(calcDuration).ToString());
                }

            }

            // missingWarned makes the log appear once per entry, even though Reload can run many
            // times.
            if (AnimationGroup[x].missingWarned == false && AnimationGroup[x].animationClip == null && AnimationGroup[x].clipString == string.Empty)
            {
                AnimationGroup[x].missingWarned = true;
                Debug.Log("There's no animation clip assigned to this event - " + gameObject.name + " in this sequence - " + transform.parent.gameObject.name);
            }
            // objName is kept in step with the assigned object so that Play can find it again with
            // GameObject.Find when the reference is empty.
            if (AnimationGroup[x].obj && AnimationGroup[x].obj.name != null && AnimationGroup[x].obj.name != AnimationGroup[x].objName)
            {
                AnimationGroup[x].objName = AnimationGroup[x].obj.name;
            }
            // clipCurrent remembers the last clip name seen, so the path is recomputed only when a
            // different clip is assigned.
            if (AnimationGroup[x].animationClip)
            {
                AnimationGroup[x].clipString = AnimationGroup[x].animationClip.name;

                if (AnimationGroup[x].clipCurrent != AnimationGroup[x].clipString)
                {
                    AnimationGroup[x].clipCurrent = AnimationGroup[x].clipString;
                    // getAnimationPath returns the stored path unchanged, so clipPath keeps
                    // whatever value it already had.
                    AnimationGroup[x].clipPath = getAnimationPath(AnimationGroup[x].animationClip, AnimationGroup[x].clipPath);
                }

            }
            // Does the same name and path caching for the idle clip that Stop falls back to.
            if (AnimationGroup[x].idleAnimation)
            {
                AnimationGroup[x].idleAnimationName = AnimationGroup[x].idleAnimation.name;

                if (AnimationGroup[x].idleAnimationCurrent != AnimationGroup[x].idleAnimationName)
                {
                    AnimationGroup[x].idleAnimationCurrent = AnimationGroup[x].idleAnimationName;
                    AnimationGroup[x].idleAnimationPath = getAnimationPath(AnimationGroup[x].idleAnimation, AnimationGroup[x].idleAnimationPath);
                }
            }


            if (AnimationGroup[x].animationClip != null)
            {
                // animationTime always mirrors the clip length in seconds, whatever the speed.
                if (AnimationGroup[x].animationTime != AnimationGroup[x].animationClip.length)
                    AnimationGroup[x].animationTime = AnimationGroup[x].animationClip.length;
            }

            if (AnimationGroup[x].animationClip != null)
            {
                // An end time is filled in only while it is 0, so an end time already set is kept.
                if (AnimationGroup[x].animEndTime == 0)
                    AnimationGroup[x].animEndTime = AnimationGroup[x].animationClip.length;
            }
        }
    }

    public void Start()
    {
        if (muteEvent == false)
        {
            for (x = 0; x < AnimationGroup.Length; x++)
            {

                //make sure the end time is setup correctly
                AnimationGroup[x].animEndTime = 0;

                // A start frame of 0 leaves animStartTime as it was. Example: frame 45 becomes 45
                // / 30 = 1.5 s.
                if (AnimationGroup[x].animStartFrame != 0)
                    AnimationGroup[x].animStartTime = AnimationGroup[x].animStartFrame / 30f;
                // Example: frame 60 becomes an end time of 2 s. An end frame of 0 leaves the end
                // time at the 0 set just above.
                if (AnimationGroup[x].animEndFrame != 0)
                    AnimationGroup[x].animEndTime = AnimationGroup[x].animEndFrame / 30f;

                //find paths to clips
                if (AnimationGroup[x].animationClip)
                {
                    // The clip name is cached so that Play can look the clip up on the target
                    // object by name.
                    AnimationGroup[x].clipString = AnimationGroup[x].animationClip.name;
                    AnimationGroup[x].clipPath = getAnimationPath(AnimationGroup[x].animationClip, AnimationGroup[x].clipPath);
                }
            }
        }
    }

    /// <summary>
    /// Handles each entry in order: find the object, make sure the clip is on it, apply any clip
    /// argument, and then set up and start the AnimationState. Each step depends on the one before
    /// it.
    /// </summary>
    public override void Play()
    {
        if (muteEvent == false)
        {
            animEventPlaying = true;
            for (x = 0; x < AnimationGroup.Length; x++)
            {
                //check args for objects and clips
                if (!AnimationGroup[x].objectArgument.ToString().Equals("None"))
                {
                    // The argument's name is used as a key into the global context, and the string
                    // stored there replaces objName.
                    AnimationGroup[x].objName = PosScript.GlobalContext.Get<string>(AnimationGroup[x].objectArgument.ToString());
                }


                // Searches again when there is no object yet, or when an argument may have
                // supplied a new name; otherwise the stored reference is reused.
                if (AnimationGroup[x].obj == null || !AnimationGroup[x].objectArgument.ToString().Equals("None"))
                {
                    //see if the object is currently split based on the event's vars
                    if (AnimationGroup[x].objName != null && AnimationGroup[x].objName.EndsWith("WithLocomotion"))
                    {
                        // Example: "HeroWithLocomotion" looks up an object named "Hero".
                        AnimationGroup[x].obj = GameObject.Find(AnimationGroup[x].objName.Replace("WithLocomotion", string.Empty));
                    }
                    else
                    {
                        AnimationGroup[x].obj = GameObject.Find(AnimationGroup[x].objName);
                    }

                    //if we can't find the split move on with the object that uses this clip
                    if (!AnimationGroup[x].obj)
                    {
                        // If that search found nothing, the unmodified objName is tried. For a
                        // name ending in "WithLocomotion", this finds the object with the full
                        // name.
                        AnimationGroup[x].obj = GameObject.Find(AnimationGroup[x].objName);
                    }
                }

                //try to load the clip based on path if it's not already on the object
                if (AnimationGroup[x].clipString != string.Empty && AnimationGroup[x].obj && AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].clipString) == null)
                {
                    //load the clip if we have a record of it from where it was originally setup in preview
                    if (AnimationGroup[x].obj && AnimationGroup[x].animationClip != null)
                    {
                        // The clip is missing from the object's Animation. It is loaded from
                        // Resources and added under clipString, but only if the entry still holds
                        // the clip asset.
                        AnimationGroup[x].clipPath = getAnimationPath(AnimationGroup[x].animationClip, AnimationGroup[x].clipPath);
                        AnimationGroup[x].obj = loadDynamicAnimation(AnimationGroup[x].clipPath, AnimationGroup[x].clipString, AnimationGroup[x].obj);
                    }

                    // The clip is queried again after the load attempt. If it is present, the
                    // object's copy replaces the entry's clip; otherwise the preloader warning is
                    // logged.
                    if (AnimationGroup[x].obj && AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].clipString) != null)
                    {
                        AnimationGroup[x].animationClip = AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].clipString);
                    }
                    else if (AnimationGroup[x].obj && AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].clipString) == null)
                    {
                        Debug.LogWarning("Assign clip " + AnimationGroup[x].clipString + " to " + AnimationGroup[x].objName + "'s preloader");
                    }
                }

                if (!AnimationGroup[x].clipArgument.ToString().Equals("None"))
                {
                    // A clip argument overrides the clip by name. If the object has no clip with
                    // that name, GetClip gives null and the setup below is skipped for this entry.
                    AnimationGroup[x].animationClipName = PosScript.GlobalContext.Get<string>(AnimationGroup[x].clipArgument.ToString());
                    if (AnimationGroup[x].obj)
                        AnimationGroup[x].animationClip = AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].animationClipName);
                }
                //set the animation speed
                if (AnimationGroup[x].obj && AnimationGroup[x].animationClip != null)
                {
                    // The AnimationState is looked up by clip name; it is null when the clip was
                    // never added to this object.
                    AnimationGroup[x].anim = AnimationGroup[x].obj.animation[AnimationGroup[x].animationClip.name];

                    if (!AnimationGroup[x].anim)
                    {
                        Debug.LogWarning("This object " + AnimationGroup[x].obj.name + " is missing this animation " + AnimationGroup[x].animationClip.name + " for this event " + gameObject.name);
                    }
                    else
                    {
                        // The entry's wrap mode is applied first; the block below may replace it.
                        AnimationGroup[x].anim.wrapMode = AnimationGroup[x].animationWrapMode;

                        //hold the last pose with ClampForever when the wrap mode is left at default
                        if (AnimationGroup[x].ignoreDefault == false &&
                            AnimationGroup[x].additiveAnimation1 == false &&
                            AnimationGroup[x].additiveAnimation2 == false &&
                            AnimationGroup[x].additiveAnimation3 == false &&
                            AnimationGroup[x].additiveAnimation4 == false &&
                            AnimationGroup[x].additiveAnimation5 == false &&
                            AnimationGroup[x].additiveAnimation6 == false &&
                            AnimationGroup[x].additiveAnimation7 == false &&
                            AnimationGroup[x].additiveAnimation8 == false)
                        {
                            // For a clip that is not additive, Default is turned into ClampForever
                            // so the last frame holds after the clip ends, unless ignoreDefault or
                            // ignoreClamping is set.
                            if (AnimationGroup[x].animationWrapMode == WrapMode.Default
                                && AnimationGroup[x].ignoreClamping == false)
                            {
                                AnimationGroup[x].anim.wrapMode = WrapMode.ClampForever;
                            }
                        }
                        // Speed is always nonzero here, because Reload replaces 0 with 1.
                        AnimationGroup[x].anim.speed = AnimationGroup[x].animationSpeed;

                        // A start time of 0 leaves the state's current time as it is.
                        if (AnimationGroup[x].animStartTime != 0)
                            AnimationGroup[x].anim.time = AnimationGroup[x].animStartTime;
                        if (AnimationGroup[x].obj.animation[AnimationGroup[x].animationClip.name] != null &&
                            AnimationGroup[x].additiveAnimation1 == false &&
                            AnimationGroup[x].additiveAnimation2 == false &&
                            AnimationGroup[x].additiveAnimation3 == false &&
                            AnimationGroup[x].additiveAnimation4 == false &&
                            AnimationGroup[x].additiveAnimation5 == false &&
                            AnimationGroup[x].additiveAnimation6 == false &&
                            AnimationGroup[x].additiveAnimation7 == false &&
                            AnimationGroup[x].additiveAnimation8 == false)
                        {
                            // Non-additive entries crossfade over crossfadeTime, which fades out
                            // the other clips on the same layer.
                            AnimationGroup[x].obj.animation.CrossFade(AnimationGroup[x].animationClip.name, AnimationGroup[x].crossfadeTime);

                        }

                        //setup additive animations
                        if (AnimationGroup[x].additiveAnimation1 ||
                            AnimationGroup[x].additiveAnimation2 ||
                            AnimationGroup[x].additiveAnimation3 ||
                            AnimationGroup[x].additiveAnimation4 ||
                            AnimationGroup[x].additiveAnimation5 ||
                            AnimationGroup[x].additiveAnimation6 ||
                            AnimationGroup[x].additiveAnimation7 ||
                            AnimationGroup[x].additiveAnimation8)
                        {
                            // The first flag set, in order 1 to 8, chooses layer 10 to 17.
                            // Example: with flags 3 and 5 both set, the layer is 12.
                            if (AnimationGroup[x].additiveAnimation1)
                            {
                                AnimationGroup[x].anim.layer = 10;
                            }
                            else if (AnimationGroup[x].additiveAnimation2)
                            {
                                AnimationGroup[x].anim.layer = 11;
                            }
                            else if (AnimationGroup[x].additiveAnimation3)
                            {
                                AnimationGroup[x].anim.layer = 12;
                            }
                            else if (AnimationGroup[x].additiveAnimation4)
                            {
                                AnimationGroup[x].anim.layer = 13;
                            }
                            else if (AnimationGroup[x].additiveAnimation5)
                            {
                                AnimationGroup[x].anim.layer = 14;
                            }
                            else if (AnimationGroup[x].additiveAnimation6)
                            {
                                AnimationGroup[x].anim.layer = 15;
                            }
                            else if (AnimationGroup[x].additiveAnimation7)
                            {
                                AnimationGroup[x].anim.layer = 16;
                            }
                            else if (AnimationGroup[x].additiveAnimation8)
                            {
                                AnimationGroup[x].anim.layer = 17;
                            }

                            // Additive blending fades toward animationWeight over crossfadeTime
                            // and leaves the clips already playing running.
                            AnimationGroup[x].anim.blendMode = AnimationBlendMode.Additive;
                            AnimationGroup[x].obj.animation.Blend(AnimationGroup[x].anim.name, AnimationGroup[x].animationWeight, AnimationGroup[x].crossfadeTime);
                        }
                    }
                }
            }
        }


        // Runs even when the event is muted.
        base.Play();
    }

    /// <summary>
    /// Nothing changes per update; all animation changes happen in Play and Stop.
    /// </summary>
    public override void UpdateState()
    {
    }

    /// <summary>
    /// Stop runs before skipping is set, so this call still does the full reset; only Stop calls
    /// that come after it are cut down to base.Stop.
    /// </summary>
    public void StopEarly()
    {
        Stop();
        skipping = true;
    }

    /// <summary>
    /// Returns each entry's object to rest unless the entry is held. Non-additive clips go to an
    /// idle and additive clips are stopped and rewound.
    /// </summary>
    public override void Stop()
    {
        if (muteEvent == false && skipping == false)
        {
            animEventPlaying = false;
            for (x = 0; x < AnimationGroup.Length; x++)
            {
                //check to see if it's hold
                if (AnimationGroup[x].holdAnimation == true)
                {
                    continue;
                }
                //if we are just stopping play and object that was animated
                if (AnimationGroup[x].obj)
                {
                    // Only objects tagged Player or NPC are reset; any other object keeps its last
                    // pose.
                    if (AnimationGroup[x].obj.tag == "Player" || AnimationGroup[x].obj.tag == "NPC")
                    {
                        //check if the animation involved held additive settings
                        if (AnimationGroup[x].additiveAnimation1 == false &&
                        AnimationGroup[x].additiveAnimation2 == false &&
                        AnimationGroup[x].additiveAnimation3 == false &&
                        AnimationGroup[x].additiveAnimation4 == false &&
                        AnimationGroup[x].additiveAnimation5 == false &&
                        AnimationGroup[x].additiveAnimation6 == false &&
                        AnimationGroup[x].additiveAnimation7 == false &&
                        AnimationGroup[x].additiveAnimation8 == false)
                        {
                            //if this animation does not have an idle assigned, try to cross fade back to the object's current assigned idle
                            if (!AnimationGroup[x].idleAnimation)
                            {
                                // With CharacterProperties, "MotionGroup1" becomes currentIdle
                                // only when no idle is set; the crossfade happens further down.
                                // Without CharacterProperties, the object crossfades straight to
                                // "Idle" if it has one.
                                if (AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null)
                                {
                                    if (AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle == null && AnimationGroup[x].obj.animation.GetClip("MotionGroup1") != null)
                                    {
                                        AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = AnimationGroup[x].obj.animation.GetClip("MotionGroup1");
                                    }
                                }
                                else if (AnimationGroup[x].obj.animation.GetClip("Idle") != null)
                                {
                                    AnimationGroup[x].obj.animation.CrossFade("Idle", AnimationGroup[x].endCrossfadeTime);
                                }
                            }
                            //we have an idle assigned, see if we need to load it
                            else if (AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].idleAnimationName) == null)
                            {
                                // The assigned idle is not on the object yet, so it is loaded from
                                // Resources with the same path or "Generic@" rule that
                                // loadDynamicAnimation uses.
                                AnimationGroup[x].idleAnimationPath = getAnimationPath(AnimationGroup[x].idleAnimation, AnimationGroup[x].idleAnimationPath);
                                //if the otion is in a folder, use this
                                if (AnimationGroup[x].idleAnimationPath != string.Empty)
                                {
                                    AnimationGroup[x].idleInstance = Resources.Load("Animations/" + AnimationGroup[x].idleAnimationPath) as GameObject;
                                }
                                //else it's using the motion template naming convention
                                else
                                {
                                    AnimationGroup[x].idleInstance = Resources.Load("Animations/Generic@" + AnimationGroup[x].idleAnimationName) as GameObject;
                                }
                                if (AnimationGroup[x].idleInstance != null)
                                {
                                    // Adds the prefab's default clip under idleAnimationName,
                                    // unlike loadDynamicAnimation, which picks the clip by name.
                                    AnimationGroup[x].obj.animation.AddClip(AnimationGroup[x].idleInstance.animation.clip, AnimationGroup[x].idleAnimationName);
                                    if (AnimationGroup[x].obj && AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null)
                                    {
                                        if (AnimationGroup[x].idleInstance.animation.clip != null)
                                            AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = AnimationGroup[x].idleInstance.animation.clip;
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning("This idle clip: " + AnimationGroup[x].idleAnimationName + " is either missing or split.");
                                }
                            }
                            else
                            {
                                // The idle is already on the object, so it is recorded as the
                                // current idle.
                                if (AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null)
                                {
                                    AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle = AnimationGroup[x].obj.animation.GetClip(AnimationGroup[x].idleAnimationName);
                                }
                            }
                            //if we have an idle to go to, make the cross fade happen
                            if (AnimationGroup[x].obj.GetComponent<CharacterProperties>() != null && AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle != null)
                            {
                                // Crossfades to whatever idle CharacterProperties now holds, over
                                // endCrossfadeTime.
                                AnimationGroup[x].obj.animation.CrossFade(AnimationGroup[x].obj.GetComponent<CharacterProperties>().currentIdle.name, AnimationGroup[x].endCrossfadeTime);
                            }
                            else
                            {
                                Debug.Log("In sequence: " + transform.parent.name + " object " + AnimationGroup[x].objName + " isn't assigned any idle to go back to");
                            }
                        }
                        //the original object had additive settings so play the additive stop method
                        else if (AnimationGroup[x].anim)
                        {
                            // Only this additive state is stopped. Its time goes back to 0, so the
                            // next Play starts it from the beginning unless animStartTime is set.
                            AnimationGroup[x].obj.animation.Stop(AnimationGroup[x].anim.name);
                            AnimationGroup[x].anim.time = 0;
                        }
                    }
                }
            }
        }

        // Runs even when the event is muted or skipped.
        base.Stop();

    }

    /// <summary>
    /// Returns tempPath as given and ignores the clip, so callers keep the path they already
    /// stored.
    /// </summary>
    private string getAnimationPath(AnimationClip tempClip, string tempPath)
    {
        return tempPath;
    }

    /// <summary>
    /// Loads a prefab from Resources/Animations and adds its clip named tempClipName to inObj. For
    /// example, "Wave" with an empty path loads "Animations/Generic@Wave". It returns inObj itself;
    /// if nothing loads, nothing is added, and Play then logs its preloader warning.
    /// </summary>
    private GameObject loadDynamicAnimation(string tempPath, string tempClipName, GameObject inObj)
    {
        //if the otion is in a folder, use this
        if (tempPath != string.Empty)
        {
            animInstance = Resources.Load("Animations/" + tempPath) as GameObject;
        }
        //else it's using the motion template naming convention
        else
        {
            animInstance = Resources.Load("Animations/Generic@" + tempClipName) as GameObject;
        }
        if (animInstance != null)
            inObj.animation.AddClip(animInstance.animation.GetClip(tempClipName), tempClipName);

        return inObj;
    }
}
