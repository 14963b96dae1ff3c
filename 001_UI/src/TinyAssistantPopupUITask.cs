/*
 * Opens the popup named by Param1 after a one-tick wait, then polls each second for the child
 * named Param2 inside it. It mounts the hint on that child and finishes the task when the child's
 * button is clicked. Check runs first and hands off to OnProcess; both hang on the oscillator's
 * second event and are unsubscribed on disposal.
 */
using UnityEngine;
using System;
using UI;

public class TinyAssistantPopupUITask : TinyAssistantTask
{
    UIButton _button;
    EventDelegate _handler;

    /// <summary>
    /// Check counts this down each second; starting at 1 means the first tick already proceeds.
    /// </summary>
    int wait = 1;

    protected override void ExecuteDefault()
    {
        Oscillator.Instance.secondEvent += Check;
    }

    void Check(int time)
    {
        wait--;
        if(wait <= 0)
        {
            if (isDestroy)
            {
                return;
            }

            Oscillator.Instance.secondEvent -= Check;
            LPDialog dialog = new LPDialog();
            dialog.dType = Data.Param1;
            // An existing popup is not reopened. OnProcess is then tried once directly without
            // subscribing, so a child that is missing at that moment leaves no hint.
            if (!UIManager.inst.IsPopupExist2(Data.Param1))
            {
                if (dialog != null)
                {
                    UIManager.inst.OpenPopup(dialog.dType, Data.UIParameter as Popup.PopupParameter);
                }

                Oscillator.Instance.secondEvent += OnProcess;
            }
            else
            {
                OnProcess(0);
            }
        }
    }

    void OnProcess(int time)
    {
        // Polling continues while the popup or child is absent and stops only once the child is
        // found; an empty Param2 never matches.
        if(UIManager.inst.IsPopupExist2(Data.Param1) && !string.IsNullOrEmpty(Data.Param2))
        {
            var popup = UIManager.inst.GetPopup(Data.Param1);
            if(popup != null)
            {
                var go = Utils.FindChild(popup.gameObject, Data.Param2);
                if(go != null)
                {
                    Oscillator.Instance.secondEvent -= OnProcess;
                    LinkerHub.Instance.MountHint(go.transform);
                    _button = go.GetComponent<UIButton>();
                    if(_button == null)
                    {
                        _button = go.GetComponentInChildren<UIButton>();
                    }

                    if(_button != null && _button.onClick != null)
                    {
                        if (_handler == null)
                        {
                            _handler = new EventDelegate(OnClick);
                        }

                        if (!_button.onClick.Contains(_handler))
                        {
                            _button.onClick.Add(_handler);
                        }
                        
                    }
                }
            }
        }
    }

    protected override void DiposeExtraData()
    {
        base.DiposeExtraData();
        Oscillator.Instance.secondEvent -= Check;
        Oscillator.Instance.secondEvent -= OnProcess;
    }

    void OnClick()
    {
        Finish();
    }
}
