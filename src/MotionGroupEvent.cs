/*
 * Switches a character to another locomotion group. Play sets the group name on its
 * CharacterProperties, turns off adjustLongWalks, plays the animation clip of the same name and
 * can change the mover's top speed. A missing CharacterProperties component or clip is logged as a
 * warning.
 */
using System;
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class MotionGroupEvent : GameEvent
{
    public bool muteEvent = false;
    public GameObject obj;
    public string objName;
    public string newMotionGroup;
    public float newSpeed;


    public override void Reload()
    {
        if (obj && (obj.name != objName))
        {
            objName = obj.name;
        }
    }


    public override void Play()
    {
        if (!muteEvent)
        {
            if (!obj)
            {
                obj = GameObject.Find(objName);
            }

            if (obj)
            {

                if (obj.GetComponent<CharacterProperties>() != null)
                {
                    // The group name is stored before the clip check, so it changes even when no
                    // clip by that name exists.
                    obj.GetComponent<CharacterProperties>().currentLocomotionGroup = newMotionGroup;
                    if (obj.GetComponent<CharacterProperties>().adjustLongWalks == true)
                    {
                        obj.GetComponent<CharacterProperties>().adjustLongWalks = false;
                    }
                    if (obj.animation.GetClip(newMotionGroup) != null)
                    {
                        obj.animation.Play(newMotionGroup);
                        // A newSpeed of 0 keeps the current MaxSpeed. Any other value replaces it,
                        // and only when the clip was found.
                        if (obj.GetComponent<XaitMoveComponent>() != null && newSpeed != 0)
                        {
                            obj.GetComponent<XaitMoveComponent>().MaxSpeed = newSpeed;
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Object " + objName + " does not have motion group " + newMotionGroup + " set up.");
                    }

                }
                else
                {
                    Debug.LogWarning("Object " + objName + " does not have a Character Properties component");
                }
            }
        }
        base.Play();
    }

    // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {

        base.Stop();
    }
}
