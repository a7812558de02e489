/*
 * Notifies a planar reflection and a water base each time this tile is about to render, passing
 * its transform and the current camera. Both are looked up at start, and ExecuteInEditMode makes
 * the component run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{
    public PlanarReflection reflection;
    public WaterBase waterBase;

    public void Start()
    {
        AcquireComponents();
    }


    void AcquireComponents()
    {
        // Only unassigned fields are filled; the lookup uses the parent when there is one and
        // otherwise this object.
        if (!reflection)
        {
            if (transform.parent)
            {
                reflection = transform.parent.GetComponent<PlanarReflection>();
            }
            else
            {
                reflection = transform.GetComponent<PlanarReflection>();
            }
        }

        if (!waterBase)
        {
            if (transform.parent)
            {
                waterBase = transform.parent.GetComponent<WaterBase>();
            }
            else
            {
                waterBase = transform.GetComponent<WaterBase>();
            }
        }
    }


    public void OnWillRenderObject()
    {
        if (reflection)
        {
            reflection.WaterTileBeingRendered(transform, Camera.current);
        }
        if (waterBase)
        {
            waterBase.WaterTileBeingRendered(transform, Camera.current);
        }
    }
}
