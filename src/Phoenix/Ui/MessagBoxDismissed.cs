/*
 * Callback for message box dismissal, passing the box and a value.
 */
namespace Phoenix.Ui
{
	public delegate void MessageBoxDismissed(IMessageBox messageBox, object val);
}
