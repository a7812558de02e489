/*
 * Changes the main color of a target's material, either at once or by easing it toward endColor
 * every frame until Stop. Play picks the mode, optionally from the global context key
 * ColorChangeGradual. It resolves the target from the inspector, from targetName, or from a
 * context argument EventArg1 to EventArg4 chosen by ArgsNames. Update does the easing while
 * shiftColors is set.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class MaterialColorChangeEvent : GameEvent
{

    public bool muteEvent = false;
    public GameObject target;
    public string targetName;

    public bool gradualShift = true;
    public bool checkGlobalShift = false;
    public Color endColor;
    private float shiftTime = 30.0f;
    private bool shiftColors = false;
    private bool usingArg = false;
    public ArgsEnum ArgsNames = ArgsEnum.None;
    private bool argument1 = false;
    private bool argument2 = false;
    private bool argument3 = false;
    private bool argument4 = false;


    public override void Reload()
    {
        if (target && (target.name != targetName))
        {
            targetName = target.name;
        }
    }

    public override void Play()
    {
        if (!muteEvent)
        {
            if (checkGlobalShift)
            {
                gradualShift = PosScript.GlobalContext.Get<bool>("ColorChangeGradual");
            }
            // The flags are only ever set, never cleared. Once an argument is chosen, every later
            // Play reads a key and searches by name. If several flags get set, the
            // highest-numbered one wins because it is assigned last.
            switch (ArgsNames)
            {
                case ArgsEnum.None:
                    usingArg = false;
                    break;
                case ArgsEnum.Arg1:
                    argument1 = true;
                    break;
                case ArgsEnum.Arg2:
                    argument2 = true;
                    break;
                case ArgsEnum.Arg3:
                    argument3 = true;
                    break;
                case ArgsEnum.Arg4:
                    argument4 = true;
                    break;
            }

            if (argument1 || argument2 || argument3 || argument4)
            {
                usingArg = true;
            }

            if (usingArg)
            {
                if (argument1)
                {
                    targetName = PosScript.GlobalContext.Get<string>("EventArg1");
                }
                if (argument2)
                {
                    targetName = PosScript.GlobalContext.Get<string>("EventArg2");
                }
                if (argument3)
                {
                    targetName = PosScript.GlobalContext.Get<string>("EventArg3");
                }
                if (argument4)
                {
                    targetName = PosScript.GlobalContext.Get<string>("EventArg4");
                }
            }

            if (!target || usingArg)
            {
                target = GameObject.Find(targetName);
            }

            if (!gradualShift)
            {
                target.renderer.material.color = endColor;
            }
            else
            {
                shiftColors = true;
            }
        }
        base.Play();
    }

    private void Update()
    {
        if (shiftColors && target)
        {
            // Each frame moves the color 1/30 of the remaining distance toward endColor, so the
            // change slows as it nears the goal and its speed depends on frame rate. A channel
            // going from 1 to 0 is at about 0.97 after one frame and about 0.36 after 30 frames.
            target.renderer.material.color = Color.Lerp(target.renderer.material.color, endColor, 1.0f / shiftTime);
        }
    }

    public override void Stop()
    {
        if (!muteEvent)
        {
            // Clearing the flag freezes the color wherever the easing has reached; it is not
            // snapped to endColor.
            shiftColors = false;
        }
        base.Stop();
    }

    public enum ArgsEnum { None, Arg1, Arg2, Arg3, Arg4 };
}
