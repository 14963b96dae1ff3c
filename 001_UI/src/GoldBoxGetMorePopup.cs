/*
 * Popup showing ways to get more of the gold box activity item. It shows the item icon and quality
 * frame in two places, the count of draws taken, and buy buttons for the item's package and
 * alliance package. A list has one go-to row per entry configured for the "gold_box" activity key.
 * OnShow loads the item info before UpdateUI uses it, and OnHide disposes the row list.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class GoldBoxGetMorePopup : Popup
{
    [SerializeField]
    private UITexture _texTopItem;
    [SerializeField]
    private UITexture _texTopFrame;
    [SerializeField]
    private UITexture _texBottomItem;
    [SerializeField]
    private UITexture _texBottomFrame;
    [SerializeField]
    private UILabel _labelClaimedCount;
    [SerializeField]
    private UIComponentList _gotoComponentList;

    private List<ConfigSpecialItemDropGroup.GoTo> _gotoList;
    private ItemStaticInfo _itemInfo;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        var itemID = ActivityManager.Instance.goldBoxActivityData.itemId;
        _itemInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
        // SetGoTo reads _gotoList, which UpdateUI fills just before passing its count to SetData.
        _gotoComponentList.Initialize(SetGoTo);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        _gotoComponentList.Dispose();
    }

    public void OnCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnBuyClicked()
    {
        IAPPackageDialog.ShowThis(_itemInfo.iapID);
    }

    public void OnBuyAllianceClicked()
    {
        IAPPackageDialog.ShowThis(_itemInfo.allianceiapID);
    }

    private void UpdateUI()
    {
        var activityKey = "gold_box";
        _gotoList = ConfigManager.inst.DB_SpecialItemDropGroup.GetGoToTypeByActivityKey(activityKey);
        _gotoComponentList.SetData(_gotoList.Count, true);
        var data = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
        // The draw count comes from the player's gold box data, read fresh each time the popup is
        // shown.
        _labelClaimedCount.text = Utils.XLAT("event_gold_chest_draws_taken", "0", data.num);
        BuilderFactory.Instance.HandyBuild(_texTopItem, _itemInfo.ImagePath, null, true, true);
        BuilderFactory.Instance.HandyBuild(_texBottomItem, _itemInfo.ImagePath, null, true, true);
        BuilderFactory.Instance.HandyBuild(_texTopFrame, _itemInfo.QualityImagePath, null, true, true);
        BuilderFactory.Instance.HandyBuild(_texBottomFrame, _itemInfo.QualityImagePath, null, true, true);
    }

    /// <summary>
    /// Maps a row index to the matching entry of _gotoList and hands it to that row's component.
    /// </summary>
    private void SetGoTo(int index, GameObject go)
    {
        var component = go.GetComponent<GoldBoxGetMoreGoToComponent>();
        var gotoType = _gotoList[index];
        component.SetData(gotoType);
    }
}
