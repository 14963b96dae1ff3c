using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The base of the mail and report popups: opened with a Parameter holding the mail (an
/// AbstractMailEntry) and its record (hashtable), it keeps both (param/dtm, maildata), shows the
/// mail's subject and time, lists its attachment, collects it and moves the map to a place the
/// report names.
/// </summary>
public class BaseReportPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public Hashtable hashtable;
        public AbstractMailEntry mail;
    }

    public UILabel title;
    public UITexture headerTexture;
    public UILabel coordinate;
    public UILabel time;

    protected Parameter param;
    protected AbstractMailEntry maildata;
    protected long mailtime;
    protected bool canShare;
    /// <summary>Set by a report laid out its own way (no resource rows).</summary>
    protected bool CustomStyle;
    protected bool _isExpedition;

    protected Parameter dtm
    {
        get { return param; }
    }

    public virtual string Type
    {
        get { return popupPath; }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        param = orgParam as Parameter;
        if (param == null)
            return;
        if (param.mail == null)
        {
            param.mail = new AbstractMailEntry();
            param.mail.ApplyData(param.hashtable);
        }
        if (param.hashtable == null)
            param.hashtable = param.mail.data;
        maildata = param.mail;
        mailtime = maildata.time;
        CustomStyle = false;
        if (title != null)
            title.text = Utils.XLAT(maildata.subject);
        if (time != null)
            time.text = Utils.FormatTimeForMail(mailtime);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    /// <summary>
    /// The attachment's items as icons (picture, name and count); null when the mail has none.
    /// </summary>
    protected IconListComponentData AnalyzeCollectedRewards()
    {
        var icons = new List<IconData>();
        foreach (var pair in GetAttachmentItems())
        {
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(pair.Key);
            var icon = new IconData(info != null ? info.ImagePath : null, new string[] { info != null ? info.LocName : pair.Key.ToString(), "x" + pair.Value });
            icon.Data = pair.Key;
            icons.Add(icon);
        }
        return icons.Count > 0 ? new IconListComponentData(icons) : null;
    }

    /// <summary>
    /// Plays the collection of the attachment's items, when it can still be collected.
    /// </summary>
    protected void CollectRewardsBase()
    {
        if (maildata == null || !maildata.CanReceiveAttachment())
            return;
        RewardsCollectionAnimator.Instance.Clear();
        foreach (var pair in GetAttachmentItems())
        {
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(pair.Key);
            var item = new ItemRewardInfo.Data();
            item.icon = info != null ? info.ImagePath : null;
            item.count = pair.Value;
            RewardsCollectionAnimator.Instance.items.Add(item);
        }
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }

    private Dictionary<long, int> GetAttachmentItems()
    {
        var items = new Dictionary<long, int>();
        if (maildata == null || maildata.data["attachment"] == null)
            return items;
        RewardData reward = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<RewardData>(Utils.Object2Json(maildata.data["attachment"]));
        if (reward == null || reward.item == null)
            return items;
        foreach (var kvp in reward.item)
        {
            long itemId = 0;
            DB.DatabaseTools.UpdateData(kvp.Key, ref itemId);
            items[itemId] = kvp.Value;
        }
        return items;
    }

    /// <summary>
    /// Closes the mail screens and moves the map to the place (on the kingdom map when in the city).
    /// </summary>
    protected void GoToTargetPlace(int k, int x, int y)
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode)
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
        }
        PVPSystem.Instance.Map.GotoLocation(new Coordinate(k, x, y));
    }

    /// <summary>
    /// A report goes to the alliance chat: without an alliance the player is told so and
    /// canShare stays false.
    /// </summary>
    public virtual void OnShareBtnClicked()
    {
        canShare = PlayerData.inst.allianceId != 0;
        if (!canShare)
        {
            UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_battle_report_share_no_alliance", true), null, 3f, false);
        }
    }
}
