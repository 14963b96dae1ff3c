/*
 * Button for the player who is the callback user in the glory callback activity, shown only while
 * the activity runs and IsCallbackUser holds. It refreshes on the same triggers as the callback
 * button and writes the payload's return label each second while active. Clicking opens the return
 * dialog after fetching user data.
 */
using DB;
using UnityEngine;

public class PrestigeReturnHud : MonoBehaviour, SimpleContainer.IElement
{
    /// <summary>
    /// 按钮特效
    /// </summary>
    [SerializeField] GameObject _rootEffect;

    [SerializeField] GameObject _rootRedTip;

    /// <summary>
    /// 按钮图标
    /// </summary>
    [SerializeField] UISprite _icon;

    /// <summary>
    /// 剩余时间
    /// </summary>
    [SerializeField] UILabel _leftTime;

    #region SimpleContainer.IElement

    public GameObject Go
    {
        get
        {
            return base.gameObject;
        }
    }

    public void Init()
    {
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        GloryCallbackActivityPayload.Instance.OnActivityDataChanged += OnCallbackActivityChanged;
        Oscillator.Instance.secondEvent += OnSecondTick;
        UpdateUI();
    }

    public void Dispose()
    {
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        GloryCallbackActivityPayload.Instance.OnActivityDataChanged -= OnCallbackActivityChanged;
        Oscillator.Instance.secondEvent -= OnSecondTick;
    }

    public bool Visible
    {
        get
        {
            return base.gameObject.activeInHierarchy;
        }
    }

    #endregion

    #region

    private void OnSecondTick(int delta)
    {
        // Skips the label while the button is switched off; the subscription itself stays alive.
        if (this.gameObject.activeSelf)
        {
            _leftTime.text = GloryCallbackActivityPayload.Instance.ReturnButtonLabel;
        }
    }

    private void OnUserDataChanged(long id)
    {
        if (id == PlayerData.inst.uid)
        {
            UpdateUI();
        }
    }

    private void OnCallbackActivityChanged()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Reset to hidden first so each call rebuilds the whole state; SimpleContainer's polling
        // sees only the final active state.
        this.gameObject.SetActive(false);
        _rootRedTip.SetActive(false);
        _rootEffect.SetActive(false);

        if (GloryCallbackActivityPayload.Instance.IsRunning())
        {
            // The red tip shows for a pending gift or lord-title tip and the effect once
            // HaveActived is true; both are set whenever CallbackUser exists, even if the button
            // ends up hidden.
            var callbackUser = GloryCallbackActivityPayload.Instance.CallbackUser;
            if (callbackUser != null)
            {
                _rootRedTip.SetActive(callbackUser.NeedShowGiftTip() || callbackUser.NeedShowLordTitleTip());

                if (_icon != null)
                    _icon.spriteName = GloryCallbackActivityPayload.Instance.ReturnButtonIcon;

                _rootEffect.SetActive(callbackUser.HaveActived());
            }

            // The button itself appears only for the callback user, the reverse of the callback
            // HUD's condition.
            if (GloryCallbackActivityPayload.Instance.IsCallbackUser())
            {
                this.gameObject.SetActive(true);
                if (_icon != null)
                    _icon.spriteName = GloryCallbackActivityPayload.Instance.ReturnButtonIcon;
            }
        }
    }

    public void OnButtonPrestigeReturnClicked()
    {
        // OperationTrace
        OperationTrace.TraceClick(ClickArea.PrestigeReturn);

        if (GloryCallbackActivityPayload.Instance.IsRunning())
        {
            // Requires both a running activity and CanOpen(true); the dialog is opened inside the
            // FetchUserData callback.
            if (GloryCallbackActivityPayload.Instance.CanOpen(true))
            {
                GloryCallbackActivityPayload.Instance.FetchUserData(() => {
                    UI.UIManager.inst.OpenDlg("Callback/PrestigeReturnDlg");
                });
            }
        }
    }
    #endregion
}
