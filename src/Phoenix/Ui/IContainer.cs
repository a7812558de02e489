/*
 * A control that holds child controls and lets callers add or remove them.
 */
using System.Collections.Generic;

namespace Phoenix.Ui
{
	public interface IContainer : IControl
	{
		IEnumerable<IControl> Childs
		{
			get;
		}

		void Add(IControl child);
		void Remove(IControl child);
	}
}
