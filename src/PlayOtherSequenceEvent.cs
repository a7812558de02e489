/*
 * Plays another cinematic sequence, chosen by a reference, a stored name, or a name read from the
 * global context through one of fifteen argument slots. Play turns the selected slot into a flag,
 * resolves the name, and finds the sequence object in the scene or loads it from Resources when it
 * is absent. It then calls Play on its Sequence component. The flags are fields that are only ever
 * set to true here, so a slot chosen on an earlier play stays active on later plays.
 */
using System;
using UnityEngine;

public class PlayOtherSequenceEvent : GameEvent
{
	/// <summary>
	/// Argument1 through Argument15 map to the context keys "EventArg1" through "EventArg15"; None
	/// turns argument lookup off.
	/// </summary>
	public enum ArgsEnum
	{
		None,
		Argument1,
		Argument2,
		Argument3,
		Argument4,
		Argument5,
		Argument6,
		Argument7,
		Argument8,
		Argument9,
		Argument10,
		Argument11,
		Argument12,
		Argument13,
		Argument14,
		Argument15
	}

	public bool muteEvent;

	public GameObject sequenceToPlay;

	public string sequenceName;

	private GameObject instance;

	public bool useSequenceArgument;

	public PlayOtherSequenceEvent.ArgsEnum sequenceArguments;

	private bool argument1;

	private bool argument2;

	private bool argument3;

	private bool argument4;

	private bool argument5;

	private bool argument6;

	private bool argument7;

	private bool argument8;

	private bool argument9;

	private bool argument10;

	private bool argument11;

	private bool argument12;

	private bool argument13;

	private bool argument14;

	private bool argument15;

	public override void Reload()
	{
		if (this.sequenceToPlay && this.sequenceToPlay.name != null && this.sequenceToPlay.name != this.sequenceName)
		{
			this.sequenceName = this.sequenceToPlay.name;
		}
	}

	public override void Play()
	{
		if (!this.muteEvent)
		{
			// Case None only clears useSequenceArgument; the check below sets it back to true if a
			// flag from an earlier play is still set.
			switch (this.sequenceArguments)
			{
			case PlayOtherSequenceEvent.ArgsEnum.None:
				this.useSequenceArgument = false;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument1:
				this.argument1 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument2:
				this.argument2 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument3:
				this.argument3 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument4:
				this.argument4 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument5:
				this.argument5 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument6:
				this.argument6 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument7:
				this.argument7 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument8:
				this.argument8 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument9:
				this.argument9 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument10:
				this.argument10 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument11:
				this.argument11 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument12:
				this.argument12 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument13:
				this.argument13 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument14:
				this.argument14 = true;
				break;
			case PlayOtherSequenceEvent.ArgsEnum.Argument15:
				this.argument15 = true;
				break;
			}
			if (this.argument1 || this.argument2 || this.argument3 || this.argument4 || this.argument5 || this.argument6 || this.argument7 || this.argument8 || this.argument9 || this.argument10 || this.argument11 || this.argument12 || this.argument13 || this.argument14 || this.argument15)
			{
				this.useSequenceArgument = true;
			}
			// Each set flag overwrites the name in turn, so when several are set the
			// highest-numbered one wins: flags 2 and 5 leave the value stored under "EventArg5".
			if (this.useSequenceArgument)
			{
				if (this.argument1)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if (this.argument2)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
				if (this.argument3)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
				if (this.argument4)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
				if (this.argument5)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
				if (this.argument6)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
				if (this.argument7)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
				if (this.argument8)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
				if (this.argument9)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
				if (this.argument10)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
				if (this.argument11)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg11");
				}
				if (this.argument12)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
				if (this.argument13)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg13");
				}
				if (this.argument14)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg14");
				}
				if (this.argument15)
				{
					this.sequenceName = PosScript.GlobalContext.Get<string>("EventArg15");
				}
			}
			// With an argument the name can differ from the held object's name, so the lookup is
			// repeated instead of reusing the reference.
			if (!this.sequenceToPlay || this.useSequenceArgument)
			{
				this.sequenceToPlay = GameObject.Find(this.sequenceName);
			}
			// When nothing by that name is in the scene, the prefab at "CinematicSequences/<name>"
			// is instantiated and renamed, since Unity appends "(Clone)" to instantiated names and
			// the lookup below searches by exact name.
			if (!this.sequenceToPlay)
			{
				this.instance = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("CinematicSequences/" + this.sequenceName));
				this.instance.name = this.sequenceName;
			}
			// Looks the sequence up by name again rather than through sequenceToPlay, which is
			// still null when the prefab was just instantiated.
			GameObject.Find(this.sequenceName).GetComponent<Sequence>().Play();
		}
		base.Play();
	}

	/// <summary>
	/// Resolves the reference by name, then falls back to a proxy object built from the name.
	/// </summary>
	private void InitSequence()
	{
		if (!this.sequenceToPlay)
		{
			this.sequenceToPlay = GameObject.Find(this.sequenceName);
		}
		if (!this.sequenceToPlay)
		{
			this.sequenceToPlay = SequenceProxy.CreateSequenceProxy(this.sequenceName);
		}
	}

	public override void Stop()
	{
		base.Stop();
	}
}
