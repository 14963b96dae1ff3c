/*
 * Wall building controller that adds a wall-defense button to the building's action buttons, finds
 * a descendant named "Crack" after each level change, and never reports itself as idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingControllerWall : BuildingControllerNew 
{
    public Transform crack = null;
	public override void AddActionButton(ref List<CityCircleBtnPara> ftl)
	{
		base.AddActionButton(ref ftl);
        var b = new CityCircleBtnPara(AtlasType.Gui_2, "icon_defend", "id_wall_defense", new EventDelegate(new EventDelegate.Callback(CitadelSystem.inst.OnWallDefensePressed)));
		ftl.Add(b);	
	}

    public override void SetLevel(long value, bool loadanim = true)
    {
        base.SetLevel(value, loadanim);
        // find crack
        crack = FindGameObject(this.transform, "Crack");
    }

    /// <summary>
    /// Depth-first, pre-order search: the root is checked before its children, so the first match
    /// in child order wins. It returns null when no transform in the subtree has the name.
    /// </summary>
    private static Transform FindGameObject(Transform root, string name)
    {
        if (root.gameObject.name == name) return root;

        int n = root.childCount;
        for(int i = 0; i < n; i ++)
        {
            var c = root.GetChild(i);
            var g = FindGameObject(c, name);
            if (g != null) return g;
        }
        return null;
    }

    /// <summary>
    /// Always false, so the idle-hint scan in BuildingHintManager never picks the wall.
    /// </summary>
    public override bool IsIdleState()
    {
        return false;
    }
}
