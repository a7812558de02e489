/*
 * Turns one object toward another, either at once, gradually over several frames, or by copying
 * the target's rotation. Both objects come from references or from lookups by stored name. Stop
 * ends a gradual turn and snaps to the rotation it was heading for.
 */
using System.Collections;
using UnityEngine;

public class RotateEvent : GameEvent
{
	public bool muteEvent;

	public GameObject obj;

	public GameObject target;

	public string objName;

	public string targetName;

	public bool slowlyRotate;

	public bool matchRotation;

	private Quaternion desiredRotation;

	private Vector3 relativePosition;

	public float speed = 1f;

	public override void Reload()
	{
		if (this.obj && this.obj.name != null && this.obj.name != this.objName)
		{
			this.objName = this.obj.name;
		}
		if (this.target && this.target.name != null && this.target.name != this.targetName)
		{
			this.targetName = this.target.name;
		}
	}

	public void Start()
	{
		if (!this.muteEvent)
		{
			if (!this.obj && GameObject.Find(this.objName) != null)
			{
				this.obj = GameObject.Find(this.objName);
			}
			if (!this.target && GameObject.Find(this.targetName) != null)
			{
				this.target = GameObject.Find(this.targetName);
			}
		}
	}

	public override void Play()
	{
		if (!this.muteEvent)
		{
			if (!this.obj)
			{
				this.obj = GameObject.Find(this.objName);
			}
			if (!this.target)
			{
				this.target = GameObject.Find(this.targetName);
			}
			// With neither option set, the object faces the target's position at once.
			if (!this.slowlyRotate && !this.matchRotation)
			{
				this.obj.transform.LookAt(this.target.transform.position);
			}
			if (this.slowlyRotate)
			{
				base.StartCoroutine("SlowTurn");
			}
			if (this.matchRotation)
			{
				this.obj.transform.rotation = this.target.transform.rotation;
			}
		}
		base.Play();
	}

	public override void UpdateState()
	{
	}

	/// <summary>
	/// Each step covers 4 percent of the remaining angle toward the target's current position,
	/// every 0.015 seconds, until within 5 degrees, then snaps to the exact facing; a moving target
	/// is followed.
	/// </summary>
	private IEnumerator SlowTurn()
	{
		this.relativePosition = this.target.transform.position - this.obj.transform.position;
		this.desiredRotation = Quaternion.LookRotation(this.relativePosition);
		while (Quaternion.Angle(this.obj.transform.rotation, this.desiredRotation) > 5f)
		{
			this.relativePosition = this.target.transform.position - this.obj.transform.position;
			this.desiredRotation = Quaternion.LookRotation(this.relativePosition);
			this.obj.transform.rotation = Quaternion.Slerp(this.obj.transform.rotation, this.desiredRotation, 0.04f);
			yield return new WaitForSeconds(0.015f);
		}
		this.obj.transform.rotation = this.desiredRotation;
	}

	public override void Stop()
	{
		if (!this.muteEvent)
		{
			base.StopAllCoroutines();
			// Puts the object at the last facing the turn computed, so a stop partway through
			// still ends facing the target.
			if (this.slowlyRotate)
			{
				this.obj.transform.rotation = this.desiredRotation;
			}
			base.Stop();
		}
	}
}
