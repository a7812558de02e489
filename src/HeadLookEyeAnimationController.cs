/*
 * Drives additive eye-turn clips on the legacy Animation component from the local rotation of
 * eyeControllerObj. Start builds four clip names from this object's name and turnlayer, and loads
 * any missing clip from Resources. It puts the clips on layer 60 as additive, clamp-forever clips
 * blending toward zero. Each Update reads one Euler axis per direction, scales it to about -1..1,
 * and feeds its size to one of two opposing clips while zeroing the other. muteEvent skips both
 * steps.
 */
using UnityEngine;

public class HeadLookEyeAnimationController : MonoBehaviour {
	
	public bool muteEvent;
	public GameObject eyeControllerObj;
	public enum layersEnum {Layer1,Layer2,Layer3,Layer4};
	public layersEnum turnlayer = layersEnum.Layer4;
	public float turnWeight = 1f;
	public float minLeftRight = -7.0f;
	public float maxLeftRight = 17.0f;
	public float minUpDown = -24f;
	public float maxUpDown = 24f;
	public HeadLookEyeAnimationControllerAxis LeftRightAxis;
	public HeadLookEyeAnimationControllerAxis UpDownAxis;
	
	private string clipName;
	private string clipName2;
	private string clipName3;
	private string clipName4;
	private float tempRotX;
	private float tempRotY;
	
	public void Reload(){
	}
	
	public void Start () {
		if (!muteEvent) {
			clipName = "Script_TalkHead_"+gameObject.name+"_EyeTurnLeft"+turnlayer.ToString();
			clipName2 = "Script_TalkHead_"+gameObject.name+"_EyeTurnRight"+turnlayer.ToString();
			clipName3 = "Script_TalkHead_"+gameObject.name+"_EyeTurnUp"+turnlayer.ToString();
			clipName4 = "Script_TalkHead_"+gameObject.name+"_EyeTurnDown"+turnlayer.ToString();
			
			initializeHeadTurnDirection(clipName, clipName2, "Generic@Script_TalkHead_"+gameObject.name+"_EyeTurn");
			initializeHeadTurnDirection(clipName3, clipName4, "Generic@Script_TalkHead_"+gameObject.name+"_EyeTurn");
		}
	}

	public void Update () {
		if (!muteEvent) {
			tempRotX = getAxisValue(LeftRightAxis, minLeftRight, maxLeftRight);
			// Min and max are passed swapped for up/down, which only matters when the two limits
			// differ.
			tempRotY = getAxisValue(UpDownAxis, maxUpDown, minUpDown);
			
			evaluateCurve(clipName, clipName2, tempRotX, turnWeight);
			evaluateCurve(clipName3, clipName4, tempRotY, turnWeight);
		}
	}
	
	public void Stop () {
	}
	
	/// <summary>
	/// A positive value weights clip 1 and a negative one weights clip 2 by its size; for example,
	/// -0.5 with global weight 1 gives clip 2 weight 0.5 and clip 1 weight 0.
	/// </summary>
	private void evaluateCurve (string inClip1, string inClip2, float inWeight, float inGlobalWeight) {
		if (inWeight >= 0) {
			animation[inClip1].weight = (inWeight * inGlobalWeight);
			animation[inClip2].weight = 0;
		} else {
			animation[inClip2].weight = ((inWeight * -1) * inGlobalWeight);
			animation[inClip1].weight = 0;
		}
	}
	
	/// <summary>
	/// The first flag set among x, y and z chooses the angle; with none set, the result is 0.
	/// </summary>
	private float getAxisValue (HeadLookEyeAnimationControllerAxis inAxis, float inMin, float inMax) {
		float tempValue = 0.0f;
		
		if (inAxis.x) {
			tempValue = eyeControllerObj.transform.localEulerAngles.x;
		} else if (inAxis.y) {
			tempValue = eyeControllerObj.transform.localEulerAngles.y;
		} else if (inAxis.z) {
			tempValue = eyeControllerObj.transform.localEulerAngles.z;
		}
		
		// Euler angles come in 0..360, so values above 180 are read as negative. Example with
		// limits -7 and 17: 350 gives -10/7, about -1.43, which is not clamped, and 8.5 gives 0.5.
		if (tempValue > 180) {
			tempValue = (tempValue - 360) / Mathf.Abs(inMin);
		} else {
			tempValue = tempValue / Mathf.Abs(inMax);
		}
		if (inAxis.reverseDirection) {
			tempValue = tempValue * -1;
		}

		return tempValue;
	}

	private void initializeHeadTurnDirection (string inClip1, string inClip2, string inPath) {

		initializeClip(inClip1, inPath);
		initializeClip(inClip2, inPath);
		
		animation.Blend(inClip1, 0, 0.3f);
		animation.Blend(inClip2, 0, 0.3f);

	}
	
	private void initializeClip(string inClip, string inPath) {
		
		if (animation.GetClip(inClip) == null) {
			loadDynamicAnimation(inPath, inClip);
		}

		animation[inClip].layer = 60;
		animation[inClip].wrapMode = WrapMode.ClampForever;
		animation[inClip].blendMode = AnimationBlendMode.Additive;
		
	}
	
	/// <summary>
	/// Loads a prefab from Resources/Animations, using the given path or Generic@ plus the clip
	/// name when the path is empty, and copies the named clip from its Animation; nothing is added
	/// if the prefab is not found.
	/// </summary>
	private void loadDynamicAnimation(string tempPath, string tempClipName) {
		GameObject go;
		if (tempPath != string.Empty) {
			go = Resources.Load("Animations/" + tempPath) as GameObject;
		} else {
			go = Resources.Load ("Animations/Generic@" + tempClipName) as GameObject;
		}

		if (go != null) {
			animation.AddClip(go.animation.GetClip(tempClipName), tempClipName);
		}
	}

}
