/*
 * Each LateUpdate copies the chosen axes of obj1's world position and local Euler angles onto this
 * object, and keeps its own value on every axis left unchecked. Because LateUpdate runs after
 * every Update, obj1's movement for the frame has already happened.
 */
using UnityEngine;

[AddComponentMenu("Brightvale Games/Camera/ArrayTest")]
public class ConstraintFollow : MonoBehaviour {
    public GameObject obj1;
 	public bool followX = false;
	public bool followY = false;
	public bool followZ = false;
	public bool followRotX = false;
	public bool followRotY = false;
	public bool followRotZ = false;
		float newX;
		float newY;
		float newZ;
		float newRotX;
		float newRotY;
		float newRotZ;
	Vector3 newTransform;
	Vector3 newRotation;
	
	
	


	void Start (){
	
	}
	
	void LateUpdate(){
	
		if(followX){
			newX = obj1.transform.position.x;
			}else{
				newX = transform.position.x;
		}
		if(followY){
			 newY = obj1.transform.position.y;
			}else{
				newY = transform.position.y;
		}
		if(followZ){
			 newZ = obj1.transform.position.z;
			}else{
				newZ = transform.position.z;
		}
		if(followRotX){
			newRotX = obj1.transform.localEulerAngles.x;
			}else{
				newRotX = transform.localEulerAngles.x;
		}
		if(followRotY){
			 newRotY = obj1.transform.localEulerAngles.y;
			}else{
				newRotY = transform.localEulerAngles.y;
		}
		if(followRotZ){
			 newRotZ = obj1.transform.localEulerAngles.z;
			}else{
				newRotZ = transform.localEulerAngles.z;
		}
	
		
		// Example: with only followX set, obj1 at (5,2,0) and this object at (1,1,1), the result
		// is (5,1,1).
		newTransform.Set(newX,newY,newZ);
		newRotation.Set(newRotX,newRotY,newRotZ);
		
		transform.position = newTransform;
		// Rotation copies local angles while position uses world space, so the two match only when
		// both parents are aligned.
		transform.localEulerAngles = newRotation;
		
		
	
	}
}
