/*
 * One navigation entry: Initialize stores its index and callback and puts the same text on the
 * active and inactive labels. IsActive shows one of the two widgets and hides the other,
 * OnComponentClick reports the index to the callback, and Height gives the active widget's height,
 * which the bar uses in CenterOn.
 */
using UnityEngine;
using System;

[RequireComponent(typeof (Collider))]
[RequireComponent(typeof (UIEventTrigger))]
public class UINavigationComponent : MonoBehaviour
{
    [SerializeField] private UIWidget _active;
    [SerializeField] private UIWidget _deactive;
    [SerializeField] private UILabel _labelActive;
    [SerializeField] private UILabel _labelDective;
    
    private int _index;
    private Action<int> _action;

    private bool _isActive;
    
    public void Initialize(int index, string content, Action<int> action)
    {
        _index = index;
        _action = action;
        _labelActive.text = content;
        _labelDective.text = content;
    }

    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;
            Utils.SetActive(_active.gameObject, _isActive);
            Utils.SetActive(_deactive.gameObject, !_isActive);
        }
    }

    public int Height
    {
        get
        {
            return _active.height;
        }
    }
    
    public void OnComponentClick()
    {
        if (_action != null)
        {
            _action(_index);
        }
    }
}
