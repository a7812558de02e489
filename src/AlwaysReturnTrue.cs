using System;

/// <summary>
/// Marks a node's output that is always true, so the compiled diagram always follows it.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AlwaysReturnTrue : Attribute
{
}
