/*
 * Starts or stops the particle system on a scene object when the sequence plays or stops this
 * event. The object comes from a context argument, from the held reference, or from a lookup by
 * stored name, in that order of precedence.
 */
using System;
using UnityEngine;

public class ParticleEvent : GameEvent
{
	public enum argsEnum
	{
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	}

	public bool muteEvent;

	public GameObject obj;

	public string objName;

	public ParticleEvent.argsEnum objArgument;

	public bool emitterStart;

	public bool emitterStop;

	public bool emitterClearOnStop;

	/// <summary>
	/// Keeps the stored name in step with the assigned object so that it can be found again by
	/// name.
	/// </summary>
	public override void Reload()
	{
		if (this.obj && this.obj.name != this.objName)
		{
			this.objName = this.obj.name;
		}
	}

	public override void Play()
	{
		if (!this.muteEvent)
		{
			// The enum member's name is the context key, so EventArg3 reads the string stored
			// under "EventArg3".
			if (!this.objArgument.ToString().Equals("None"))
			{
				this.objName = PosScript.GlobalContext.Get<string>(this.objArgument.ToString());
				this.obj = GameObject.Find(this.objName);
			}
			if (!this.obj)
			{
				this.obj = GameObject.Find(this.objName);
			}
			if (this.obj && this.emitterStart)
			{
				this.ParticleSystemStart(this.obj.GetComponent<ParticleSystem>());
			}
		}
		base.Play();
	}

	public override void UpdateState()
	{
	}

	public override void Stop()
	{
		if (!this.muteEvent && this.obj && this.emitterStop)
		{
			this.ParticleSystemStop(this.obj.GetComponent<ParticleSystem>(), this.emitterClearOnStop);
		}
		base.Stop();
	}

	/// <summary>
	/// Passing true makes Play, Stop and Clear act on child particle systems as well.
	/// </summary>
	private void ParticleSystemStart(ParticleSystem inParticleSystem)
	{
		inParticleSystem.Play(true);
	}

	private void ParticleSystemStop(ParticleSystem inParticleSystem, bool inClear)
	{
		inParticleSystem.Stop(true);
		if (inClear)
		{
			inParticleSystem.Clear(true);
		}
	}
}
