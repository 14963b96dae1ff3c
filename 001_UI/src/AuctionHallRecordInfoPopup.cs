using UI;
using UnityEngine;

/// <summary>
/// The detail of one won lot of the auction hall ("Auction/AuctionHallRecordInfoPopup"): the lot's
/// item, its winner and the winning price.
/// </summary>
public class AuctionHallRecordInfoPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public AuctionRecordItemInfo auctionRecordItemInfo;
    }

    [SerializeField]
    private AuctionRecordItemRenderer _record;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _record.SetData(param.auctionRecordItemInfo);
        }
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
