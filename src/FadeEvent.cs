using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fades the alpha of the first two materials on one object. Whichever material has the higher
/// alpha counts as the visible one. The object needs at least two materials, or the material
/// lookups go out of range.
/// </summary>
public class FadeEvent : GameEvent
{
	public bool muteEvent;              // TRUE if we don't want event to play
	public GameObject obj;              // Image we want to project
	public string objName;              // Obj's name for multi-editing purposes
	public Material mat1, mat2;         // Materials stored for easy transfer of fade state and current texture between instances of referenced object
	public Texture tex1, tex2;          // Base textures stored for easy transfer of current texture between instances of referenced object
	
	public float alpha1, alpha2;        // Alpha values are stored separately to avoid errors between materials and concurrent event plays
	
	public float durationStartTex = 2f, durationNextTex = 2f;    // How long to Fade out the start texture, and then Fade in the next texture.
	public bool fadeOut;                // Fade out to black
	public bool fadeIn;                 // Fade In from black
	public bool fadeOutIn;              // Fade the current texture out, and Fade the next texture in.
	public bool crossFade;              // Fade one texture in, while the current one fades out.
	
	public override void Reload()
	{	// Called when any properties are changed in the editor, but not while running
		// Stores the materials, textures and alphas whenever the editor changes the target, so
		// that Play can restore them.
		if (obj!=null && obj.name!=objName) { objName = obj.name; mat1 = obj.renderer.materials[0]; mat2 = obj.renderer.materials[1]; tex1 = obj.renderer.materials[0].mainTexture; tex2 = obj.renderer.materials[1].mainTexture; alpha1 = obj.renderer.materials[0].color.a; alpha2 = obj.renderer.materials[1].color.a;}
	}
	
	public void Start()
	{	// Called before update, and only called once.
		// Runs only when no reference was assigned. It fills the same cache that Reload does.
		if (!muteEvent && !obj) 
		{	// If we haven't connected yet, locate our target referenced object
			obj = GameObject.Find(objName);
			mat1 = obj.renderer.materials[0]; mat2 = obj.renderer.materials[1]; tex1 = obj.renderer.materials[0].mainTexture; tex2 = obj.renderer.materials[1].mainTexture; alpha1 = obj.renderer.materials[0].color.a; alpha2 = obj.renderer.materials[1].color.a;
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			// If we haven't connected yet, locate our target referenced object
			obj = GameObject.Find(objName);
			
			// Set up the mat's properties in case they were edited after the scene began.
			obj.renderer.materials[0] = mat1; obj.renderer.materials[1] = mat2;
			// The alphas recorded by the last Stop are applied again, so a replay starts from the
			// faded state left by the previous play.
			Color temp1 = obj.renderer.materials[0].color; temp1.a = alpha1; obj.renderer.materials[0].color = temp1;
			Color temp2 = obj.renderer.materials[1].color; temp2.a = alpha2; obj.renderer.materials[1].color = temp2;
			
			obj.renderer.materials[1] = mat2;
			
			// ensure that they're seperate instances of the texture.
			obj.renderer.materials[0].SetTexture("_MainTex",tex1);
			obj.renderer.materials[1].SetTexture("_MainTex",tex2);
			
			// The flags are not exclusive. Each one that is set starts its own coroutine, and all
			// of them work on the same two materials at the same time.
			if (fadeIn) 
			{ 
				StartCoroutine (FadeIn());
                Debug.Log("FadeIn");
			}
			if (fadeOut) 
			{ 
				StartCoroutine (FadeOut()); 
                Debug.Log("FadeOut");
			}
			if (fadeOutIn) 
			{ 
				StartCoroutine (FadeOutIn()); 
                Debug.Log("FadeOutIn");
			}
			if (crossFade) 
			{ 
				StartCoroutine (CrossFade()); 
			}
		}
		
		// Kick off the game event
		base.Play();
	} // End Play
	
	public override void UpdateState()
	{
	} // End UpdateState
	
	
	/// <summary>
	/// If material 0 is fully opaque, it fades out and material 1 then fades in from 0. Otherwise
	/// material 1 fades out. In both cases material 0 then fades back in over durationNextTex.
	/// </summary>
	private IEnumerator FadeOutIn()
	// Fade-in and fade-out the texture, and each material
	// This behaves in a very similar manner to the fade out, but the durations are set separately for in and out
	{            	
		if (obj)
		{
			float count = 0.0f;
			
			if (obj.renderer.materials[0].color.a >= 1.0)
			{
				while (count < 1.0f)
				{
					// count rises by the frame time divided by the duration. For example, a 2 s
					// duration at 60 fps reaches 1 after about 120 frames. Lerp clamps, so going
					// past 1 still gives exactly 0.
					count += Time.deltaTime * (1 / durationStartTex);
					
		            Color tempColor = obj.renderer.materials[0].color;
		            tempColor.a = Mathf.Lerp(1, 0, count);
		            obj.renderer.materials[0].color = tempColor;
		            yield return null;
				}
				
		        Color tempColor2 = obj.renderer.materials[1].color;
		        tempColor2.a = 0;
		        obj.renderer.materials[1].color = tempColor2;
				count = 0.0f;
				while (count < 1.0f)
				{	// count is a 0-1 value.
					count += Time.deltaTime * (1 / durationNextTex);
	    	        Color tempColor3 = obj.renderer.materials[1].color;
	    	        tempColor3.a = Mathf.Lerp(0, 1, count);
	    	        obj.renderer.materials[1].color = tempColor3;
	    	        yield return null;
				}
			}
			else
			{
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
	                Color tempColor3 = obj.renderer.materials[1].color;
	                tempColor3.a = Mathf.Lerp(1, 0, count);
	                obj.renderer.materials[1].color = tempColor3;
	    	        yield return null;
				}	
			}
			
			Color tempColor4 = obj.renderer.materials[0].color;
	        tempColor4.a = 0;
	        obj.renderer.materials[0].color = tempColor4;
			count = 0.0f;
			while (count < 1.0f)
			{
				count += Time.deltaTime * (1 / durationNextTex);
    	        Color tempColor5 = obj.renderer.materials[0].color;
    	        tempColor5.a = Mathf.Lerp(0, 1, count);
    	        obj.renderer.materials[0].color = tempColor5;
    	        yield return null;
			}			
		}
	} // End FadeOutIn
	
	/// <summary>
	/// Fades both materials in opposite directions within one loop. Both are timed by
	/// durationStartTex.
	/// </summary>
	private IEnumerator CrossFade()
	// Fade-in and fade-out the texture, and each material
	// This behaves in a very similar manner to the fade out, but the durations are set separately for in and out
	{            	
		if (obj)
		{
			float count = 0.0f;
			
			// A fully opaque material 0 means it is on top, so material 0 fades out while material
			// 1 fades in. Otherwise the roles are swapped.
			if (obj.renderer.materials[0].color.a >= 1.0)
			{
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
					
		            Color tempColor = obj.renderer.materials[0].color;
		            tempColor.a = Mathf.Lerp(1, 0, count);
		            obj.renderer.materials[0].color = tempColor;
		            Color tempColor2 = obj.renderer.materials[1].color;
		            tempColor2.a = Mathf.Lerp(0, 1, count);
		            obj.renderer.materials[1].color = tempColor2;
		            yield return null;
				}		        
			}
			else
			{
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
	                Color tempColor3 = obj.renderer.materials[1].color;
	                tempColor3.a = Mathf.Lerp(1, 0, count);
	                obj.renderer.materials[1].color = tempColor3;
	                Color tempColor4 = obj.renderer.materials[0].color;
	                tempColor4.a = Mathf.Lerp(0, 1, count);
	                obj.renderer.materials[0].color = tempColor4;
	    	        yield return null;
				}	
			}		
		}
	} // End CrossFade
	
	private IEnumerator FadeOut()
	// Fade out the texture, and each material
	{            	
		if (obj)
		{
			float count = 0.0f;
			
			// Only the material judged to be visible fades out: material 0 if it is fully opaque,
			// otherwise material 1.
			if (obj.renderer.materials[0].color.a >= 1.0)
			{
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
		            Color tempColor = obj.renderer.materials[0].color;
		            tempColor.a = Mathf.Lerp(1, 0, count);
		            obj.renderer.materials[0].color = tempColor;
                    Debug.Log("Fading out");
		            yield return null;
				}
			}
			else
			{
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
	                Color tempColor2 = obj.renderer.materials[1].color;
	                tempColor2.a = Mathf.Lerp(1, 0, count);
	                obj.renderer.materials[1].color = tempColor2;
                    Debug.Log("Fading out");
	    	        yield return null;
				}	
			}
		}
	} // End FadeOut
	
	/// <summary>
	/// Both branches raise material 0 from 0 to 1 over durationStartTex.
	/// </summary>
	private IEnumerator FadeIn()
	// Fade-in the texture, and each material
	{            	
		if (obj)
		{
			float count = 0.0f;
			
			if (obj.renderer.materials[1].color.a == 0)
			{	// check which material is currently visible (we're fading in on top of the visible material)
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
	                Color tempColor = obj.renderer.materials[0].color;
	                tempColor.a = Mathf.Lerp(0, 1, count);
	                obj.renderer.materials[0].color = tempColor;
                    Debug.Log("Fading In");
	                yield return null;
				}
			}
			else
			{
				while (count < 1.0f)
				{
					count += Time.deltaTime * (1 / durationStartTex);
	                Color tempColor2 = obj.renderer.materials[0].color;
	                tempColor2.a = Mathf.Lerp(0, 1, count);
	                obj.renderer.materials[0].color = tempColor2;
                    Debug.Log("Fading In");
	                yield return null;
				}	
			}
		}
	} // End FadeIn
	
	/// <summary>
	/// Snaps both materials to their end state. The material with the lower alpha goes to 0 and the
	/// other goes to 1. For example, alphas of 0.3 and 0.8 become 0 and 1. Equal alphas are left as
	/// they are.
	/// </summary>
	public override void Stop()
	{
		if (!muteEvent)
		{
			Color tempColor = obj.renderer.materials[0].color;
			Color tempColor2 = obj.renderer.materials[1].color;
			tempColor.a = 0.0f; 
			tempColor2.a = 1.0f;
			
			// ensure we have the right texture present
			if (obj.renderer.materials[0].color.a < obj.renderer.materials[1].color.a)
				{ obj.renderer.materials[0].color = tempColor; obj.renderer.materials[1].color = tempColor2; }
			// After the first branch the alphas are 0 and 1, so this branch cannot also run.
			if (obj.renderer.materials[0].color.a > obj.renderer.materials[1].color.a)
				{ tempColor.a = 1.0f; tempColor2.a = 0.0f; obj.renderer.materials[0].color = tempColor; obj.renderer.materials[1].color = tempColor2; }
			
			// Stores the alphas so that the next Play starts from this state.
			alpha1 = obj.renderer.materials[0].color.a; alpha2 = obj.renderer.materials[1].color.a;
		}
		base.Stop();
	} // End Stop
}
