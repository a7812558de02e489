using UnityEngine;
using System;

/// <summary>
/// Per-entry settings for a multi-animation event, laid out like the AnimEvent fields so that each
/// entry can target its own object and clip.
/// </summary>
[Serializable]
public class AnimMultiEventAnimation
{
	// plays clip (companion motiongroup optional)

	// ignoreClamping - enables looping clips
	public bool ignoreClamping;

	// obj assigns this to the gameobject you are trying to animate
	public GameObject obj;

	public string objName;
	/// <summary>
	/// These are runtime state kept public only so they serialize; they are hidden to keep them out
	/// of the inspector.
	/// </summary>
	[HideInInspector]
	public bool usingObjectArg;
	/// <summary>
	/// Argument selectors here use AnimMultiEvent.argsEnum for both the object and the clip, not
	/// separate enums.
	/// </summary>
	public AnimMultiEvent.argsEnum objectArgument;
	[HideInInspector]
	public bool objectArgument1;
	[HideInInspector]
	public bool objectArgument2;
	[HideInInspector]
	public bool objectArgument3;
	[HideInInspector]
	public bool objectArgument4;
	[HideInInspector]
	public bool objectArgument5;
	[HideInInspector]
	public bool objectArgument6;
	[HideInInspector]
	public bool objectArgument7;
	[HideInInspector]
	public bool objectArgument8;
	[HideInInspector]
	public bool objectArgument9;
	[HideInInspector]
	public bool objectArgument10;
	[HideInInspector]
	public bool objectArgument11;
	[HideInInspector]
	public bool objectArgument12;
	[HideInInspector]
	public bool objectArgument13;
	[HideInInspector]
	public bool objectArgument14;
	[HideInInspector]
	public bool objectArgument15;
	// animationClip - clip to play
	public AnimationClip animationClip;

	// clipString - name of the clip
	public string clipString;
	public string clipPath;
	[HideInInspector]
	public string clipPathFull;
	[HideInInspector]
	public string clipCurrent;
	[HideInInspector]
	public string animationClipName;
	[HideInInspector]
	public bool usingClipArg;
	public AnimMultiEvent.argsEnum clipArgument;
	[HideInInspector]
	public bool clipArgument1;
	[HideInInspector]
	public bool clipArgument2;
	[HideInInspector]
	public bool clipArgument3;
	[HideInInspector]
	public bool clipArgument4;
	[HideInInspector]
	public bool clipArgument5;
	[HideInInspector]
	public bool clipArgument6;
	[HideInInspector]
	public bool clipArgument7;
	[HideInInspector]
	public bool clipArgument8;
	[HideInInspector]
	public bool clipArgument9;
	[HideInInspector]
	public bool clipArgument10;
	[HideInInspector]
	public bool clipArgument11;
	[HideInInspector]
	public bool clipArgument12;
	[HideInInspector]
	public bool clipArgument13;
	[HideInInspector]
	public bool clipArgument14;
	[HideInInspector]
	public bool clipArgument15;

	// startFrame - assign clip to start playing at this specific frame in clip
	public int startFrame;

	// idleAnimation - idle anim to cross-fade to when animation is complete, specific are inputted on all animEvents need to ensure there won't be a snap
	public AnimationClip idleAnimation;

	// idleAnimationName - ensure idle anim name is reflective of its clip name so we can create a reference path
	public string idleAnimationName;

	// idleAnimationPath - path to the clip
	public string idleAnimationPath;

	// idleAnimationCurrent - used for Editor
	[HideInInspector]
	public string idleAnimationCurrent;

	// animationWrapMode - is normally set to play once
	public WrapMode animationWrapMode;

	// animationLayer - normally set to 0
	public int animationLayer;

	// ignoreDefault - ignores clamp forever

	// animStartTime - actual time we use to start the clip
	[HideInInspector]
	public float animStartTime;
	/// <summary>
	/// 0 stands for not set, in which case the clip's full length is used as the end.
	/// </summary>
	[HideInInspector]
	public float animEndTime;
	public bool ignoreDefault;

	// animStartFrame - converting startFrame into time
	// animEndFrame - length of clip in frames
	public int animStartFrame;
	/// <summary>
	/// These frames are counted at the same 30 fps that AnimEvent uses to turn them into seconds.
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
	/// Slots 1 to 8 map to additive layers 10 to 17, in the same way as in AnimEvent.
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

	[HideInInspector]
	public GameObject cam;
	[HideInInspector]
	public AnimationState anim;
	[HideInInspector]
	public GameObject animInstance;
	[HideInInspector]
	public GameObject idleInstance;
	[HideInInspector]
	public bool missingWarned;
}
