/*
 * OnShow keeps the close callback and shows the won item's picture, name and count, where winType
 * 2 shows x5 and any other value shows x1. OnClose runs the callback.
 */
using System;
using UI;
using UnityEngine;

/// <summary>
/// What a crystal ball play won: the item, once (win type 1) or five times (2); onPopupClosed runs when it closes.
/// </summary>
public class JackpotRewardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long winType;
        public long extraItemId;
        public Action onPopupClosed;
    }

    [SerializeField] UITexture _textureItem;
    [SerializeField] UILabel _labelName;
    [SerializeField] UILabel _labelCount;

    Action _onPopupClosed;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (param == null)
        {
            // Without a Parameter nothing is drawn and no callback is kept.
            return;
        }
        _onPopupClosed = param.onPopupClosed;
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(param.extraItemId);
        if (item != null)
        {
            BuilderFactory.Instance.HandyBuild(_textureItem, item.ImagePath, null, true);
            _labelName.text = item.LocName;
        }
        _labelCount.text = "x" + (param.winType == 2 ? 5 : 1);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // The field is cleared before the call, so a second close does not run the callback again.
        Action onClosed = _onPopupClosed;
        _onPopupClosed = null;
        if (onClosed != null)
        {
            onClosed();
        }
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
