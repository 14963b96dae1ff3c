using System;

public enum ENUM_HUDAnchor
{
    Left = 0,
    Right,
    Middle,
    /// <summary>
    /// The second place from the top on the right: the right anchor.
    /// </summary>
    E_TOPRIGHT_SENCOND = Right,
}

/// <summary>
/// Can be applied several times to one class, one per HUD entry.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class HUDDetailAttribute : Attribute
{
    public HUDDetailAttribute(string className_, string prefabName_, ENUM_HUDAnchor anchor_)
    {
        HUDClassName = className_;
        HUDPrefabName = prefabName_;
        HUDAnchor = anchor_;
    }
    public string HUDClassName
    {
        get;
        set;
    }
    public string HUDPrefabName
    {
        get;
        set;
    }
    public ENUM_HUDAnchor HUDAnchor
    {
        get;
        set;
    }
}
