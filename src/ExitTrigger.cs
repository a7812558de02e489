/*
 * When a collider tagged Player enters this trigger, it plays the Sequence on ExitSequence. If
 * boolToChange is not empty, it also stores setBoolTrue under that name in
 * PosScript.GlobalContext.
 */
using UnityEngine;  
public class ExitTrigger : MonoBehaviour {
	public GameObject ExitSequence;
    public string boolToChange;
    public bool setBoolTrue;


	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collisionInfo)
    {
		if(collisionInfo.gameObject.tag == "Player"){
			ExitSequence.GetComponent<Sequence>().Play();
            if (boolToChange != string.Empty)
            {
                // Both branches end up writing the value of setBoolTrue.
                if (setBoolTrue)
                {
                    PosScript.GlobalContext.Set<bool>(boolToChange, true);
                }
                else
                {
                    PosScript.GlobalContext.Set<bool>(boolToChange, false);
                }
            }
		}
    }
}
