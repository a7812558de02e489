/*
 * Runs a callback after a delay for script logic: PosWaiter creates a helper GameObject carrying a
 * WaitAction, and Wait hands it the node, handler and delay. WaitAction uses Unity's Invoke to
 * call Trigger later and can hold the busy and GUI-off counters raised for the whole wait.
 */
using UnityEngine;

public class PosWaiter
{
	private PosScriptLogic logicNode;
	private System.EventHandler eventHandler;
	private float seconds;
	private bool setBusy;
	
	GameObject go;
	WaitAction waitAction;
	
	public PosWaiter(PosScriptLogic logicNode, System.EventHandler eventHandler, float seconds, bool setBusy)
	{
		this.logicNode = logicNode;
		this.eventHandler = eventHandler;
		this.seconds = seconds;
		this.setBusy = setBusy;
		
		// Each PosWaiter gets its own object, so waits running at the same time share no state.
		go = new GameObject("Wait Thread");
		waitAction = go.AddComponent<WaitAction>();
	}
	
	public void Wait()
	{
		waitAction.TriggerAfterSeconds(logicNode, eventHandler, seconds, setBusy);
	}
}

public class WaitAction : MonoBehaviour
{
	private PosScriptLogic logicNode;
	private System.EventHandler eventHandler;
	private bool setBusy;
	
	public void TriggerAfterSeconds(PosScriptLogic logicNode, System.EventHandler eventHandler, float seconds, bool setBusy)
	{
		this.logicNode = logicNode;
		this.eventHandler = eventHandler;
		this.setBusy = setBusy;
		
		if (setBusy)
		{
			PosGuiLayers.IncrementBusySequenceCounter();
			PosGuiLayers.IncrementGUIOffCounter();
		}
		
		// Invoke counts scaled game time, so a changed Time.timeScale shortens or lengthens the
		// wait.
		Invoke("Trigger", seconds);
	}
	
	private void Trigger()
	{
		// Lowered before the handler runs, balancing the increments made in TriggerAfterSeconds.
		if (setBusy)
		{
			PosGuiLayers.DecrementBusySequenceCounter();
			PosGuiLayers.DecrementGUIOffCounter();
		}
		
		if (eventHandler != null)
		{
			// The handler receives the logic node as sender and null event arguments, and the
			// helper object is then destroyed.
			eventHandler(logicNode, null);
			Destroy(gameObject);
		}
	}
}
