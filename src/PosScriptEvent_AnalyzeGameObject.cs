/*
 * A clickable object that sets hasAlternativeToHover and draws an eye icon in
 * DrawAlternativeHover. The icon is lit while hoverOn is true, and the hover text appears beside
 * it for five seconds after a click. A click records the time and raises Out.
 */
using UnityEngine;

/// <summary>
/// This equivalent to a mouseover event.
/// </summary>
[ NodePath("Events") ]
[ FriendlyName( "Mouse Hovering Analyze", "Fires the appropriate event when the user is hovering over a GameObject." ) ]
[ NodeBindAsComponent ]
public class PosScriptEvent_AnalyzeGameObject : PosClickableObject, PosScriptEvent
{
    Font interfaceFont;

    Texture2D eyeOff;
    Texture2D eyeOn;

    bool isInitialized;

    float recentClickTime;

    #region PosScriptEvent
    public event System.EventHandler Out;
    #endregion // PosScriptEvent
    
    void Start()
    {
        hasAlternativeToHover = true;
    }
    
    void LoadResources()
    {
        eyeOff = Resources.Load("Interfaces/Analysis/analyze_off", typeof(Texture2D)) as Texture2D;
        eyeOn =  Resources.Load("Interfaces/Analysis/analyze_on", typeof(Texture2D)) as Texture2D;
    }
    
    protected override void DrawAlternativeHover()
    {
        // The textures load on the first draw only, guarded by isInitialized.
        if (!isInitialized)
        {
            LoadResources();
            isInitialized = true;
        }
        
        float scaleFactor = PosUiFitter.GetScaleFactor();

        float w = (eyeOff.width * scaleFactor);
        float h = (eyeOff.height * scaleFactor);

        // The icon is the texture's size times the scale factor, with its corner 4 scaled pixels
        // left of and 22 above centerPoint.
        Rect eyeRect = new Rect(centerPoint.x - (4f * scaleFactor), centerPoint.y - (22f * scaleFactor), w, h);

        if (hoverOn)
        {
            GUI.DrawTexture(eyeRect, eyeOn);
        }
        else
        {
            GUI.DrawTexture(eyeRect, eyeOff);
        }

        // The hover text is drawn at the icon's top-right, 8 scaled pixels down, only within 5
        // seconds of the last click.
        if (Time.realtimeSinceStartup - recentClickTime < 5.0f)
        {
            PosUiHotspots.DrawHotspot(hoverText, new Vector3(eyeRect.xMax, eyeRect.y + 8*scaleFactor), TextAnchor.UpperLeft, 1, false, 0f);
        }
    }

    /// <summary>
    /// Ignores the availability result it is given.
    /// </summary>
    protected override void ParseIsAvailableCheck(bool isAvailable)
    {

    }
    
    protected override void ClickAction()
    {
        recentClickTime = Time.realtimeSinceStartup;

        if(Out != null)
            Out(this, null);
    }
}
