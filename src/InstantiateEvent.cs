using UnityEngine;
using Phoenix;
using Phoenix.Ui;

/// <summary>
/// Spawns an inventory zoom prefab from Resources when its sequence plays, unless muted.
/// </summary>
public class InstantiateEvent : GameEvent
{
    public bool muteEvent = false;
    public string nameOfObject;
    
    private GameObject instanceObject;

    public void Start()
    {
       
    
    }


    public override void Play()
    {
        if (!muteEvent && !isPaused)
        {
            // The clone is renamed without the "(Clone)" suffix Unity adds, so lookups by
            // nameOfObject find it.
            instanceObject = Instantiate(Resources.Load("Prefabs/InventoryZooms/"+nameOfObject)) as GameObject;
            instanceObject.name = nameOfObject;
            
        }

        base.Play();

    }

   
    public void OnGUI()
    {
    }

     // Called every frame while the event is active, but not on the same
    // frame that Begin() gets called.
    public override void UpdateState()
    {
    }

     // Called when the event is completed. This hook would be
    // an analogous to PausableMonoBehaviour's Pause() than Stop() or OnDisable().
    public override void Stop()
    {
        base.Stop();
    }
}
