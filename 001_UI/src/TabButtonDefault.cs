/*
 * Default tab button that switches between normal and highlighted roots, and writes the same name
 * to both labels.
 */
using UnityEngine;

public class TabButtonDefault : TabContentPopup.TabButton
{
    [SerializeField] private GameObject _rootNormal             = null;
    [SerializeField] private GameObject _rootHighlight          = null;
    [SerializeField] private UILabel    _labelNameNormal        = null;
    [SerializeField] private UILabel    _labelNameHighlight     = null;

    private bool _selected = false;

    public override void SetSelected(bool selected)
    {
        _selected = selected;

        // Exactly one of the two roots is active at a time.
        _rootNormal.SetActive(!_selected);
        _rootHighlight.SetActive(_selected);
    }

    public override void SetName(string name)
    {
        // Both labels get the name, so it does not change when the tab is selected or deselected.
        _labelNameHighlight.text = _labelNameNormal.text = name;
    }
}
