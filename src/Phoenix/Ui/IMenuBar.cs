/*
 * Shows or hides the menu bar, optionally with animation.
 */
namespace Phoenix.Ui
{
	public interface IMenuBar
	{
		void SetVisible(bool visible, bool animated);
	}
}
