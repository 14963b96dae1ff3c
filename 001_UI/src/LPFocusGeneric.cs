using UnityEngine;

/// <summary>Link to any object on screen by its path (targetName): points the hint at it.</summary>
public class LPFocusGeneric : LPBase
{
    public string targetName;

    public override void Execute(LinkerHub hub)
    {
        GameObject target = string.IsNullOrEmpty(targetName) ? null : GameObject.Find(targetName);
        if (target != null)
            hub.MountHint(target.transform);
    }
}
