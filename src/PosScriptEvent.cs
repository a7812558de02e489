/// <summary>
/// Marks the nodes that start a flow of their own: a compiled diagram subscribes to their events
/// (such as Out) instead of calling them.
/// </summary>
public interface PosScriptEvent
{
}
