/*
 * Points the assistant hint at a fixed HUD button chosen by the step type, and finishes the task
 * when that button is clicked. GetLinkHudData names the target, finds its UIButton and attaches
 * one shared click handler. DiposeExtraData detaches that handler and unsubscribes the per-second
 * callback. The handler is created once and added only if it is not already present, so repeated
 * calls do not stack it.
 */
using UnityEngine;
using System;
using UI;

public class TinyAssistantHUDTask : TinyAssistantTask
{
    UIButton _button;
    EventDelegate _handler;
    GameObject _go;
    private long flag;

    protected override string LinkHubClassName()
    {
        return "LPFocusButton";
    }

    protected override LPBase GetLinkHudData()
    {
        LPBase data = null;
        LPFocusButton target = new LPFocusButton();
        GameObject go = null;
        UIButton button = null;
        bool needCity = false;
        switch (Data.Type)
        {
            case TinyAssistantProxy.AssistantType.HUD_QUEST:
                target.buttonName = "Quest";
                go = UIManager.inst.publicHUD.mQuestBtn.gameObject;
                
                break;
            case TinyAssistantProxy.AssistantType.HUD_ALLIANCE:
                target.buttonName = "Alliance";
                go = UIManager.inst.publicHUD.mAllianceBtn.gameObject;
                break;
            case TinyAssistantProxy.AssistantType.HUD_SEARCH_MONSTER:
                target.buttonName = "search";
                go = UIManager.inst.publicHUD.mQuickSearchButton.gameObject;
                break;
            case TinyAssistantProxy.AssistantType.HUD_KINGDOM:
                target.buttonName = "Kingdom";
                go = UIManager.inst.publicHUD.mKingdomBtn.gameObject;
                needCity = true;
                break;
            case TinyAssistantProxy.AssistantType.HUD_PLAYER:
                target.buttonName = "hero";
                go = UIManager.inst.publicHUD.heroMiniDlg.gameObject;
                break;
        }

        if(go != null)
        {
            // Only the Kingdom button can be skipped here: when it is inactive and the game is
            // outside city mode, no target is returned.
            if (!go.activeInHierarchy && needCity && GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            {
                return null;
            }
           
            button = go.GetComponent<UIButton>();
            if(button == null)
            {
                // Falls back to a child button when the target object itself carries none.
                button = go.GetComponentInChildren<UIButton>();
            }
        }

        if(button != null)
        {
            if(button.onClick != null)
            {
                _button = button;

                if (_handler == null)
                {
                    _handler = new EventDelegate(OnClick);
                }

                if (!button.onClick.Contains(_handler))
                {
                    button.onClick.Add(_handler);
                }
            }
           
           
        }

        data = target;
        // An unrecognised type leaves buttonName empty, so null is returned even though a target
        // object was created.
        if (string.IsNullOrEmpty(target.buttonName))
        {
            return null;
        }
        return data;
    }


    private void Check()
    {
        Oscillator.Instance.secondEvent += OnProcess;
    }

    void OnProcess(int time)
    {
        flag++;
        if(_go != null && !_go.activeInHierarchy && flag >= 3)
        {
            Oscillator.Instance.secondEvent -= OnProcess;
            Finish();
        }
    }

    /// <summary>
    /// The click handler is removed only if it is still attached. The tick handler is removed
    /// unconditionally, which does nothing if it was never added.
    /// </summary>
    protected override void DiposeExtraData()
    {
        if (_button != null && _handler != null && _button.onClick.Contains(_handler))
        {
            _button.onClick.Remove(_handler);
        }

        Oscillator.Instance.secondEvent -= OnProcess;
    }

    /// <summary>
    /// Any click on the hooked button ends the task.
    /// </summary>
    void OnClick()
    {
        Finish();
    }
}
