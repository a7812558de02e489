/*
 * When a collider tagged Player or NPC enters this object's trigger, logs the hit and asks the
 * interface manager to run the named subroutine. It passes a placeholder action that does nothing.
 */
using UnityEngine;

public class SubroutineTrigger: MonoBehaviour
{
    public string subroutineName;	
	
	void Start () 
	{	
	}
    void Update () 
		{
	}
   
	/////////////////////////////////////////////////////////////
	
	void OnTriggerEnter(Collider collisionInfo) 
	{
		if (collisionInfo.gameObject.tag == "Player" || collisionInfo.gameObject.tag == "NPC") 
		{		
			Debug.Log("Collided");
			// A null name passes this check and is stopped in CallSubroutine.
			if (subroutineName != string.Empty) 
			{
				CallSubroutine(subroutineName);
			} 
		}
	}	
	
	//////////////////////////////////////////////////////////////

	void CallSubroutine(string subroutineName)
	{
		Phoenix.Ui.IInterfaceManager ui = Phoenix.LogicManager.LogicManager.InterfaceManager;
		
		if (ui != null && subroutineName != null)
		{
			ui.CallSubroutine(subroutineName, new DummyAction());
		}
	}

	class DummyAction : Phoenix.Gameplay.IAction
	{
		public DummyAction() { }

		public string Name { get; set; }
		public string ScriptName { get; set; }

		public void Trigger() { }
	}
}
