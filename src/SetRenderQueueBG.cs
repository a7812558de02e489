/*
 * At start, sets the render queue of this renderer's shared materials, which also changes every
 * other renderer using them.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue Background")]
[RequireComponent (typeof (Renderer))]
public class SetRenderQueueBG : MonoBehaviour {
    public int[] queues;
    public int queue = 1;
 
    protected void Start () {
        if (!renderer || !renderer.sharedMaterial || queues == null)
            return;
		
        renderer.sharedMaterial.renderQueue = queue;
        // The loop stops at the shorter array, and a non-empty queues overrides queue on the first
        // material.
        for (int i = 0; i < queues.Length && i < renderer.sharedMaterials.Length; i++)
        {
            renderer.sharedMaterials[i].renderQueue = queues[i];
        }
    }
}
