using UnityEngine;

/// <summary>
/// The march screen's reinforcement check; Reset puts it back closed.
/// </summary>
public class ReinforceAllocPopup : MonoBehaviour
{
    public void Reset()
    {
        gameObject.SetActive(false);
    }
}
