/*
 * Message box with title, text, optional close button and value-bearing buttons, announcing
 * dismissal through an event.
 */
namespace Phoenix.Ui
{
	public interface IMessageBox
	{
		event MessageBoxDismissed OnMessageBoxDismissed;

		string Text
		{
			get;
			set;
		}
		
		string Title
		{
			get;
			set;
		}
		
		bool HasCloseButton
		{
			get;
			set;
		}

		void AddButton(object text, object val);
		void Show();
		void Dismiss(object val);
	}
}
