/*
 * In LateUpdate, copies each locked Euler axis from obj1 onto this object's rotation and keeps its
 * own angle on the unlocked axes.
 */
using UnityEngine;

public class PosMoeWheelPuzzleRotationLock : MonoBehaviour 
{
	public GameObject obj1;
	
	public bool lockRotationX;
	public bool lockRotationY;
	public bool lockRotationZ;
	
	private float newX;
	private float newY;
	private float newZ;
	
	private Vector3 newTransform;
	
	void Start () 
	{
	
	}
	
	void LateUpdate () 
	{
		if(lockRotationX)
		{
			newX = obj1.transform.eulerAngles.x;
		}else 
		{
			newX = transform.eulerAngles.x;
	    }
		
		if(lockRotationY)
		{
			newY = obj1.transform.eulerAngles.y;
		}else 
		{
			newY = transform.eulerAngles.y;
		}
		
		if(lockRotationZ)
		{
			newZ = obj1.transform.eulerAngles.z;
		}else 
		{
			newZ = transform.eulerAngles.z;
		}
		
		// obj1 is read only for locked axes.
		newTransform.Set(newX, newY, newZ);
		transform.eulerAngles = newTransform;

	}

}
