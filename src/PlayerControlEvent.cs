/*
 * Gives control back to the player by clearing the busy flag when played, unless muted.
 */
using UnityEngine;

public class PlayerControlEvent : GameEvent
{
	public bool muteEvent;

	public override void Play()
	{
		if (!this.muteEvent)
		{
			Debug.Log("Returning Control");
			PosGuiLayers.IsBusy = false;
		}
		base.Play();
	}

	public override void Stop()
	{
		base.Stop();
	}
}
