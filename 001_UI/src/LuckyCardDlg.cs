/*
 * Dialog for the lucky card activity. OnShow asks the manager to sync server data, subscribes to
 * the sync, start and reset replies, the per-second tick and item changes, and draws the panel;
 * OnHide removes the same handlers and hides the card view. Button clicks forward to
 * LuckyCardManager, and each server reply redraws both the card view and the main panel.
 * UpdateMainUI sets the button states, texts and reset cost color, and UpdateProp shows the prop
 * icon and count.
 */
using UnityEngine;
using DB;
using UI;

public class LuckyCardDlg : Dialog
{
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UITexture _textureProp;
    [SerializeField]
    private UILabel _labelPropCount;
    [SerializeField]
    private UILabel _labelDescription;
    [SerializeField]
    private UILabel _labelLeftTime;

    [SerializeField]
    private UIButton _buttonResetFree;
    [SerializeField]
    private UIButton _buttonReset;
    [SerializeField]
    private UIButton _buttonStart;

    [SerializeField]
    private UITexture _textureReset;
    [SerializeField]
    private UILabel _labelResetPropNeed;
    [SerializeField]
    private UILabel _labelResetFree;

    [SerializeField]
    private UIGrid _buttonGrid;

    [SerializeField]
    private LuckyCardView _cardView;

    [SerializeField]
    private Animator _animatorStart;

    /// <summary>
    /// Captured in OnInit so the reset cost label can return from red to its prefab color.
    /// </summary>
    private Color _originColor;

    public override void OnInit(UIControler.UIParameter orgParam)
    {
        base.OnInit(orgParam);

        // The flip animation stays off until a start reply, so it does not play on opening.
        _animatorStart.enabled = false;

        _originColor = _labelResetPropNeed.color;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The panel is drawn from current manager data now, and again when the getUserData reply
        // arrives.
        LuckyCardManager.Instance.SyncServerData();

        AddEventHandler();
        UpdateMainUI();

        // Fills the time label at once instead of waiting for the first tick.
        OnSecond(0);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        _cardView.Hide();

        RemoveEventHandler();

        _animatorStart.enabled = false;
    }

    public void OnStartClick()
    {
        LuckyCardManager.Instance.Start();
    }

    public void OnResetClick()
    {
        // Short on props with no free reset offers a way to get more. Example: PropCount 3 and
        // ResetPropCountNeed 5 with no free reset goes to ConfirmGetMore.
        if (LuckyCardManager.Instance.PropCount < LuckyCardManager.Instance.ResetPropCountNeed &&
            !LuckyCardManager.Instance.IsResetFree)
        {
            LuckyCardManager.Instance.ConfirmGetMore();
            return;
        }

        IapLuckyCardData activityData = DBManager.inst.DB_IapLuckyCard.Get();
        // A started or ended activity asks for confirmation in a popup; missing data or an
        // unstarted activity resets at once.
        if (activityData != null && activityData.State != IapLuckyCardData.ActivityState.UNSTART)
        {
            UIManager.inst.OpenPopup("LuckyCard/LuckyCardResetPopup",
            new LuckyCardResetPopup.Parameter { OnResetCallback = OnResetCallback });
        }
        else
        {
            OnResetCallback();
        }
    }

    public void OnHistoryClick()
    {
        IapLuckyCardData activityData = DBManager.inst.DB_IapLuckyCard.Get();
        if (activityData != null)
        {
            LuckyCardManager.Instance.ShowHistory(false, activityData.TmpPoolData);
        }
    }

    public void OnGetMoreClick()
    {
        Utils.ShowIAPStore();
    }

    /// <summary>
    /// Sends the reset request; the overload taking an object handles the server's reset reply and
    /// is the one bound in AddEventHandler.
    /// </summary>
    private void OnResetCallback()
    {
        LuckyCardManager.Instance.Reset();
    }

    private void OnDataSyncCallback(object data)
    {
        UpdateUI();
        UpdateMainUI();
    }

    private void OnStartCallback(object data)
    {
        UpdateUI();
        UpdateMainUI();

        _animatorStart.enabled = true;
        // Layer -1 and normalized time 0 restart the flip animation from its start on each start
        // reply.
        _animatorStart.Play("ani_fx_ui_fanpai_001", -1, 0f);
    }

    private void OnResetCallback(object data)
    {
        UpdateUI();
        UpdateMainUI();
    }

    private void OnSecond(int time)
    {
        // Negative once EndTime has passed.
        long leftTime = LuckyCardManager.Instance.EndTime - NetServerTime.inst.ServerTimestamp;
        _labelLeftTime.text = Utils.XLAT("fate_casino_remaining_time", "0", Utils.FormatTime(leftTime, true, false, true));

        // Above 1800 (30 * 60) the time shows green; at 1800 or less, including negative values,
        // red.
        if(leftTime > 30 * 60)
        {
            _labelLeftTime.color = ColorConstant.Green;
        }
        else
        {
            _labelLeftTime.color = ColorConstant.Red;
        }
    }

    private void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("IapLuckyCard:getUserData").AddEvent(OnDataSyncCallback);
        MessageHub.inst.GetPortByAction("IapLuckyCard:start").AddEvent(OnStartCallback);
        MessageHub.inst.GetPortByAction("IapLuckyCard:reset").AddEvent(OnResetCallback);

        Oscillator.Instance.secondEvent += OnSecond;
        // Item changes refresh only the prop icon and count; the reset cost color is updated in
        // UpdateMainUI.
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
    }

    private void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("IapLuckyCard:getUserData").RemoveEvent(OnDataSyncCallback);
        MessageHub.inst.GetPortByAction("IapLuckyCard:start").RemoveEvent(OnStartCallback);
        MessageHub.inst.GetPortByAction("IapLuckyCard:reset").RemoveEvent(OnResetCallback);

        Oscillator.Instance.secondEvent -= OnSecond;
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
    }

    private void OnItemDataChanged(long itemId)
    {
        UpdateProp();
    }

    private void UpdateUI()
    {
        _cardView.Show();
    }

    private void UpdateMainUI()
    {
        // Exactly one of the paid and free reset buttons is shown.
        NGUITools.SetActive(_buttonReset.gameObject, !LuckyCardManager.Instance.IsResetFree);
        NGUITools.SetActive(_buttonResetFree.gameObject, LuckyCardManager.Instance.IsResetFree);

        // Hidden by default and shown only for UNSTART; started, ended or missing data keep it
        // hidden.
        NGUITools.SetActive(_buttonStart.gameObject, false);

        IapLuckyCardData activityData = DBManager.inst.DB_IapLuckyCard.Get();
        if (activityData != null)
        {
            switch (activityData.State)
            {
                case IapLuckyCardData.ActivityState.UNSTART:
                    {
                        NGUITools.SetActive(_buttonStart.gameObject, true);
                    }
                    break;
                case IapLuckyCardData.ActivityState.STARTED:
                    {
                    }
                    break;
                case IapLuckyCardData.ActivityState.END:
                    {
                    }
                    break;
            }
        }

        // Repositioned after the toggles so the visible buttons close up.
        _buttonGrid.Reposition();

        _labelTitle.text = Utils.XLAT("fate_casino_title");
        _labelDescription.text = Utils.XLAT("fate_casino_description");

        long propCountNeed = LuckyCardManager.Instance.ResetPropCountNeed;
        _labelResetPropNeed.text = Utils.FormatThousands(propCountNeed.ToString());
        // Gives the reset text followed by the remaining free reset count in parentheses.
        _labelResetFree.text = string.Format("{0}({1})",
            Utils.XLAT("id_uppercase_reset"),
            Utils.XLAT("fate_casino_reset_free_times", "0", LuckyCardManager.Instance.LeftFreeResetTimes));

        // Red marks a cost the player cannot pay yet.
        if (LuckyCardManager.Instance.PropCount < propCountNeed)
        {
            _labelResetPropNeed.color = ColorConstant.Red;
        }
        else
        {
            _labelResetPropNeed.color = _originColor;
        }

        UpdateProp();
    }

    private void UpdateProp()
    {
        ItemStaticInfo itemInfo = LuckyCardManager.Instance.PropItemInfo;
        if (itemInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(_textureProp, itemInfo.ImagePath, null, true);
            BuilderFactory.Instance.HandyBuild(_textureReset, itemInfo.ImagePath, null, true);
            _labelPropCount.text = Utils.FormatThousands(LuckyCardManager.Instance.PropCount.ToString());
        }
        else
        {
            // Without item info the prop texture and count are cleared; the reset texture keeps
            // its last image.
            _textureProp.mainTexture = null;
            _labelPropCount.text = string.Empty;
        }
    }
}
