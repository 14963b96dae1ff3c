using UnityEngine;

/// <summary>
/// The view of an alliance building on the map (its prefab's controller). Views are pooled, so a
/// view taken for a new use is Reset: the building shows finished, without the construction
/// scaffold, workers and dust of a building under way.
/// </summary>
public class AllianceBuildingController : MonoBehaviour
{
    public Transform m_Scaffold;
    public Transform m_Workers;
    public GameObject m_Dust;

    public virtual void Reset()
    {
        if (m_Scaffold != null)
            m_Scaffold.gameObject.SetActive(false);
        if (m_Workers != null)
            m_Workers.gameObject.SetActive(false);
        if (m_Dust != null)
            m_Dust.SetActive(false);
    }
}
