/*
 * Before the inherited playback starts, this sets finalScale from a preset. The regular flag wins
 * over sitting, and with neither set, finalScale keeps its existing value.
 */
using UnityEngine;

public class PosMoeScaleGameObjectEvent : ScaleGameObjectEvent
{
	public bool IsMalachiRegular = false;
	public bool IsMalachiSitting = false;
	
	public override void Play()
	{
		if(IsMalachiRegular)
		{
			finalScale = new Vector3(1.025f, 1.025f, 1.025f);
		}
		else if(IsMalachiSitting)
		{
			finalScale = new Vector3(1, 1, 1);
		}
		
		base.Play();
	}
}
