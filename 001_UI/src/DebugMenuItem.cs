/*
 * Shows a name on a label and runs the action given with it when OnClicked is called; SetData
 * supplies both.
 */
using UnityEngine;
using System;

public class DebugMenuItem : MonoBehaviour
{
    [SerializeField] 
    private UILabel _labelName;
    private Action _clickCallback;

    public void SetData(string name, Action clickCallback)
    {
        _labelName.text = name;
        _clickCallback = clickCallback;
    }

    public void OnClicked()
    {
        // Calls before SetData, or after SetData with a null callback, do nothing.
        if (_clickCallback != null)
        {
            _clickCallback();
        }
    }
}
