// Stands for the platform's binding of two native libraries the game's scripts import: Windows'
// "Kernel32.dll" (GlobalMemoryStatusEx, Phoenix.Utilities.MemoryManager) and "__Internal", the
// cloud-save plug-in linked into the player (PosCloudActivate, Phoenix.Ui.PosSaveGameCloud).
// Both are answered by libnative_standins.so, built from stubs/Native/native_standins.c and
// copied beside the game assembly. The binding is set when the game assembly loads, so every
// host (the player, the tests) gets it without doing anything.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

static class NativeStandIns
{
	const string LibraryName = "libnative_standins.so";

#pragma warning disable CA2255 // set for this assembly itself, before any of its imports runs

	[ModuleInitializer]
	internal static void Register()
	{
		NativeLibrary.SetDllImportResolver(typeof(NativeStandIns).Assembly, Resolve);
	}

	static IntPtr Resolve(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
	{
		IntPtr handle;
		if ((libraryName == "Kernel32.dll" || libraryName == "__Internal")
			&& NativeLibrary.TryLoad(LibraryName, assembly, DllImportSearchPath.AssemblyDirectory, out handle))
		{
			return handle;
		}
		// Anything else, or the library missing: the runtime's own search.
		return IntPtr.Zero;
	}
}
