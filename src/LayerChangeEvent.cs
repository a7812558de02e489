/*
 * Moves a scene object, and optionally its direct children, onto a new layer when the event plays.
 * The object is the inspector reference or is found by name. Start turns the ArgsNames choice into
 * one of four flags, and Play then reads the name from the global context key EventArg1 to
 * EventArg4 and searches for the object again. Reload keeps objName in step with the referenced
 * object's name.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class LayerChangeEvent : GameEvent
{
    public bool muteEvent = false;
    public GameObject obj;
    public string objName;
    public bool changeChildren = false;
    
    
    /// <summary>
    /// Once Play sets this, it stays true for the life of the component, so every later Play looks
    /// the object up again by name.
    /// </summary>
    private bool usingArg = false;
    
    public ArgsEnum ArgsNames = ArgsEnum.None;
    private bool argument1 = false;
    private bool argument2 = false;
    private bool argument3 = false;
    private bool argument4 = false;
  
    public int newLayer;
	
	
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
            // Only one flag is set here. With ArgsNames = Arg2, for example, Play reads objName
            // from the context key "EventArg2". Start runs once, so changing ArgsNames afterwards
            // sets no new flag.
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
        
        }
    }
    
    public override void Play()
    {
        if (!muteEvent)
        {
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
            
            // Searching again when an argument is in use lets the same event target a different
            // object each time it plays.
            if (!obj || usingArg)
            {
                obj = GameObject.Find(objName);
            }
           
            if (obj)
            {
                if (obj.layer != newLayer)
                {
                    obj.layer = newLayer;
                }
            }
			
			if (changeChildren)
			{
				if (obj)
				{
    				// Iterating a Transform visits only its immediate children, so grandchildren
    				// keep their layers.
    				foreach(Transform child in obj.transform)
    				{
    				    if (child.gameObject.layer != newLayer)
    				    {
    					    child.gameObject.layer = newLayer;
    				    }
    				}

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
    
    public enum ArgsEnum {None, Arg1, Arg2, Arg3, Arg4};
}
