/*
 * Swaps material slots, and optionally the main texture, on a target's renderer when the event
 * plays. Each MaterialGroup entry either supplies a fixed material or, through its argument, takes
 * a material name from the global context and loads it from Resources under the current scene's
 * folder. The renderer's material array is copied, edited and assigned back as a whole.
 */
using System;
using UnityEngine;
using Phoenix;
using Phoenix.Ui;

public class MaterialChangeEvent : GameEvent
{
	
	public bool muteEvent = false;
	
	public GameObject target;
	public string targetName;
    
	public MaterialChangeEventMaterial[] MaterialGroup;
	
	public MaterialChangeEventTexture TextureGroup;
	
	
	
	
	private int x;
	
	private Material[] mats;
	
	
	public override void Reload()
	{
		if (target && (target.name != targetName))
		{
			targetName = target.name;
		}
	}
	
	// Called once when the event begins
	public override void Play()
	{
        if (!muteEvent)
        {
            if (!target)
            {
                target = GameObject.Find(targetName);
            }
          
	        // Renderer.materials returns a copy, so edits to this array only take effect when it
	        // is assigned back below.
	        mats = target.renderer.materials;
	        
	        x = 0;
	        
	        while(x < MaterialGroup.Length)
	        {
	            if(MaterialGroup[x].useMaterialChange)
	            {
	                // The enum name doubles as the context key. If EventArg3 holds "RustyDoor" in
	                // scene Harbor, the path is DynamicLoad/Materials/Harbor/RustyDoor. A failed
	                // load logs a warning and leaves the slot unchanged. materialIndex must be
	                // within the renderer's material array.
	                if(!MaterialGroup[x].materialArgument.ToString().Equals("None"))
	                {
	                    Material loadedMaterial = Resources.Load("DynamicLoad/Materials/" + Application.loadedLevelName + "/" + PosScript.GlobalContext.Get<string>(MaterialGroup[x].materialArgument.ToString()), typeof(Material)) as Material;
                        if(loadedMaterial != null)
                        {
                            mats[MaterialGroup[x].materialIndex] = loadedMaterial;
                        }
                        else
                        {
                            Debug.LogWarning("Unable to dynamically load material " + PosScript.GlobalContext.Get<string>(MaterialGroup[x].materialArgument.ToString()) + " was not found in DynamicLoad/Materials/" + Application.loadedLevelName + "/");
                        }
	                    
	                }
	                else
	                {
	                    mats[MaterialGroup[x].materialIndex] = MaterialGroup[x].newMaterial;
	                }
	                
	            }
	            x += 1;
	        }
	        
	        target.renderer.materials = mats;
	        
	        if(TextureGroup.useTextureChange)
	        {
	            target.renderer.material.mainTexture = TextureGroup.newTexture;
	        }
	        
	        Debug.Log ("Object's Material is : " + target.renderer.material.name);
        }
        base.Play();
	}
	
	void Update ()
	{
    
	}
	
	// Called when the event is completed. This hook would be
	// an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
	public override void Stop()
	{
		base.Stop();
	}

    /// <summary>
    /// These names are used verbatim as global context keys, so each must match the key under which
    /// the value was stored.
    /// </summary>
    public enum argsEnum {None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15};
}

[System.Serializable]
public class MaterialChangeEventMaterial
{
	public bool useMaterialChange;
	public int materialIndex;
	public Material newMaterial;
	public MaterialChangeEvent.argsEnum materialArgument;
}

[System.Serializable]
public class MaterialChangeEventTexture
{
    public bool useTextureChange;
    public Texture newTexture;
}
