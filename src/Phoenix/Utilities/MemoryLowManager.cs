/*
 * Parameterless callback type for low-memory notices.
 */
namespace Phoenix.Utilities
{
	public delegate void MemoryLowDelegate();
}
