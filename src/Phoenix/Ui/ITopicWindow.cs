/*
 * Topic window that clears topics with style and dismiss options, adds topic actions and removes
 * topics by name.
 */
using Phoenix.Gameplay;

namespace Phoenix.Ui
{
	public interface ITopicWindow
	{
		void ClearTopics(bool useMousePos, int topicStyleIndex = 0, bool canDismiss = false);
		void Show();
		void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom, int style = 0);
		void RemoveTopic(string topicName);
	}
}
