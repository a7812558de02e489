/*
 * On Start, instantiates each asset under Resources/CinematicSequences that has no same-named
 * object in the scene yet; LoadSeq repeats the same steps.
 */
using UnityEngine;

public class LoadSequences : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        Object[] objects = Resources.LoadAll("CinematicSequences");

        foreach (Object o in objects)
        {
            if (GameObject.Find(o.name) == null)
            {
                // Instantiate appends "(Clone)" to the name. Renaming the instance to the asset's
                // name lets the next check by name find it and skip a duplicate.
                var instance = Object.Instantiate(o);
                instance.name = o.name;
            }
        }
    }

    private void LoadSeq()
    {
        Object[] objects = Resources.LoadAll("CinematicSequences");
       
        foreach (Object o in objects)
        {
            if (GameObject.Find(o.name) == null)
            {
                var instance = Object.Instantiate(o);
                instance.name = o.name;
            }
        }
    }
}
