/*
 * Shows a chest's name and its rewards as icons. On claim it closes itself and then runs the
 * caller's handler. OnCreate wires the button once, OnShow rebuilds the icons from the Parameter
 * on every opening, and OnClose clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// What a chest holds: one icon a reward (item icon, count) under the chest's name; the claim button
/// closes the popup and hands over to claimHandler.
/// </summary>
public class ChestDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string chestName;
        public List<Reward.RewardsValuePair> chests;
        public Action claimHandler;
    }

    public UILabel chestNameLabel;
    public IconGroup rewards;
    public UIButton claimButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(claimButton.onClick, OnClaimClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or wrong-typed parameter becomes an empty one, so the popup shows no rewards.
        _param = orgParam as Parameter ?? new Parameter();
        chestNameLabel.text = _param.chestName;
        List<IconData> icons = new List<IconData>();
        if (_param.chests != null)
        {
            for (int i = 0; i < _param.chests.Count; i++)
            {
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(_param.chests[i].internalID);
                // An id without item config still gets an icon, with an empty image path; a value
                // of 5 reads "x5".
                IconData data = new IconData(item == null ? string.Empty : item.ImagePath, "x" + _param.chests[i].value);
                data.Data = _param.chests[i].internalID;
                icons.Add(data);
            }
        }
        rewards.CreateIcon(icons);
    }

    public override void OnClose(UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        rewards.Clear();
    }

    public void OnClaimClick()
    {
        // The handler is read before closing and called after, so it runs with the popup already
        // gone.
        Action handler = _param != null ? _param.claimHandler : null;
        UIManager.inst.ClosePopup(ID);
        if (handler != null)
            handler();
    }
}
