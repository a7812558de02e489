/*
 * Saves a value by type and name, flagged persistent or not, matching the loader's parameters.
 */
using System;

namespace Phoenix.Script
{
	public interface IContextSaver
	{
		void Save(Type type, string name, bool persistent, object val);
	}
}
