using System;

/// <summary>
/// Marks a static field as a developer setting, shown under its name and group in the debug
/// settings.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DevSettingAttribute : Attribute
{
    public string Name { get; private set; }
    public string Group { get; private set; }
    public string Description { get; private set; }

    public DevSettingAttribute(string name)
    {
        Name = name;
    }

    public DevSettingAttribute(string name, string group, string description)
    {
        Name = name;
        Group = group;
        Description = description;
    }
}
