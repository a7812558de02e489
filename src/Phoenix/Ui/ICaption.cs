/*
 * Shows colored caption lines by ID and hides them by ID, all at once, or instantly.
 */
using UnityEngine;

namespace Phoenix.Ui
{
	public interface ICaption
	{
		void Display(string lineID, string text, Color color, bool hasAudio);
		void Display(string lineID, string text, Color color, bool hasAudio, float extraLeftMargin, bool isBackground);
		void Hide();
		void Hide(string lineID);
		void InstantHide();
	}
}
