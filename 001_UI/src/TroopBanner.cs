using UnityEngine;

/// <summary>
/// The banner over a marching troop: the text of who marches where.
/// </summary>
public class TroopBanner : MonoBehaviour
{
    public U2DTextMesh info;
}
