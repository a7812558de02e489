/*
 * On start, sets the FacialBaseline clip to loop, enabled at full weight on layer -1, so clips on
 * higher layers take precedence over it; logs a warning if the clip is missing.
 */
using UnityEngine;

[AddComponentMenu("Brightvale Games/Character Components/Facial Backer")]
public class FacialBacker : MonoBehaviour 
{
    void Start()
    {
        if (animation.GetClip("FacialBaseline") != null)
        {
            animation["FacialBaseline"].wrapMode = WrapMode.Loop;
            animation["FacialBaseline"].layer = -1;
            animation["FacialBaseline"].enabled = true;
            animation["FacialBaseline"].weight = 1.0f;
        }
        else
        {
            Debug.LogWarning(this.gameObject.name + " does not have a FacialBaseline clip");
        }
    }

    void Update()
    {

    }

}
