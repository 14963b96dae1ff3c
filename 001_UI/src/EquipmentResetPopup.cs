/*
 * Confirms a reset of an equipment's polish properties and shows the gold and item amounts passed
 * in. OnOpen reads the Parameter, subscribes to the "equipRefine:reset" port and fills the labels.
 * The reset button only sends the request; the popup stays open until the server reply reaches
 * OnResetCallback, which closes it and shows a toast. OnClose unsubscribes, so replies after
 * closing no longer reach this popup.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;


public class EquipmentResetPopup : Popup
{
    /// <summary>
    /// equipmentID is the config key used for the name, equipmentItemID goes in the request, and
    /// itemID, itemCount and gold only fill the display slots.
    /// </summary>
    public class Parameter : PopupParameter
    {
        public long equipmentID;
        public long equipmentItemID;
        public long itemID;
        public int itemCount;
        public int gold;
    }

    public UILabel _tip;
    public UITexture _itemImage;
    public UITexture _itemFrame;
    public UILabel _itemName;
    public UILabel _itemCount;
    public UILabel _goldCount;

    private Parameter _parameter;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        // Any other parameter type leaves _parameter null.
        _parameter = orgParam as Parameter;
        AddEventHandler();
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();
    }

    void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("equipRefine:reset").AddEvent(OnResetCallback);
    }

    void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("equipRefine:reset").RemoveEvent(OnResetCallback);
    }

    void OnResetCallback(object obj)
    {
        // The reply content is not read; any reply on this port closes the popup.
        OnCloseBtnClicked();
        UIManager.inst.toast.Show(Utils.XLAT("toast_enchantment_effect_reset"));
    }

    void UpdateUI()
    {
        long itemID = _parameter.equipmentID;
        // Stays empty when the equipment is missing from config, so the tip is shown with a blank
        // name.
        string name = string.Empty;
        ConfigEquipmentMainInfo equipmentMainInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(itemID);
        if (equipmentMainInfo != null)
        {
            name = equipmentMainInfo.LocName;
        }
        //洗练重置提示：即将【装备名字】的洗练属性重置为进入游戏获得的属性效果
        Dictionary<string, string> para = new Dictionary<string, string>();
        // Fills the text's placeholder keyed "0" with the equipment name.
        para.Add("0", name);
        //tip
        _tip.text = ScriptLocalization.GetWithPara("enchantment_reset_confirm_description", para, true) + "\n" + Utils.XLAT("enchantment_reset_will_gain");

        //gold
        _goldCount.text = _parameter.gold.ToString();

        //item
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(_parameter.itemID);
        // An unknown item ID leaves image, frame, count and name unchanged.
        if(itemInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(_itemImage, itemInfo.ImagePath);
            Utils.SetItemBackground(_itemFrame, _parameter.itemID);
            _itemCount.text = _parameter.itemCount.ToString();
            _itemName.text = itemInfo.LocName;
        }
    }


    #region UI Event
    public void OnCancelBtnClicked()
    {
        OnCloseBtnClicked();
    }

    public void OnResetBtnClicked()
    {
        Hashtable postData = new Hashtable();

        postData.Add("item_id", _parameter.equipmentItemID);

        // No callback is given; the reply arrives through the port event handled by
        // OnResetCallback.
        MessageHub.inst.GetPortByAction("equipRefine:reset").SendRequest(postData, null);
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
    #endregion

}
