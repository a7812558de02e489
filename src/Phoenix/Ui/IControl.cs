/*
 * A drawable GUI control with settable bounds and visibility, announcing bounds changes through an
 * event.
 */
using UnityEngine;

namespace Phoenix.Ui
{
	public interface IControl
	{
		event BoundsChanged OnBoundsChanged;

		Rect Bounds
		{
			get;
			set;
		}

		bool IsVisible
		{
			get;
			set;
		}

		void OnGUI();
	}
}
