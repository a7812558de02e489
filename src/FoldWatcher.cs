/*
 * Each Update, every body part turns one channel of its object's local transform into a 0 to 1
 * blend. That blend is written to objMat's material as the float named blenderName.
 * FoldWatcherSourceType picks the channel, and FoldWatcherBodyPart holds the object, range,
 * property name and reverse flag.
 */
using UnityEngine;
[System.Serializable]
public class FoldWatcherSourceType {

	public bool trnX = false;
	public bool trnY = false;
	public bool trnZ = false;
	public bool rotX = false;
	public bool rotZ = false;
	public bool rotY = true;
	
}
[System.Serializable]
public class FoldWatcherBodyPart {

	public GameObject obj;
	public float minRot;
	public float maxRot;
	public string blenderName;
	public bool reverse;
	public FoldWatcherSourceType sourceType;

}

[AddComponentMenu("Brightvale Games/Camera/FoldWatcher")]
public class FoldWatcher : MonoBehaviour {
	
	public GameObject objMat;
	public FoldWatcherBodyPart[] bodyParts;
	
	int x = 0;
		
	void Start () {
	
	}
	
	void Update () {
	
		for(x = 0; x < bodyParts.Length; x++ )
			{
				objMat.renderer.material.SetFloat(bodyParts[x].blenderName,calculateBlend(bodyParts[x].obj,bodyParts[x].sourceType,bodyParts[x].minRot,bodyParts[x].maxRot,bodyParts[x].reverse));
				
			}
		
	}
	
	float calculateBlend(GameObject inObj,FoldWatcherSourceType inSourceType,float inMinRot,float inMaxRot,bool inReversed)
	{
		float _angle;
		
			// The first set flag wins, in the order trnX, trnY, trnZ, rotX, rotZ; with none set it
			// reads the Y angle.
			if(inSourceType.trnX){
				_angle = inObj.transform.localPosition.x;
			}else if(inSourceType.trnY){
				_angle = inObj.transform.localPosition.y;
			}else if(inSourceType.trnZ){
				_angle = inObj.transform.localPosition.z;
			}else if(inSourceType.rotX){
				_angle = inObj.transform.localEulerAngles.x;
			}else if(inSourceType.rotZ){
				_angle = inObj.transform.localEulerAngles.z;
			}else {
				_angle = inObj.transform.localEulerAngles.y;
			}
		
		
		float temp;
		// Maps linearly and clamps outside the range: with min 0 and max 90, a value of 30 gives
		// about 0.33, or 0.67 when reversed. Euler angles read as 0 to 360, and minRot must be
		// below maxRot.
		if(inReversed)
		{
			if(_angle < inMinRot)
			{
				temp = 1;
			}else if(_angle > inMaxRot)
				{
				temp = 0;
			}else{
				
				temp = ((_angle - inMinRot) / (inMaxRot-inMinRot));
				temp = 1 -temp;
			}
					
		}else
		{
			if(_angle < inMinRot)
			{
				temp = 0;
			}else if(_angle > inMaxRot)
				{
				temp = 1;
			}else{
				
				temp = ((_angle - inMinRot) / (inMaxRot-inMinRot));
			}
		}
		return temp;
	}
		
	
			
}
