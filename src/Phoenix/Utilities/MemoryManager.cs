/*
 * Reads Windows memory figures through the Kernel32 GlobalMemoryStatusEx call and reports them in
 * megabytes. The total is read once and cached, while free memory is read again on every access.
 * SendMemoryLow raises a static event so that any subscriber can react to low memory.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Phoenix.Utilities
{
	public abstract class MemoryManager : MonoBehaviour
	{
		protected static MemoryManager.MEMORYSTATUSEX winMemStatus;

		protected static long totalMemory;

		public static event MemoryLowDelegate OnMemoryLow;

		public static long TotalMemory
		{
			get
			{
				// The first call fills winMemStatus and keeps the smaller of the physical and
				// virtual totals, in MB. For example, 8 GB of physical memory gives 8192.
				if (MemoryManager.totalMemory == 0L)
				{
					MemoryManager.GlobalMemoryStatusEx(ref MemoryManager.winMemStatus);
					long num = Math.Min(MemoryManager.winMemStatus.ullTotalPhys, MemoryManager.winMemStatus.ullTotalVirtual);
					MemoryManager.totalMemory = num / 1048576L;
				}
				// A zero result is forced to 1, so callers that divide by TotalMemory never divide
				// by zero.
				if (MemoryManager.totalMemory == 0L)
				{
					MemoryManager.totalMemory = 1L;
				}
				return MemoryManager.totalMemory;
			}
		}

		public static long FreeMemory
		{
			get
			{
				MemoryManager.GlobalMemoryStatusEx(ref MemoryManager.winMemStatus);
				// Free memory is available RAM plus available page file, capped by the available
				// virtual space.
				long num = Math.Min(MemoryManager.winMemStatus.ullAvailPhys + MemoryManager.winMemStatus.ullAvailPageFile, MemoryManager.winMemStatus.ullAvailVirtual);
				num /= 1048576L;
				return num;
			}
		}

		public static bool PagingAvailable
		{
			get
			{
				return true;
			}
		}

		[DllImport("Kernel32.dll", EntryPoint = "GlobalMemoryStatusEx")]
		protected static extern bool GlobalMemoryStatusEx(ref MemoryManager.MEMORYSTATUSEX output);

		public static void SendMemoryLow()
		{
			if (MemoryManager.OnMemoryLow != null)
			{
				MemoryManager.OnMemoryLow.Invoke();
			}
		}

		static MemoryManager()
		{
			// The struct is two ints and seven longs (64 bytes), and GlobalMemoryStatusEx needs
			// dwLength set to that size before any call.
			MemoryManager.winMemStatus.dwLength = 64;
		}

		protected struct MEMORYSTATUSEX
		{
			public int dwLength;

			public int dwMemoryLoad;

			public long ullTotalPhys;

			public long ullAvailPhys;

			public long ullTotalPageFile;

			public long ullAvailPageFile;

			public long ullTotalVirtual;

			public long ullAvailVirtual;

			public long ullAvailExtendedVirtual;
		}
	}
}
