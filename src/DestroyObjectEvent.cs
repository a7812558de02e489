/*
 * On Play, finds the object by objName afresh and destroys it if one exists; the reference set at
 * Start or in the inspector is replaced by that lookup.
 */
using UnityEngine;

public class DestroyObjectEvent : GameEvent {
	
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	
		
	
	public override void Reload(){
		if (obj && obj.name != null && obj.name != objName){
			objName = obj.name;
		}
	}
	
	public void Start () {
		if(!muteEvent){
			if(!obj){
				obj = GameObject.Find(objName);
			}
		}
		
	}
	
	
	public override void Play () {
	
		if(!muteEvent){
			obj = GameObject.Find(objName);
			if(obj != null){
				Destroy(obj);
			}
		}
		base.Play();
	}
	
	public override void UpdateState () {}
	
	public override void Stop () {
		base.Stop();
	}
		
}
