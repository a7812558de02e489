using System;

/// <summary>
/// Marks a node that lives as a component on a scene object rather than inside the compiled
/// diagram; Phoenix.Script.Context.Init finds or adds the component and connects its events.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodeBindAsComponent : Attribute
{
}
