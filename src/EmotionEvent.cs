/*
 * Blends an additive facial clip, and optionally its matching "_Mouth" clip, onto a character's
 * legacy Animation component for the length of the event. Play finds the character, picks the
 * "Facial_<emotion>" clip, assigns it to one of four layers and cross-fades it in. UpdateState
 * then drives its weight from curves over normalized event time, and Stop fades it back to zero.
 * StopEarly runs Stop and then marks the event as skipped, so a later Stop leaves the face as it
 * is.
 */
using UnityEngine;

public class EmotionEvent : GameEvent {
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	
	/// <summary>
	/// This is the character actually animated. It is kept between Plays and cleared in Play when
	/// it shares obj's name, which forces the lookup to run again.
	/// </summary>
	[HideInInspector] public GameObject currentObj; 
	
	/// <summary>
	/// Animation layer from 20 to 23, chosen from clipLayer.
	/// </summary>
	protected int clipSetLayer;
	
	public enum emotionLayer {Layer1, Layer2, Layer3, Layer4}	
	public emotionLayer clipLayer;
	
	public enum emotionEnum {Neutral, Happy, Sad, Angry, Squint, Excited, Surprised, Worried, Confused, Sexy, Annoyed, Coy, Frightened, Mischievous, Bored, SmirkLft, SmirkRt, SurprisedRt, SurprisedLft, SneerRt, SneerLft, BlinkRt, BlinkLft, WideEyeRt, WideEyeLft, PhonemeA, PhonemeE, PhonemeC, PhonemeRest, Arrogant, Pain}
	public emotionEnum emotion;
	
	protected AnimationClip emotionClip;
	protected string emotionClipString;
	
	public bool useWeightCurve = false;
	public AnimationCurve emotionWeightCurve;
	public float emotionWeight = 1f;
	
	public float crossFadeTime = 0.2f;
	public float endCrossFadeTime = 0.2f;
	
	protected AnimationClip mouthClip;
	protected string mouthClipString;
	public bool useMouth;
	public bool customMouthWeigth = false;
	public bool useMouthWeightCurve = false;
	public AnimationCurve mouthWeightCurve;
	public float mouthWeight = 1f;
	
	public bool emotionEventPlaying;
	
	/// <summary>
	/// Set by StopEarly and cleared by Play; while it is true, Stop skips the fade-out.
	/// </summary>
	protected bool skipping;
	
	private float currentTime;
	private float normalizedTime;
	private float totalTime;
	
	public override void Reload() {
		if (obj && obj.name != objName) {
			objName = obj.name;
		}
	}
	
	public override void Play() {
		float animWeight = 0;
		float mouthAnimWeight = 0;
		
		currentTime = 0;
		skipping = false;
		// Duration in seconds from the millisecond part and the whole seconds; e.g. 2 s 500 ms
		// gives 2.5.
		totalTime = duration.Milliseconds;
		totalTime = totalTime/1000 + (int)duration.TotalSeconds;
		
		// With a weight curve, the clip first blends toward weight 0, and UpdateState sets the
		// real weight each frame.
		if (!useWeightCurve) {
			animWeight = emotionWeight;
		}
		
		if (useMouth) {
			if (customMouthWeigth) {
				if (!useMouthWeightCurve) {
					mouthAnimWeight = mouthWeight;
				}
			} else {
				// Without a custom mouth weight, the mouth clip follows the emotion's weight, or
				// the emotion curve in UpdateState.
				mouthAnimWeight = emotionWeight;
			}
		}
		
		if (!muteEvent) {
			emotionEventPlaying = true;
			
			if (currentObj && obj && currentObj.name.Equals(obj.name)) {
				currentObj = null;
			}
			
			if (!currentObj) {
				// The name lookup order is as follows. A name ending in "WithLocomotion" is first
				// tried without that suffix, then the name is tried as given, then with the suffix
				// appended. For objName "Hero", that means "Hero" and then "HeroWithLocomotion".
				if (!obj && objName != null && objName.EndsWith("WithLocomotion")) {
					obj = GameObject.Find(objName.Replace("WithLocomotion", string.Empty));
				}
				if (!obj) {
					obj = GameObject.Find(objName);
				}
				if (!obj) {
					obj = GameObject.Find(objName+ "WithLocomotion");
				}
				currentObj = obj;
			}
			if (!currentObj) {
				Debug.LogError("Couldn't find " + objName + " for EmotionEvent!");
			} else {
				// An object named "Narrator" gets no facial clip, and Stop skips it in the same
				// way.
				if (currentObj.name != "Narrator") {
					// Each emotion maps to a clip named "Facial_" plus the enum name. GetClip
					// returns null when the character lacks that clip, and then nothing is
					// blended.
					switch (emotion) {
					case emotionEnum.Neutral:
						emotionClip = currentObj.animation.GetClip("Facial_Neutral");
						break;
					case emotionEnum.Happy:
						emotionClip = currentObj.animation.GetClip("Facial_Happy");
						break;
					case emotionEnum.Sad:
						emotionClip = currentObj.animation.GetClip("Facial_Sad");
						break;
					case emotionEnum.Angry:
						emotionClip = currentObj.animation.GetClip("Facial_Angry");
						break;
					case emotionEnum.Squint:
						emotionClip = currentObj.animation.GetClip("Facial_Squint");
						break;
					case emotionEnum.Excited:
						emotionClip = currentObj.animation.GetClip("Facial_Excited");
						break;
					case emotionEnum.Surprised:
						emotionClip = currentObj.animation.GetClip("Facial_Surprised");
						break;
					case emotionEnum.Worried:
						emotionClip = currentObj.animation.GetClip("Facial_Worried");
						break;
					case emotionEnum.Confused:
						emotionClip = currentObj.animation.GetClip("Facial_Confused");
						break;
					case emotionEnum.Sexy:
						emotionClip = currentObj.animation.GetClip("Facial_Sexy");
						break;
					case emotionEnum.SmirkLft:
						emotionClip = currentObj.animation.GetClip("Facial_SmirkLft");
						break;
					case emotionEnum.SmirkRt:
						emotionClip = currentObj.animation.GetClip("Facial_SmirkRt");
						break;
					case emotionEnum.Annoyed:
						emotionClip = currentObj.animation.GetClip("Facial_Annoyed");
						break;
					case emotionEnum.Coy:
						emotionClip = currentObj.animation.GetClip("Facial_Coy");
						break;
					case emotionEnum.Frightened:
						emotionClip = currentObj.animation.GetClip("Facial_Frightened");
						break;
					case emotionEnum.Mischievous:
						emotionClip = currentObj.animation.GetClip("Facial_Mischievous");
						break;
					case emotionEnum.Bored:
						emotionClip = currentObj.animation.GetClip("Facial_Bored");
						break;
					case emotionEnum.SurprisedRt:
						emotionClip = currentObj.animation.GetClip("Facial_SurprisedRt");
						break;
					case emotionEnum.SurprisedLft:
						emotionClip = currentObj.animation.GetClip("Facial_SurprisedLft");
						break;
					case emotionEnum.SneerRt:
						emotionClip = currentObj.animation.GetClip("Facial_SneerRt");
						break;
					case emotionEnum.SneerLft:
						emotionClip = currentObj.animation.GetClip("Facial_SneerLft");
						break;
					case emotionEnum.BlinkRt:
						emotionClip = currentObj.animation.GetClip("Facial_BlinkRt");
						break;
					case emotionEnum.BlinkLft:
						emotionClip = currentObj.animation.GetClip("Facial_BlinkLft");
						break;
					case emotionEnum.WideEyeRt:
						emotionClip = currentObj.animation.GetClip("Facial_WideEyeRt");
						break;
					case emotionEnum.WideEyeLft:
						emotionClip = currentObj.animation.GetClip("Facial_WideEyeLft");
						break;
					case emotionEnum.PhonemeA:
						emotionClip = currentObj.animation.GetClip("Facial_PhonemeA");
						break;
					case emotionEnum.PhonemeE:
						emotionClip = currentObj.animation.GetClip("Facial_PhonemeE");
						break;
					case emotionEnum.PhonemeC:
						emotionClip = currentObj.animation.GetClip("Facial_PhonemeC");
						break;
					case emotionEnum.PhonemeRest:
						emotionClip = currentObj.animation.GetClip("Facial_PhonemeRest");
						break;
					case emotionEnum.Arrogant:
						emotionClip = currentObj.animation.GetClip("Facial_Arrogant");
						break;
					case emotionEnum.Pain:
						emotionClip = currentObj.animation.GetClip("Facial_Pain");
						break;
					default:
						emotionClip = null;
						break;
					}
					
					switch (clipLayer) {
					case emotionLayer.Layer1:
						clipSetLayer = 20;
						break;
					case emotionLayer.Layer2:
						clipSetLayer = 21;
						break;
					case emotionLayer.Layer3:
						clipSetLayer = 22;
						break;
					case emotionLayer.Layer4:
						clipSetLayer = 23;
						break;
					}
					
					if (emotionClip != null) {
						emotionClipString = emotionClip.name;
						// The clip plays additively over the other layers. With ClampForever it
						// holds its last frame instead of ending, so the expression stays until
						// Stop fades it out.
						currentObj.animation[emotionClipString].layer = clipSetLayer;
						currentObj.animation[emotionClipString].wrapMode = WrapMode.ClampForever;
						currentObj.animation[emotionClipString].blendMode = AnimationBlendMode.Additive;
						currentObj.animation.Blend(emotionClipString, animWeight, crossFadeTime);
						if (useMouth) {
							// The mouth clip is looked up as the emotion clip's name plus
							// "_Mouth", for example "Facial_Happy_Mouth", and uses the same layer.
							mouthClipString = emotionClip.name + "_Mouth";
							currentObj.animation[mouthClipString].layer = clipSetLayer;
							currentObj.animation[mouthClipString].wrapMode = WrapMode.ClampForever;
							currentObj.animation[mouthClipString].blendMode = AnimationBlendMode.Additive;
							currentObj.animation.Blend(mouthClipString, mouthAnimWeight, crossFadeTime);
						}
					}
					
				}
			}
		}
		base.Play();
	}
	
	public override void UpdateState() {
		if (!muteEvent) {
			if (currentObj) {
				// Elapsed time divided by the event length gives the curve input; 1.25 s into a
				// 2.5 s event evaluates the curves at 0.5.
				currentTime += Time.deltaTime;
				normalizedTime = currentTime/totalTime;
				
				// The GetClip checks skip a curve when its clip was not found on the character.
				if (useWeightCurve && currentObj.animation.GetClip(emotionClipString) != null) {
					currentObj.animation[emotionClipString].weight = emotionWeightCurve.Evaluate(normalizedTime);
				}
				if (useMouth) {
					if (customMouthWeigth) {
						if (useMouthWeightCurve && currentObj.animation.GetClip(mouthClipString) != null) {
							currentObj.animation[mouthClipString].weight = mouthWeightCurve.Evaluate(normalizedTime);
						}
					} else { 
						if (useWeightCurve && currentObj.animation.GetClip(mouthClipString) != null) {
							currentObj.animation[mouthClipString].weight = emotionWeightCurve.Evaluate(normalizedTime);
						}
					}
				}
			}
		}
	}
	
	public void StopEarly() {
		// After a Play, skipping is still false when Stop runs here, so the clips fade out.
		// Setting skipping afterwards makes any later Stop call do nothing but base.Stop.
		Stop();
		skipping = true;
	}
	
	public override void Stop() {
		if (!muteEvent) {
			if (!skipping) {
				
				if (currentObj && currentObj.name != "Narrator") {
				
					emotionEventPlaying = false;
					
					if (emotionClip != null) {
						// Fades both clips to weight 0 over endCrossFadeTime.
						currentObj.animation.Blend(emotionClipString, 0f, endCrossFadeTime);
						if (useMouth) {
							currentObj.animation.Blend(mouthClipString, 0f, endCrossFadeTime);
						}
					}
					
				}
			}
		}
		base.Stop();
	}
}
