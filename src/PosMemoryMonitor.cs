/*
 * Shows free memory as a percentage of total memory in the bottom-right corner of the screen,
 * rebuilding the label only now and then.
 */
using Phoenix.Utilities;
using UnityEngine;

public class PosMemoryMonitor : MonoBehaviour
{
	protected Vector2 memRect;

	protected GUIContent memContent;

	protected int count;

	public void Update()
	{
		this.count++;
		// After 21 Update calls, the cached content is cleared, so the next OnGUI recomputes the
		// percentage and its label size.
		if (this.count > 20)
		{
			this.memContent = null;
			this.count = 0;
		}
	}

	public void OnGUI()
	{
		if (this.memContent == null)
		{
			this.memContent = new GUIContent(string.Format("{0:0.00}%", (double)MemoryManager.FreeMemory / (double)MemoryManager.TotalMemory * 100.0));
			this.memRect = GUI.skin.label.CalcSize(this.memContent);
		}
		// The label sits 5 pixels in from the right and bottom edges.
		GUI.Label(new Rect((float)Screen.width - this.memRect.x - 5f, (float)Screen.height - this.memRect.y - 5f, this.memRect.x, this.memRect.y), this.memContent);
	}
}
