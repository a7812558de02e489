/*
 * Sets or clears the shared PosGuiLayers.NoWalking flag when the event plays. If both flags are
 * set, enabling runs last, so walking ends up allowed.
 */
using UnityEngine;

public class WalkDisableEvent : GameEvent
{
	public bool muteEvent;
	public bool disableWalking;
	public bool enableWalking;
	
	public WalkDisableEvent () {}

	private void Start () {
	}
	
	public override void Play ()
	{
		if(!muteEvent)
		{
			if(disableWalking == true)
			{
				PosGuiLayers.NoWalking = true;
			}
			if(enableWalking == true)
			{
				PosGuiLayers.NoWalking = false;
			}
		}
		
		base.Play();
	}
	
	private void Update () {
	}
	
	public override void Stop ()
	{
		base.Stop();
	}
}
