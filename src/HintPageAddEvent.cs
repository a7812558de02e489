using UnityEngine;

/// <summary>
/// Adds a hint page when the event starts; BagIndex defaults to 1.
/// </summary>
public class HintPageAddEvent : GameEvent
{
    /// <summary>
    /// The uuid.
    /// </summary>
    public string Uuid;

    /// <summary>
    /// The total answers.
    /// </summary>
    public int TotalAnswers;

    /// <summary>
    /// The total revealed answers.
    /// </summary>
    public int TotalRevealedAnswers;

    /// <summary>
    /// The bag index.
    /// </summary>
    public int BagIndex = 1;

    /// <summary>
    /// The play.
    /// </summary>
    public override void Play()
    {
        // This runs on every Play, including a resume after pause.
        PosScript.AddHintPage(this.Uuid, this.TotalAnswers, this.TotalRevealedAnswers, this.BagIndex, true);
        base.Play();
    }
}
