/*
 * Sequences with named tracks, onto which camera-switch and dialog events are placed by track
 * index, start time and duration; Play takes a callback for when the sequence ends.
 */
using System;

namespace Phoenix.Sequence
{
	public delegate void SequenceEnded(object sender, EventArgs args);
	
	public interface ISequence
	{
		void Play(SequenceEnded endDelegate);
		void AddTrack(string name);

		IEvent AddSwitchToCameraEvent(int trackIndex, UnityEngine.Camera camera,
			string eventName, TimeSpan time, TimeSpan duration);

		IEvent AddDialogEvent(int trackIndex, Guid lineUuid,
			string lineID, string text, string eventName,
			TimeSpan time, TimeSpan duration, string speaker);

		Guid SequenceIdentifier
		{
			get;
			set;
		}
	}
}
