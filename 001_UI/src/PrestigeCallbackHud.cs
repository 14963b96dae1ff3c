/*
 * HUD button for the glory callback activity as seen by a player who is not the callback user. It
 * rebuilds its visibility, icon, red tip and effect from GloryCallbackActivityPayload whenever the
 * activity data or the local player's user record changes. While shown, it rewrites its label from
 * the activity every second. Clicking fetches user data and opens the main callback dialog inside
 * that fetch's callback.
 */
using DB;
using UnityEngine;

public class PrestigeCallbackHud : MonoBehaviour, SimpleContainer.IElement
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
        // The tick subscription stays alive while the button is hidden, so this check skips label
        // updates when it is off.
        if (this.gameObject.activeSelf)
        {
            if (GloryCallbackActivityPayload.Instance.Activity != null)
            {
                _leftTime.text = GloryCallbackActivityPayload.Instance.Activity.CallbackButtonLabel;
            }
        }
    }

    private void OnUserDataChanged(long id)
    {
        // Changes to other users' records are ignored.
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
        // Everything starts hidden so each call rebuilds the state from scratch; SimpleContainer
        // polls Visible in its Update, so only the final state of this call affects layout.
        this.gameObject.SetActive(false);
        _rootRedTip.SetActive(false);
        _rootEffect.SetActive(false);

        if (GloryCallbackActivityPayload.Instance.IsRunning())
        {
            if (!GloryCallbackActivityPayload.Instance.IsCallbackUser())
            {
                this.gameObject.SetActive(true);

                if(_icon != null)
                    _icon.spriteName = GloryCallbackActivityPayload.Instance.Activity.CallbackButtonIcon;
            }

            // The red tip shows when a gift or call-count tip is pending, and the effect shows
            // when CallNumber is above 0; both are set even when the button itself stays hidden.
            var onlineUser = GloryCallbackActivityPayload.Instance.OnlineUser;
            if(onlineUser!=null)
            {
                _rootRedTip.SetActive(onlineUser.NeedShowGiftTip()|| onlineUser.NeedShowCallNumTip());

                if(_icon != null)
                    _icon.spriteName = GloryCallbackActivityPayload.Instance.Activity.CallbackButtonIcon;

                _rootEffect.SetActive(onlineUser.CallNumber > 0);
            }
        }
    }

    public void OnButtonPrestigeCallbackClicked()
    {
        // OperationTrace
        OperationTrace.TraceClick(ClickArea.PrestigeCallback);

        if (GloryCallbackActivityPayload.Instance.IsRunning())
        {
            // Requires both a running activity and CanOpen(true); the dialog opens inside the
            // FetchUserData callback rather than immediately.
            if(GloryCallbackActivityPayload.Instance.CanOpen(true))
            {
                GloryCallbackActivityPayload.Instance.FetchUserData(() => {
                    UI.UIManager.inst.OpenDlg("Callback/GloryCallbackMainDlg");
                });
            }
        }
    }
    #endregion
}
