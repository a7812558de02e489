/*
 * Loads a value by type and name, with a persistence flag and a fallback default.
 */
using System;

namespace Phoenix.Script
{
	public interface IContextLoader
	{
		object Load(Type type, string name, bool persistent, object defaultVal);
	}
}
