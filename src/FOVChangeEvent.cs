using UnityEngine;
using System;

/// <summary>
/// Moves a PanCamera's field of view from a start value to an end value along FOVWeightCurve over
/// the event's duration. It can also move the screen centre along two offset curves.
/// </summary>
public class FOVChangeEvent : GameEvent
{
    public bool muteEvent;             // TRUE if we don't want event to play
    public GameObject obj;             // GameObject (actor) we want to change the FOV of.
    public string objName;             // Obj's name for multi-editing purposes

    public float startFOV;             // The FOV at the start of the event
    public bool startUseCurrent;       // TRUE if we want to use the current FOV as the start FOV
    public bool startUseDefault;       // TRUE if we want to use the default FOV as the start FOV
    public argsEnum startFOVArgument;  // If the value of the argument is non zero, set the start FOV to it
    public string enumTest;            // Display string to show the user what the value was set to
    public float endFOV;               // The FOV at the end of the event.
    public bool endUseCurrent;         // TRUE if we want to use the current FOV as the end FOV
    public bool endUseDefault;         // TRUE if we want to use the default FOV as the end FOV
    public argsEnum endFOVArgument;    // If the value of the argument is non zero, set the end FOV to it

    public AnimationCurve FOVWeightCurve;  // The weighting curve for the FOV change

    public bool useOffset;   // TRUE if we want to use an offset of the centre of the screen.
    public AnimationCurve xOffsetWeightCurve;   // The weighting curve for x offset
    public float xOffsetRange = 0.0015f;        // The maximum offset the centre can reach, in x
    public AnimationCurve yOffsetWeightCurve;   // The weighting curve for y offset
    public float yOffsetRange = 0.00885f;       // The maximum offset the centre can reach, in y

    private bool tempManualControl;    // Used to store the state of the cameraControl script and reset it later.
    private float tempStartFOV;        // Temporary variable for handling start FOV.
    private float tempEndFOV;          // Temporary variable for handling end FOV.
    private float tempFOV;             // Temporary variable to store the current value of the FOV.
    private float tempXOffset;         // Temporary variable to store the current value of the x offset.
    private float tempYOffset;         // Temporary variable to store the current value of the y offset.

    private float currentTime;         // The time since the event began
    private float normalizedTime;      // The current time normalized against the Total Time
    private float totalTime;           // The duration of the event

    public enum argsEnum { None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5,
                EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12,
                 EventArg13, EventArg14, EventArg15  }

    public override void Reload()
    {   // Called when any properties are changed in the editor, but not while running
        if (obj != null && obj.name != objName) { objName = obj.name; }
    }

    public override void Play()
    {
        enumTest = startFOVArgument.ToString();
        // Reset here so that a replay starts again from the beginning of the curves.
        currentTime = 0f;

        
        totalTime = duration.Milliseconds; // The duration is stored in "seconds.milliseconds" format, but this format can't be used for the weighting curve inputs
        // So first convert the time to a form that can be used.
        // This requires taking the milliseconds (thousandths of a second) and converting to one number (in seconds)
        // and then dealing the seconds (units and tens of seconds) separately
        totalTime = totalTime / 1000.0f + (int)duration.TotalSeconds;  // This will give the duration of the event in seconds. (e.g "0.100" = 0.1 secs, or "59.415" = 59.415 seconds)


        if (!muteEvent)
        {
            if (!obj)
            {	// If we haven't connected yet, locate our target referenced object
                obj = GameObject.Find(objName);
            }

            // The earlier state is saved before manual control is forced on, so that Stop gives
            // control back only if it was off before Play.
            tempManualControl = obj.GetComponent<PanCamera>().getManualControl();  //store the previous state of manual control

            obj.GetComponent<PanCamera>().setManualControl(true); // allow external changes to the FOV

            //check the options for determining the FOV.
            if (!startFOVArgument.ToString().Equals("None")) // DEFAULT
            {
                // Any argument other than None takes priority over the current, default and fixed
                // options. The value is read as a string stored under the enum's name, such as
                // "EventArg3". float.Parse throws if the text is not a number.
                tempStartFOV = float.Parse(PosScript.GlobalContext.Get<string>(startFOVArgument.ToString()));
            }
            else if(startUseCurrent)
            {
                tempStartFOV = obj.GetComponent<PanCamera>().fov;
            }
            else if(startUseDefault)
            {
                tempStartFOV = obj.GetComponent<PanCamera>().getOriginalFOV();
            }
            else
            {
                tempStartFOV = startFOV;
            }

            // The end value is chosen by the same priority order as the start value.
            if (!endFOVArgument.ToString().Equals("None")) // DEFAULT
            {
                tempEndFOV = float.Parse(PosScript.GlobalContext.Get<string>(endFOVArgument.ToString()));
            }
            else if(endUseCurrent)
            {
                tempEndFOV = obj.GetComponent<PanCamera>().fov;
            }
            else if(endUseDefault)
            {
                tempEndFOV = obj.GetComponent<PanCamera>().getOriginalFOV();
            }
            else
            {
                tempEndFOV = endFOV;
            }
        }

        // Kick off the game event
        base.Play();
    } // End Play


    public override void UpdateState()
    {
        // The updateState function is called every sample, while the event is playing
        // Calculate the current FOV, and if necessary the current offset, and update the object in the scene

        if (!muteEvent && obj)
        {
            // The time starts at 0 in Play and grows by each frame's time step.
            currentTime += Time.deltaTime; // get the time since the event began

            // For example, 0.75 s into a 1.5 s event gives 0.5. The value passes 1 if updates go
            // on after the duration. A totalTime of zero gives an infinite or NaN value.
            normalizedTime = (currentTime / totalTime); // C# requires this to be a float calculation (it does the same thing with int, and returns an incorrect result)

            // For example, with a start of 60, an end of 40 and a curve weight of 0.5, the field
            // of view is 60 + (40 - 60) * 0.5 = 50.
            tempFOV = tempStartFOV + (tempEndFOV - tempStartFOV) * FOVWeightCurve.Evaluate(normalizedTime); // Give the FOV weighting curve a nomalized time between 0 - 1.
            // and get it to map between the start and end values (applying the weighting to it.
            obj.GetComponent<PanCamera>().setFOV(tempFOV);   // update the camera

            // Check if there's an offset needing to be applied, and apply it.
            if (useOffset)
            {
                // For example, a curve value of 0.5 gives 0.0015 * 0.5 = 0.00075.
                tempXOffset = xOffsetRange * xOffsetWeightCurve.Evaluate(normalizedTime);  // Similar as above, but this gets a value from -1 to +1, so it
                // has to be multiplied by the Max range.
                tempYOffset = yOffsetRange * yOffsetWeightCurve.Evaluate(normalizedTime);  // Same as above.
                obj.GetComponent<PanCamera>().setOffset(tempXOffset, tempYOffset);   // update the camera with the x and y offsets
            }
        } // End Muted
    } // End UpdateState

    public override void Stop()
    {
        // Control goes back to the player only if it was off before Play. This leaves it on when
        // something else had already switched it on.
        if (!muteEvent && !tempManualControl)
        {
            obj.GetComponent<PanCamera>().setManualControl(false);  // Hand control of the FOV back to the player
        }

        base.Stop();

    } // End Stop
}
