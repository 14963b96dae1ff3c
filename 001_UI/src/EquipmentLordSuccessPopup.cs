/*
 * Popup that shows EquipmentLordSuccessMainView for a forge or enhance result. The gem slot plus
 * marker is hidden and slots cannot be clicked, and a gem slot callback simply closes the popup.
 * On an enhance the button always closes the popup. On a forge it first runs the equip, replace or
 * remove action and closes only when that returns true, so a level-too-low toast leaves the popup
 * open.
 */
using UnityEngine;
using UI;

public class EquipmentLordSuccessPopup : Popup
{
    public class OpenParameter : PopupParameter
    {
        public EquipmentLordSuccessType successType;
        public EquipmentLordDataVO dataVO;
    }

    public EquipmentLordSuccessMainView mainView;

    private EquipmentLordSuccessType _successType;
    private EquipmentLordDataVO _dataVO;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        // The parameter must be an OpenParameter. Otherwise the as cast yields null and the next
        // line throws.
        OpenParameter param = orgParam as OpenParameter;
        _successType = param.successType;
        _dataVO = param.dataVO;

        NGUITools.SetActive(gameObject, true);
        mainView.SetData(_successType, _dataVO, false, false, OnClickGemSlot);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    private void OnClickGemSlot(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemDataVO)
    {
        OnClickCloseBtn();
    }

    public void OnClickBtn()
    {
        bool ret = false;
        switch (_successType)
        {
            case EquipmentLordSuccessType.EnhanceSuccess:
                ret = true;
                break;
            case EquipmentLordSuccessType.ForgeSuccess:
                ret = EquipmentLordManager.Instance.HandleEquipRemoveReplaceState(_dataVO);
                break;
        }
        if (ret)
        {
            OnClickCloseBtn();
        }
    }
}
