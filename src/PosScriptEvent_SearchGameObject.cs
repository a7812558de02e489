using UnityEngine;

/// <summary>
/// This equivalent to a mouseover event.
/// </summary>
[NodePath("Events")]
[FriendlyName("Mouse Hovering Search", "Fires the appropriate event when the user is hovering over a GameObject.")]
[NodeBindAsComponent]
public class PosScriptEvent_SearchGameObject : PosScriptEvent_HoverGameObject
{
    /// <summary>
    /// Same hover event, with the magnifying glass pointer.
    /// </summary>
    void Start()
    {
        pointerName = "PointerMagnifyingGlass";
    }
}
