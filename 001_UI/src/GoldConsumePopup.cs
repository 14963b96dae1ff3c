using System;
using UI;

/// <summary>
/// Asks the player to spend gold: shows the description and the gold; confirming runs the
/// confirm event and closes.
/// </summary>
public class GoldConsumePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string description;
        public long goldNum;
        public Action confirmButtonClickEvent;
        /// <summary>Seconds left of the job that the gold speeds up, when it is one.</summary>
        public long lefttime;
        public long jobId;
        /// <summary>Seconds of the job that are free to speed up.</summary>
        public int freetime;
        /// <summary>Seconds of the job that one gold buys.</summary>
        public double unitprice;
    }

    public UILabel descriptionLabel;
    public UILabel goldLabel;
    public UIButton confirmButton;
    public UIButton closeButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(confirmButton.onClick, OnConfirmClick);
        EventDelegate.Add(closeButton.onClick, OnClickCloseBtn);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter ?? new Parameter();
        descriptionLabel.text = _param.description;
        goldLabel.text = Utils.FormatThousands(_param.goldNum.ToString());
    }

    public void OnConfirmClick()
    {
        var callback = _param != null ? _param.confirmButtonClickEvent : null;
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }
}
