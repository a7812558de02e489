/*
 * Enables or disables the Collider on an object, found by reference or by name, when played; Stop
 * leaves that state in place.
 */
using UnityEngine;

public class ColliderEvent : GameEvent {
	
	public bool muteEvent = false;
	public GameObject colliderObject;
	public string colliderObjectName;
	public bool enableCollider;
	
		
	
	public override void Reload(){
		if (colliderObject && colliderObject.name != colliderObjectName){
			colliderObjectName = colliderObject.name;
		}
	}
	
	public void Start () {
		if(!muteEvent){
			// Runs a name lookup at startup when no object is assigned in the inspector.
			if (!colliderObject && !string.IsNullOrEmpty(colliderObjectName)){
				colliderObject = GameObject.Find(colliderObjectName);
			}
		}
		
	}
	
	
	public override void Play () {
	
		if(!muteEvent){
			// The name lookup is repeated on Play in case the object was missing at Start.
			if(!colliderObject && GameObject.Find(colliderObjectName) != null){
				colliderObject = GameObject.Find(colliderObjectName);
			}
			if(enableCollider){
				colliderObject.GetComponent<Collider>().enabled = true;
			}
			else{
				colliderObject.GetComponent<Collider>().enabled = false;
			}
		}
		base.Play();
	}
	
	
	
	/// <summary>
	/// Stop only calls the base, so the collider keeps the state Play gave it.
	/// </summary>
	public override void Stop () {
		base.Stop();
	}
		
}
