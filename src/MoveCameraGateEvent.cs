/*
 * Moves a PanCamera's inner gate in a straight line from a start to a goal position over the
 * event's duration. Play works out both endpoints and arms the move. Authored positions are scaled
 * by the interface manager's camera gate multiplier unless the current or original gate position
 * is used instead. UpdateState advances the move each frame, and Stop disarms it.
 */
using UnityEngine;
using Phoenix;
using Phoenix.LogicManager;
using Phoenix.Ui;

public class MoveCameraGateEvent : GameEvent
{
	public bool muteEvent = false;
	
	public PanCamera panCamera;
	public string panCameraName;
	public bool autoSetStartPosition = true;
	
	public Vector3 startPosition;
	public Vector3 goalPosition;
	
	public bool returnToOriginalPosition = false;
	
	/// <summary>
	/// This is set only when a camera with an inner gate was found, and it gates all the work in
	/// UpdateState.
	/// </summary>
	private bool cameraFound = false;
	
	private float currentTime;
	private float totalTime;

    private IInterfaceManager interfaceManager;
    private Vector3 actualStartPosition;
    private Vector3 actualGoalPosition;

    public override void Reload()
	{

		if (panCamera && (panCamera.name != panCameraName))
		{
			panCameraName = panCamera.name;
		}
	}
	

	
	public override void Play()
	{
	    if (!muteEvent)
        {
            if (!panCamera)
            {
                if (GameObject.Find(panCameraName) != null)
                {
                    panCamera = GameObject.Find(panCameraName).GetComponent<PanCamera>();
                }
            }
        
            if (panCamera != null)
            {
                if (panCamera.HasInnerGate())
                {
                    if (interfaceManager == null)
                    {
                        interfaceManager = LogicManager.InterfaceManager;
                    }

                    var multi = interfaceManager.GetCameraGateMultiplier();
                    if (autoSetStartPosition)
                    {
                        actualStartPosition = panCamera.GetInnerGatePosition();
                    }
                    else
                    {
                        // Each axis is scaled separately: startPosition (2, 0, 4) with multiplier
                        // (1.5, 1, 0.5) gives (3, 0, 2).
                        actualStartPosition = new Vector3(startPosition.x * multi.x, startPosition.y * multi.y, startPosition.z * multi.z);
                    }

                    if (returnToOriginalPosition)
                    {
                        actualGoalPosition = panCamera.GetOriginalGatePosition();
                    }
                    else
                    {
                        actualGoalPosition = new Vector3(goalPosition.x * multi.x, goalPosition.y * multi.y, goalPosition.z * multi.z);
                    }

                    
                    currentTime = 0.0f;
                    totalTime = (float)duration.TotalSeconds;
                    cameraFound = true;
                }
            }
        }
        base.Play();
	}
	
	public override void UpdateState()
	{
		if (cameraFound)
		{
			currentTime += Time.deltaTime;
			// Vector3.Lerp clamps its fraction to 0..1, so once the duration has passed the gate
			// holds at the goal. A zero duration gives an infinite fraction once time has
			// advanced, which jumps straight to the goal.
			Vector3 slerpPosition = Vector3.Lerp(actualStartPosition, actualGoalPosition, currentTime/totalTime);
			panCamera.SetInnerGatePosition(slerpPosition);
		}
	}
	
	public override void Stop()
	{
		// The gate stays wherever the last update left it.
		cameraFound = false;
		base.Stop();
	}
}
