/*
 * Loads a compiled script assembly from a Unity text resource into the app domain once, then lets
 * callers look up types by full name across all loaded assemblies, find scene objects by name and
 * test strict subtyping. Resolve can only see types from that assembly after
 * EnsurePosScriptAssemblyLoaded has succeeded.
 */
using System;
using System.Reflection;

using UnityEngine;

namespace Phoenix.Utilities
{
	public class PosTypes
	{
		private static bool posScriptAssemblyLoaded = false;
		
		public static void EnsurePosScriptAssemblyLoaded()
		{
			if (!posScriptAssemblyLoaded)
			{
				TextAsset compiledScript = Resources.Load("Generated/PosScriptCompiled") as TextAsset;
				if (compiledScript != null)
				{
					Assembly.Load(compiledScript.bytes);
					Debug.Log("Loaded POS Script assembly.");
					// The flag is set only on success, so a missing resource is retried and logged
					// again on each later call.
					posScriptAssemblyLoaded = true;
				}
				else
					Debug.Log ("Couldn't find POS Script assembly!");
			}
		}
		
		public static Type Resolve(string typeName)
		{
			// Iterate through all assemblies in the current application domain.
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				// Assembly.GetType returns null when the name is absent, so the first assembly in
				// load order that defines it wins.
				Type type = asm.GetType(typeName);
				if (type != null)
					return type;
			}
			
			// Unable to find the specified type.
			return null;
		}
		
		public static GameObject Find(string name)
		{
			return GameObject.Find(name);
		}
		
		public static bool IsInstanceOf(Type child, Type parent)
		{
			// Strict: a type is not its own subtype, so (string, object) gives true but (object,
			// object) gives false.
			return (child != parent) && parent.IsAssignableFrom(child);
		}
	}
}
