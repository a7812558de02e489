using System;

namespace Phoenix.Script
{
	/// <summary>
	/// One declared variable of a script context: its name, type, persistent flag, default and the
	/// live value.
	/// </summary>
	public class ContextVariable
	{
		internal ContextVariable(string name, Type type, bool persistent, object defaultValue)
		{
			Name = name;
			Type = type;
			Persistent = persistent;
			DefaultValue = defaultValue;
			Value = Context.Copy(defaultValue);
		}

		public string Name { get; private set; }

		internal Type Type { get; private set; }

		/// <summary>
		/// Persistent variables are kept by the savers and loaders that skip the others.
		/// </summary>
		internal bool Persistent { get; private set; }

		/// <summary>
		/// Never handed out itself: the live value and every reset get their own copy of it.
		/// </summary>
		internal object DefaultValue { get; private set; }

		internal object Value { get; set; }
	}
}
