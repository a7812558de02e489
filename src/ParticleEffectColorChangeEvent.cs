/*
 * Sets the start color of a ParticleSystem on a scene object when the event plays. The object is
 * the inspector reference or is found by objName. When Argument picks one of Arg1 to Arg4, the
 * object is instead found by a name read from the matching context key EventArg1 to EventArg4.
 * Start turns that choice into a flag once, and Play uses it.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class ParticleEffectColorChangeEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	public Color newColor;
	private bool usingArg = false;
	public ArgsEnum Argument = ArgsEnum.None;
	private bool argument1 = false;
	private bool argument2 = false;
	private bool argument3 = false;
	private bool argument4 = false;
	
	
	public override void Reload()
	{
		if (obj && (obj.name != objName))
		{
			objName = obj.name;
		}
	}
	
	public void Start()
	{
		if (!muteEvent)
        {
            switch (Argument)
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
        
        }
	}
	
	public override void Play()
	{
		if (!muteEvent)
        {
            // Once set, usingArg stays true, so every later Play searches by name again and can
            // reach a different object each time.
            if (argument1 || argument2 || argument3 || argument4)
            {
                usingArg = true;
            }
          
            if (usingArg)
            {
                if (argument1)
                {
                    objName = PosScript.GlobalContext.Get<string>("EventArg1");
                }
                if (argument2)
                {
                    objName = PosScript.GlobalContext.Get<string>("EventArg2");
                }
                if (argument3)
                {
                    objName = PosScript.GlobalContext.Get<string>("EventArg3");
                }
                if (argument4)
                {
                    objName = PosScript.GlobalContext.Get<string>("EventArg4");
                }
            }
            
            if (!obj || usingArg)
            {
                obj = GameObject.Find(objName);
            }
           
            if (obj)
            {
                // startColor is the color given to newly emitted particles; particles already
                // alive keep theirs. The object must have a ParticleSystem component.
                obj.GetComponent<ParticleSystem>().startColor = newColor;
            }
        }
			
        base.Play();
	}

	// Called every frame while the event is active, but not on the same
	// frame that Begin() gets called.
	public override void UpdateState()
	{
	}

	// Called when the event is completed. This hook would be
	// an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
	public override void Stop()
	{
		base.Stop();
	}
	
	public enum ArgsEnum {None, Arg1, Arg2, Arg3, Arg4};
}
