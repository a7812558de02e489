using UnityEngine;

public class HintPageRevealAnswerEvent : GameEvent
{
    /// <summary>
    /// The uuid.
    /// </summary>
    public string Uuid;
    
    /// <summary>
    /// The play.
    /// </summary>
    public override void Play()
    {
        // A resume after a pause reveals nothing more.
        if (!this.isPaused)
            PosScript.RevealAnswer(this.Uuid);
        base.Play();
    }
}
