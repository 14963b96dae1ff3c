using UnityEngine;

/// <summary>
/// The march screen's choice of a rally's gathering time, without the super rally option.
/// </summary>
public class RallyAllocTimePopupWithoutSuperRally : MonoBehaviour
{
}
