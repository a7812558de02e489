/// <summary>
/// Base of the script nodes. A compiled diagram creates its nodes, calls their input methods
/// (In, Add, ...) with the values on their input links, reads their output parameters and
/// properties, and follows the outputs (bool properties and events) to the next nodes.
/// </summary>
public abstract class PosScriptLogic
{
}
