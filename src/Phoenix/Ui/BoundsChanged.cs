/*
 * Callback raised by a control whose bounds change, passing that control.
 */
namespace Phoenix.Ui
{
	public delegate void BoundsChanged(IControl sender);
}
