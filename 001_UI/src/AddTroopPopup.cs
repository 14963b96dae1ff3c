using UnityEngine;

/// <summary>
/// The march screen's popup for adding troops to a march already out.
/// </summary>
public class AddTroopPopup : MonoBehaviour
{
    public class Parameter
    {
    }
}
