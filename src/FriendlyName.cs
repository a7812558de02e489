using System;

/// <summary>
/// The name (and optional description) shown in the visual-script editor for a node, one of its
/// input methods or one of their parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Parameter)]
public class FriendlyName : Attribute
{
	private readonly string name;
	private readonly string description;

	public FriendlyName(string name)
		: this(name, null)
	{
	}

	public FriendlyName(string name, string description)
	{
		this.name = name;
		this.description = description;
	}
}
