using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Takes a screenshot by hitting 'k'. The capture is taken at the end of the frame
/// and saved into the application's data folder.
/// </summary>
public class HiResScreenShots : MonoBehaviour {
    public static string ScreenShotName() 
    {
     // Names only resolve to the second, so two shots in one second target the same file.
     return string.Format("{0}/screen_{1}.png",Application.dataPath,System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
    
    public IEnumerator TakeHiResShot() 
    {
        // Waiting for the end of frame lets the capture include the fully rendered frame.
        yield return new WaitForEndOfFrame();

        string filename = ScreenShotName();   
        PosGuiLayers.TakeThumbnailedScreenshot(filename, 1f);
        
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
    }
            
    /// <summary>
    /// Update this instance.  This only handles kicking off the coroutine.
    /// </summary>
    void LateUpdate() 
    {    
        if (Input.GetKeyDown("k")) 
        {      
            StartCoroutine(TakeHiResShot());           
        }
    }
}
