namespace Phoenix.Sequence
{
	/// <summary>
	/// An event placed on a sequence's timeline, as returned by the ISequence Add methods.
	/// </summary>
	public interface IEvent
	{
	}
}
