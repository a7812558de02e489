using Phoenix.Gameplay;

namespace Phoenix.Ui
{
	/// <summary>
	/// Dialogue topic picker.
	/// </summary>
	public interface ITopicWindow
	{
		void ClearTopics(bool useMousePos, int topicStyleIndex, bool canDismiss);
		void Show();
		/// <summary>
		/// keepVisible holds the topic on screen after it is chosen; style selects a topic style
		/// index.
		/// </summary>
		void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom, int style);
		void RemoveTopic(string topicName);
	}
}
