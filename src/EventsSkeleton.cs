/*
 * Empty GameEvent subclass whose methods do nothing; Play and Stop do not call the base versions.
 */
using UnityEngine;

public class EventsSkeleton : GameEvent {
	
	// Use this for initialization
	public void Start () {
	}
	
	public override void Play(){
		
	}
	
	public void OnGUI() {
		
	}
		
	public override void UpdateState() {
		
	}
	
	public override void Stop(){
	}
}
