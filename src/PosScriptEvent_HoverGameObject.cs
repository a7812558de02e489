/*
 * Raises Out from ClickAction, the hook it overrides from PosClickableObject, so that a compiled
 * diagram subscribed to Out starts its flow there.
 */
using UnityEngine;

/// <summary>
/// This equivalent to a mouseover event.
/// </summary>
[NodePath("Events")]
[FriendlyName("Mouse Hovering", "Fires the appropriate event when the user clicks the hovered GameObject.")]
[NodeBindAsComponent]
public class PosScriptEvent_HoverGameObject : PosClickableObject, PosScriptEvent
{
    #region PosScriptEvent
    public event System.EventHandler Out;
    #endregion // PosScriptEvent

    protected override void ClickAction()
    {
        // Out is null when no diagram has subscribed, and invoking it then would throw, so the
        // call is skipped.
        if (Out != null)
            Out(this, null);
    }
}
