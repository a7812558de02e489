/*
 * Shows and hides an inventory heads-up display.
 */
namespace Phoenix.Ui
{
	public interface IInventoryHud
	{
		void Show();
		void Hide();
	}
}
