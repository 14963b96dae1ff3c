using UnityEngine;

/// <summary>
/// Draws the renderers below it just in front of or just behind the target widget.
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
    public enum RenderType
    {
        FRONT,
        BACK,
    }

    public UIWidget m_target;
    public RenderType m_type = RenderType.FRONT;

    private int _lastQueue;

    void LateUpdate()
    {
        if (m_target == null || m_target.drawCall == null)
            return;
        int queue = m_target.drawCall.renderQueue + (m_type == RenderType.FRONT ? 1 : -1);
        if (queue == _lastQueue)
            return;
        _lastQueue = queue;
        foreach (var r in GetComponentsInChildren<Renderer>(true))
            r.sharedMaterial.renderQueue = queue;
    }
}
