using UnityEngine;

/// <summary>
/// 用做识别每个Slot的功能脚本
/// </summary>
public class SecretTerritoryLayer : MonoBehaviour
{
    /// <summary>
    /// 层数
    /// </summary>
    public int layer;

    //========================  public property ========================
    [HideInInspector]
    public Vector3 LayerPosition { get { return transform.localPosition; } }
}
