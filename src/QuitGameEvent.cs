/*
 * Quits the application when played, then runs the base play step.
 */
using UnityEngine;

public class QuitGameEvent : GameEvent
{
	public override void Play()
	{
		Application.Quit();
		base.Play();
	}

	public override void Stop()
	{
		base.Stop();
	}
}
