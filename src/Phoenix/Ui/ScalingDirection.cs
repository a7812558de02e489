/*
 * Scaling axis choice: horizontal, vertical, or decided automatically.
 */
namespace Phoenix.Ui
{
	public enum ScalingDirection
	{
		Horizontal,
		Vertical,
		Auto,
	}
}
