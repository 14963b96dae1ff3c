/*
 * One page-indicator dot that shows either its active or its inactive child, never both.
 */
using UnityEngine;

public class HelpSeriesPointSlot : TemplateBaseUI
{
    [SerializeField] private Transform _transActive;
    [SerializeField] private Transform _transInactive;

    public void SetState(bool active)
    {
        _transActive.gameObject.SetActive(active);
        _transInactive.gameObject.SetActive(!active);
    }
}
