/*
 * On Play, copies autoblinkAllowed onto the target's CharacterProperties, finding the target by
 * name when the reference is empty and logging an error if it cannot be found.
 */
using UnityEngine;

public  class AutoBlinkStartStopEvent : GameEvent
{
    public bool muteEvent;
    public GameObject obj;
    public string objName;
    public bool autoblinkAllowed;

    public override void Reload()
    {
        // Keeps objName in step so that Play can find the object again by name.
        if (obj && obj.name != objName)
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

            if (!obj)
                Debug.LogError("Couldn't find " + objName + " for BlinkEvent!");
            else
            {
                obj.GetComponent<CharacterProperties>().autoblinkAllowed = autoblinkAllowed;
            }
        }
        base.Play();
    }

    public override void UpdateState()
    {
    }

    public override void Stop()
    {
        base.Stop();
    }
}
