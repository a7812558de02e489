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
        // Runs again on each Play, including a resume.
        PosScript.RevealAnswer(this.Uuid);
        base.Play();
    }
}
