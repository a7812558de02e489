using UnityEngine;

/// <summary>
/// This equivalent to a mouseover event.
/// </summary>
[NodePath("Events")]
[FriendlyName("Mouse Hovering Exit", "Fires the appropriate event when the user is hovering over a GameObject.")]
[NodeBindAsComponent]
public class PosScriptEvent_ExitGameObject : PosScriptEvent_HoverGameObject
{
    /// <summary>
    /// Same hover event, with the exit pointer.
    /// </summary>
    void Start()
    {
        pointerName = "PointerExit";
    }
}
