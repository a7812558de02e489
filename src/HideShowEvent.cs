using UnityEngine;

/// <summary>
/// Hides or shows the Renderer of a named object, and can take that name from a global event
/// argument.
/// </summary>
public class HideShowEvent : GameEvent {	
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	
	bool usingArg;
	
	public ArgsEnum ArgsNames = ArgsEnum.None;	
	bool argument1;        	
	bool argument2;        	
	bool argument3;        	
	bool argument4;
	
	public bool hideObject = false;
	public bool showObject = false;
		
	public override void Reload()
	{
			
		// check if obj Name is different, if it is then update the new string (used to fix icons not matching name changes
		if (obj && (obj.name != objName))
			objName = obj.name;
	}
		
	public enum ArgsEnum
	{
		None,
		Arg1,
		Arg2,
        Arg3,
        Arg4
	};

		
	public override void Play() 
	{
		if (!muteEvent)
		{		

			switch (ArgsNames) {
                	case HideShowEvent.ArgsEnum.None:
                    	usingArg = false;
                     	break;
                	case HideShowEvent.ArgsEnum.Arg1:
					 	// The argument flags are never cleared, so once set they stay on for later
					 	// plays.
					 	argument1 = true;
					 	break;
				 	case HideShowEvent.ArgsEnum.Arg2:
					 	argument2 = true;
					 	break;
				 	case HideShowEvent.ArgsEnum.Arg3:
					 	argument3 = true;
					 	break;
				 	case HideShowEvent.ArgsEnum.Arg4:
					 	argument4 = true;
					 	break;
			}

			// usingArg is set again here on each play from the flags.
			if (argument1 || argument2 || argument3 || argument4)
			{
				usingArg = true;
			}

	 		if (usingArg)
			{
				// With several flags set, the last one read wins, so Arg4 overrides the others.
				if (argument1)
					objName = PosScript.GlobalContext.Get<string>("EventArg1");

				if (argument2)
					objName = PosScript.GlobalContext.Get<string>("EventArg2");

				if (argument3)
					objName = PosScript.GlobalContext.Get<string>("EventArg3");

					if (argument4)
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
	 		}

			// When an argument is used, the object is looked up by name again on every play.
			if (!obj || usingArg)
			{
				obj = GameObject.Find(objName);
			}
			
			// Without obj or a Renderer nothing changes; if both hide and show are set, the
			// object ends up shown.
			if (obj && obj.GetComponent<Renderer>() && obj.GetComponent<Renderer>().enabled && hideObject)
			{
			
				obj.GetComponent<Renderer>().enabled = false;
			}
			
			if (obj && obj.GetComponent<Renderer>() && !obj.GetComponent<Renderer>().enabled && showObject)
			{
			
				obj.GetComponent<Renderer>().enabled = true;
			}

		}
		
		base.Play();
		
	}
	
	public override void Stop() 
	{
		base.Stop();
	}
}
