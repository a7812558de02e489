using System;

/// <summary>
/// The folder a script node is listed under in the visual-script editor, such as "Meta/GUI".
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class NodePath : Attribute
{
	private readonly string path;

	public NodePath(string path)
	{
		this.path = path;
	}
}
