using System;

/// <summary>
/// The description of a build switch of CustomMacros.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class MacrosDescAttribute : Attribute
{
    public string Desc;

    public MacrosDescAttribute(string desc)
    {
        Desc = desc;
    }
}
