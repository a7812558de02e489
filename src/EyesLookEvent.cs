using UnityEngine;

/// <summary>
/// Holds the eyes in one direction. It plays a "...Start" clip that clamps on its last frame until
/// Stop blends it out.
/// </summary>
public class EyesLookEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;                       // Obj we want to position
	public string objName;                       // Character's name for multi-editing purposes
	public bool lookLeft, lookRight, lookUp, lookDown;
	public float lookWeight = 1f, lookStartSpeed=0.005f, lookStopSpeed=0.005f;
	
	private string clipName;
	
	public override void Reload()
	{	// Called when any properties are changed in the editor, but not while running
		if (obj!=null && obj.name!=objName) { objName = obj.name; }
	}
	
	public override void Play()
	{
		// The way Play works is to set the correct facial animation according to efficial mapping, and then use the play function on the animation component
		
		if (!muteEvent)
		{
			if (!obj) 
				{ 	   // If we haven't connected yet, locate our target referenced object
						obj = GameObject.Find(objName);
				}

			// When more than one flag is set, the last match wins, in the order Down, Up, Right,
			// Left. With no flag set, clipName keeps its previous value.
			if (lookLeft) { clipName = "Facial_EyesLookLeftStart"; }
			if (lookRight) { clipName = "Facial_EyesLookRightStart"; }
			if (lookUp) { clipName = "Facial_EyesLookUpStart"; }
			if (lookDown) { clipName = "Facial_EyesLookDownStart"; }

			if (obj.animation.GetClip(clipName) != null)
			{
				// Layer 70 is above the eye layers 40 to 43 that EyesEvent uses.
				obj.animation[clipName].layer = 70;
	  			// ClampForever holds the final pose for as long as the event runs.
	  			obj.animation[clipName].wrapMode = WrapMode.ClampForever;
				obj.animation[clipName].blendMode = AnimationBlendMode.Additive;
				obj.animation.Blend( clipName, lookWeight, lookStartSpeed );
			}
			else{Debug.LogWarning(obj.name + " does not have a" + clipName + " clip loaded");}
		}
		// Kick off the game event
		base.Play();
	}//end play


	public override void UpdateState()
	{
	}

	public override void Stop()
	{
		if(!muteEvent && obj)
		{
			// Stop fades out the same clipName that Play chose.
			obj.animation.Blend( clipName, 0f, lookStopSpeed );
		}
		base.Stop();
	} // End Stop
}//end class
