/*
 * Sets the text of a target object's GUIText and TextMesh when the event plays. The text is the
 * stored newText or, if useTextArgument is set, the TextArgument string from
 * PosScript.GlobalContext. Start finds the object by name once.
 */
using UnityEngine;

public class TextChangeEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public string newText;
	public bool useTextArgument;
	
	public TextChangeEvent () {}
	
	public override void Reload()
	{
		if((obj) && (obj.name != null) && (obj.name != objName))
		{
			objName = obj.name;
		}
	}
	
	public void Start () {
		if(!muteEvent)
		{
			if(!obj)
			{
				obj = GameObject.Find(objName);
			}
		}
	}
	
	public override void Play ()
	{
		if(!muteEvent)
		{
			if(useTextArgument == true)
			{
				// Overwrites the newText field, so the argument value stays there after this Play.
				newText = PosScript.GlobalContext.Get<string>("TextArgument");
			}
			if(obj)
			{
				if(obj.GetComponent<GUIText>() != null)
				{
					obj.GetComponent<GUIText>().text = newText;
				}
				if(obj.GetComponent<TextMesh>() != null)
				{
					obj.GetComponent<TextMesh>().text= newText;
				}			
			}
			
		}
		
		base.Play();
	}		
	
	public override void Stop ()
	{
		base.Stop();
	}

}
