using UnityEngine;

public class HintPageRemoveEvent : GameEvent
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
        PosScript.RemoveHintPage(this.Uuid);
        base.Play();
    }
}
