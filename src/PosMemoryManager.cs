/*
 * Responds to low memory by collecting garbage, raising MemoryManager's low-memory event,
 * unloading unused assets, then collecting again.
 */
using Phoenix.Utilities;
using System;
using UnityEngine;

public class PosMemoryManager : MonoBehaviour
{
	public void OnMemoryLow()
	{
		GC.Collect();
		MemoryManager.SendMemoryLow();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}
}
