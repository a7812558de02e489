/*
 * Sets an object's local scale when the event plays, either at once or by interpolating from its
 * current scale to finalScale over the event's duration. Play resolves and records the start;
 * UpdateState then advances the scale each frame until Stop.
 */
using UnityEngine;

public class ScaleGameObjectEvent : GameEvent
{
    public bool muteEvent;

    public GameObject gameObj;

    public string gameObjectName;

    public Vector3 finalScale;

    private Vector3 startScale;

    private float currentTime;

    private float totalTime;

    private bool gameObjectFound;

    public bool isInstant = true;

    public override void Reload()
    {
        // Keeps the stored name matching the assigned object, so Play's name lookup can find it
        // when the reference is lost.
        if (gameObj && gameObj.name != gameObjectName)
        {
            gameObjectName = gameObj.name;
        }
    }

    public override void Play()
    {
        if (!muteEvent)
        {
            if (!gameObj && GameObject.Find(gameObjectName) != null)
            {
                gameObj = GameObject.Find(gameObjectName);
            }
            if (gameObj != null)
            {
                if (isInstant)
                {
                    gameObj.transform.localScale = finalScale;
                }
                else
                {
                    currentTime = 0f;
                    totalTime = (float)duration.TotalSeconds;
                    startScale = gameObj.transform.localScale;
                    // Only the gradual path sets this flag, so UpdateState does nothing for
                    // instant, muted or unfound objects.
                    gameObjectFound = true;
                }
            }
        }
        base.Play();
    }

    public override void UpdateState()
    {
        if (gameObjectFound)
        {
            currentTime += Time.deltaTime;
            // Lerp clamps the fraction to 1, so at 3 s into a 2 s duration the scale stays at
            // finalScale.
            Vector3 localScale = Vector3.Lerp(startScale, finalScale, currentTime / totalTime);
            gameObj.transform.localScale = localScale;
        }
    }

    public override void Stop()
    {
        gameObjectFound = false;
        base.Stop();
    }
}
