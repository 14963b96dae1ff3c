/*
 * Points a hint at a control inside the dialog named by Param1 and ends the step when that control
 * is clicked or the windows are cleared. If the dialog is not open yet, it is requested through
 * LinkerHub. OnProcess then polls each second until the dialog exists. When it does, OnProcess
 * finds the child named Param2, mounts the hint and hooks the click. DiposeExtraData removes the
 * timer and window-clear subscriptions.
 */
using UnityEngine;
using UI;

public class TinyAssistantUITask : TinyAssistantTask
{
    public TinyAssistantUITask() : base() { }
    UIButton _button = null;
    EventDelegate _handler;

    protected override string LinkHubClassName()
    {
        return "LPDialog";
    }

    protected override void ExecuteDefault()
    {
        LPDialog data = new LPDialog();
        data.dType = Data.Param1;
        if (!UIManager.inst.IsDlgExist(Data.Param1))
        {
            if (data != null)
            {
                LinkerPara para = new LinkerPara();
                para.classname = LinkHubClassName();
                para.content = Utils.Object2Json(data);
                LinkerHub.Instance.Distribute(Utils.Object2Json(para));
            }

            // The requested dialog may not exist yet, so OnProcess retries each second. It
            // unsubscribes only once the dialog exists and Param2 is non-empty.
            Oscillator.Instance.secondEvent += OnProcess;
        }
        else
        {
            // The dialog is already open, so one immediate attempt is made. If it finds nothing,
            // only a window clear can end the step.
            OnProcess(0);
        }

        UIManager.inst.OnWindowClear += OnWindowClear;
    }

    void OnWindowClear()
    {
        this.Finish();
    }

    void OnProcess(int time)
    {
        if (UIManager.inst.IsDlgExist(Data.Param1) && !string.IsNullOrEmpty(Data.Param2))
        {
            Oscillator.Instance.secondEvent -= OnProcess;

            Dialog dlg = UIManager.inst.GetDlg<Dialog>(Data.Param1);
            if (dlg != null)
            {
                GameObject target = Utils.FindChild(dlg.gameObject, Data.Param2);
                if (target != null)
                {
                    LinkerHub.Instance.MountHint(target.transform, 0, null);

                    _button = target.GetComponent<UIButton>();
                    if (_button == null)
                    {
                        _button = target.GetComponentInChildren<UIButton>();
                    }

                    if (_button != null && _button.onClick != null)
                    {
                        // One delegate instance is reused so Contains can detect it. Repeated
                        // OnProcess calls then never register the click twice.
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

    void OnClick()
    {
        this.Finish();
    }

    protected override void DiposeExtraData()
    {
        Oscillator.Instance.secondEvent -= OnProcess;
        UIManager.inst.OnWindowClear -= OnWindowClear;
    }

    protected override LPBase GetLinkHudData()
    {
        LPBase data = null;
        {
            data = new LPDialog() { dType = Data.Param1 };

            // Returning null here means the popup or dialog for Param1 is already shown, so there
            // is nothing to open.
            if (UIManager.inst.IsPopupExist(Data.Param1) || UIManager.inst.IsDlgExist(Data.Param1))
            {
                return null;
            }
        }

        return data;
    }
}
