/*
 * Handles per-character setup and idle behaviour. Start spawns a look-at cube named after the
 * character, loads an optional animation preloader prefab under the Characters object, and finds
 * the two eye bones. It also schedules the motion group and the blink loop one second later.
 * Update aims both eyes at the cube while followCube is set and resets them once when it is
 * cleared. AutoWalkEvent and BlinkEvent change currentLocomotionGroup and autoblinkAllowed to
 * change walking animation or suspend blinking.
 */
using UnityEngine;

[AddComponentMenu("Example Works/Character Components/Character Properties")]
public class CharacterProperties : MonoBehaviour {
	public string subtitleName;
	public Color subtitleBG = Color.white;
	public bool followCube;
	private GameObject instance;
	private GameObject lookTarget;
	private Transform rightEye;
	private Transform leftEye;
	private GameObject preloaderInstance;
	private bool watchCube = false;
	public AnimationClip currentIdle;
	public bool autoblinkAllowed = true;
	private int blinkInteger = 0;
	private float blinkFloat = 0.0f;
	public string currentLocomotionGroup = "MotionGroup1";
	public bool adjustLongWalks = false;
	public string headTurnPrefix = "";
	
	// Use this for initialization
	void Start () {
		instance = Instantiate(Resources.Load("Prefabs/SceneElements/LookAtCube")) as GameObject;
		instance.name = gameObject.name + "LookAtCube";
		
		//load up any base animations we need and add them to the animation component, for quicker realtime playback of facial anims
		Object preloadResource = Resources.Load("Prefabs/SceneElements/BaseAnimationPreloader/" + gameObject.name + "_BaseAnimationPreloader"); 
		if(preloadResource != null){
			preloaderInstance = Instantiate(preloadResource) as GameObject;
			if (GameObject.Find("Characters") != null){
				preloaderInstance.transform.parent = GameObject.Find("Characters").transform;
			}
		}
		else{
			Debug.LogWarning("Missing preloader! Prefabs/SceneElements/BaseAnimationPreloader/" + gameObject.name + "_BaseAnimationPreloader");
		}
		lookTarget = GameObject.Find(instance.name);
		
		Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>();
		 
		foreach (Transform child in allChildren) {
			if(child.name == "player:RightEyeAuto")
			{
				rightEye = child;
			}
			if(child.name == "player:LeftEyeAuto")
			{
				leftEye = child;
			}
		}
		if(currentLocomotionGroup != "MotionGroup1"){
			Invoke("SetMotionGroup", 1.0f);
		}
		// The blink loop starts only if autoblink is allowed now; once running it continues, and
		// autoblinkAllowed then only decides whether each blend happens.
		if(autoblinkAllowed){
			Invoke("SetBlink", 1.0f);
		}
	}
	
	void SetMotionGroup()
	{
		animation.Play(currentLocomotionGroup);
	}
	
	void Update () {
		if(followCube)
		{
			if(!watchCube){
				watchCube = true;
			}
			rightEye.LookAt(lookTarget.renderer.bounds.center);
			leftEye.LookAt(lookTarget.renderer.bounds.center);
		}
		else if(watchCube){
			// watchCube records that the eyes were aimed, so the local angles are reset to
			// (0,0,270) once rather than every frame.
			watchCube = false;
			rightEye.transform.localEulerAngles = new Vector3(0,0,270);
			leftEye.transform.localEulerAngles = new Vector3(0,0,270);
		}
	}
	
	void SetBlink()
	{
		if(animation.GetClip("Facial_EyesClosed") != null){
			animation["Facial_EyesClosed"].layer = 50;
			animation["Facial_EyesClosed"].wrapMode = WrapMode.ClampForever;
			animation["Facial_EyesClosed"].blendMode = AnimationBlendMode.Additive;
		}
		StartBlink();
	}
	
	/// <summary>
	/// The eyes close over 0.05 s and open again 0.3 s later.
	/// </summary>
	void StartBlink(){
		if(autoblinkAllowed && animation.GetClip("Facial_EyesClosed") != null){
			animation.Blend("Facial_EyesClosed", 1f, 0.05f);
		}
		Invoke("StopBlink", 0.3f);
	}
	
	void StopBlink(){
		if(autoblinkAllowed && animation.GetClip("Facial_EyesClosed") != null){
			animation.Blend("Facial_EyesClosed", 0f, 0.05f);
		}
		// Random.Range with ints excludes 41, so the pause before the next blink is 1.0 to 4.0
		// seconds; 27 gives 2.7.
		blinkInteger = Random.Range(10,41);
		blinkFloat = blinkInteger/10f;
		Invoke("StartBlink", blinkFloat);
	}
	
}
