/*
 * Top section of the rank popup. When userSame is set, only _sameOccupySlot is shown, holding the
 * current occupier's data. Otherwise the current and self slots are shown with their own data and
 * the shared slot is hidden. Hide clears all three slots no matter which were used, and null data
 * leaves the slots unchanged.
 */
using UnityEngine;

public class KingdomWarRankTopView : MonoBehaviour
{
    [SerializeField] KingdomWarRankSlotEx _curOccupySlot;
    [SerializeField] KingdomWarRankSlotEx _selfOccupySlot;
    [SerializeField] KingdomWarRankSlotEx _sameOccupySlot;

    WonderUtils.WonderWarOccupyTimeRankData _rankData;

    public void Show(WonderUtils.WonderWarOccupyTimeRankData rankData)
    {
        _rankData = rankData;
        UpdateUI();
    }

    public void Hide()
    {
        _sameOccupySlot.ClearData();
        _curOccupySlot.ClearData();
        _selfOccupySlot.ClearData();
    }

    private void UpdateUI()
    {
        if (_rankData == null)
        {
            return;
        }

        if (_rankData.userSame)
        {
            // Only the slots given data here start their per-second updates.
            _sameOccupySlot.SetData(_rankData, _rankData.curOccupyAllianceData);
            NGUITools.SetActive(_curOccupySlot.gameObject, false);
            NGUITools.SetActive(_selfOccupySlot.gameObject, false);
            NGUITools.SetActive(_sameOccupySlot.gameObject, true);
        }
        else
        {
            _curOccupySlot.SetData(_rankData, _rankData.curOccupyAllianceData);
            _selfOccupySlot.SetData(_rankData, _rankData.selfOccupyAllianceData);
            NGUITools.SetActive(_curOccupySlot.gameObject, true);
            NGUITools.SetActive(_selfOccupySlot.gameObject, true);
            NGUITools.SetActive(_sameOccupySlot.gameObject, false);
        }
    }
}
