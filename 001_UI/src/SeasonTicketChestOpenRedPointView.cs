/*
 * Shows two red-dot markers for a season ticket chest. The key marker shows when the item bag
 * holds any of the key item, and the free marker shows when it holds any of the chest item itself.
 * Both are re-read on SetData and, while enabled, after each compose-and-use response from the
 * season ticket manager.
 */
using DB;
using UnityEngine;

public class SeasonTicketChestOpenRedPointView : MonoBehaviour
{
    [SerializeField] private GameObject _keyPoint = null;
    [SerializeField] private GameObject _freePoint = null;
    private ItemStaticInfoHashWrapper _data;

    public void SetData(ItemStaticInfoHashWrapper data)
    {
        _data = data;
        RefreshUI();
    }
    /// <summary>
    /// Reads _data, so SetData must have run before this or before any compose-and-use response
    /// arrives.
    /// </summary>
    public void RefreshUI()
    {
        // compostCost is the chest item count and drives _freePoint; useCost is the key count and
        // drives _keyPoint.
        long compostCost = ItemBag.Instance.GetItemCount(_data.m_chestInfo.internalId);
        long useCost = ItemBag.Instance.GetItemCount(_data.m_keyInfo.internalId);
        NGUITools.SetActive(_keyPoint, useCost > 0);
        NGUITools.SetActive(_freePoint, compostCost > 0);
    }

    void OnEnable()
    {
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse += OnResponseItemComposeAndUse;
    }
    void OnDisable()
    {
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse -= OnResponseItemComposeAndUse;
    }
    private void OnResponseItemComposeAndUse(long chestId_, long amount_, SeasonTicketComposeAndUseInfo allDropGroupData)
    {
        RefreshUI();
    }
}
