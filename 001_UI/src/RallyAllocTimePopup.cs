using UnityEngine;

/// <summary>
/// The march screen's choice of a rally's gathering time, with the super rally option.
/// </summary>
public class RallyAllocTimePopup : MonoBehaviour
{
}
