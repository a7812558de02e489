using UnityEngine;
using Phoenix;
using Phoenix.LogicManager;


/// <summary>
/// Fades the whole screen to or from fadeColor using the Phoenix interface manager's ScreenFader.
/// </summary>
public class FadeSceneEvent : GameEvent
{
    public bool muteEvent;              //TRUE if we don't want event to play

    public float fadeOutTime = 5f;      // How long it should take to fade out
    public float fadeInTime = 5f;       // How long it should take to fade back in (if necessary)
    public Color fadeColor = Color.black; // The colour to fade out to.

    public bool fadeSceneIn;            // If TRUE, the scene will fade in.
    public bool fadeSceneOut;           // If TRUE, the scene will fade out.

    public override void Play()
    {
        if (!muteEvent)
        {
            StartFade(fadeOutTime, fadeInTime, fadeColor, fadeSceneIn, fadeSceneOut);
        }
        // Kick off the game event
        base.Play();
    } // End Play

    public override void UpdateState()
    {
    } // End UpdateState

    public void StartFade(float fadeOutTime, float fadeInTime, Color theFadeColor, bool fadeSceneIn, bool fadeSceneOut)
    {
        // The colour passed in is stored on the event, so a direct call also changes the event's
        // fadeColor.
        fadeColor = theFadeColor;

        Phoenix.Ui.IInterfaceManager phoenixApp = (Phoenix.Ui.IInterfaceManager)LogicManager.InterfaceManager;

        // Fade in wins when both flags are set. Nothing happens when neither flag is set or when
        // there is no interface manager.
        if (phoenixApp != null && fadeSceneIn == true)
        {
            phoenixApp.ScreenFader.FadeIn(fadeColor, fadeInTime);
        }
        else if (phoenixApp != null && fadeSceneOut == true)
        {
            phoenixApp.ScreenFader.FadeOut(fadeColor, fadeOutTime);
        }

    }

   
    public override void Stop()
    {
        base.Stop();
    } // End Stop


   
}
