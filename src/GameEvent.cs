/*
 * Base for timeline events. Play stamps a start time on the parent Sequence clock, and while
 * playing, each Update sets time to the elapsed span and calls the UpdateState hook. SetParent
 * must run before either of them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameEvent : MonoBehaviour {
	protected bool isPlaying;
	protected bool isPaused;
	protected System.DateTime startTime;
	protected System.TimeSpan time;
	public System.TimeSpan duration;
	protected GameObject originalAsset;
	
	private Sequence parent;

	public System.TimeSpan CurrentTime
	{
		get
		{
			return time;
		}
	}
	
	public virtual void Reload()
	{
		
	}
	
	public void SetParent(Sequence parent)
	{
		this.parent = parent;
	}

	public virtual void Play()
	{
		if (isPaused)
		{
			// Resuming backdates the start. Paused at 2 s with the clock at 10 s gives a start of
			// 8 s, so time picks up again at 2 s.
			startTime = parent.SystemTime - time;
			isPaused = false;
		}
		else
			startTime = parent.SystemTime;

		isPlaying = true;
	}
	
	public virtual void Pause() {
		isPlaying = false;
		isPaused = true;
	}
	
	public virtual void Stop() {
		isPlaying = false;
	}
	
	public virtual void Rewind() {
		isPlaying = false;
		isPaused = false;
	}
	
	public virtual void UpdateState() {
		
	}
	
	public void Scrub(System.TimeSpan time) {
		this.time = time;
		UpdateState();
	}
	
	void Update()
	{
		if (isPlaying)
		{
			time = parent.SystemTime - startTime;
			UpdateState();
		}
	}
}
