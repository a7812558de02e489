using System;
using Phoenix.Sequence;

namespace Phoenix.ThisGame
{
	/// <summary>
	/// The sequence handler over Sequence's static members: a new sequence carries the given
	/// identifier.
	/// </summary>
	public class SequenceFactory : ISequenceHandler
	{
		public ISequence AddSequence(Guid identifier, string name, int numTracks, TimeSpan duration)
		{
			ISequence sequence = global::Sequence.AddSequence(name, numTracks, duration);
			sequence.SequenceIdentifier = identifier;
			return sequence;
		}

		public string FilterSequenceName(string name)
		{
			return global::Sequence.FilterSequenceName(name);
		}
	}
}
