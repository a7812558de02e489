/*
 * Creates sequences by identifier, name, track count and duration, and filters sequence names.
 */
using System;

namespace Phoenix.Sequence
{
	public interface ISequenceHandler
	{
		ISequence AddSequence(Guid identifier, string name, int numTracks, TimeSpan duration);
		string FilterSequenceName(string name);
	}
}
