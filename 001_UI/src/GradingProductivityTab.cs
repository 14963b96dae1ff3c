/*
 * Fills the productivity labels from the MagicEnergyLadderInfo of the selected grade row. InitTab
 * shows the tab and DisposeTab hides it.
 */
using UnityEngine;

/// <summary>
/// Shows what the selected grade produces: the recovery rate of each resource and of cups, with
/// each resource's protection and storage limit.
/// </summary>
public class GradingProductivityTab : MonoBehaviour
{
    public UILabel _foodLabel;
    public UILabel _woodLabel;
    public UILabel _oreLabel;
    public UILabel _silverLabel;
    public UILabel _cupLabel;

    public void InitTab(GradingItemRender selected)
    {
        gameObject.SetActive(true);
        // With no selection the tab still shows, but the labels keep their previous text.
        if (null != selected)
        {
            MagicEnergyLadderInfo info = selected.Data.magicLadderInfo;
            SetResource(_foodLabel, info.foodRate, info.foodProtectionLimit, info.foodStorageLimit);
            SetResource(_woodLabel, info.woodRate, info.woodProtectionLimit, info.woodStorageLimit);
            SetResource(_oreLabel, info.oreRate, info.oreProtectionLimit, info.oreStorageLimit);
            SetResource(_silverLabel, info.silverRate, info.silverProtectionLimit, info.silverStorageLimit);
            // Placeholder "0" takes the cup recovery value and "1" the cup storage limit with
            // thousands separators.
            _cupLabel.text = Utils.XLAT("event_magic_tower_production_cup", "0", info.cupRecoverValue, "1", Utils.FormatThousands(info.cupStorageLimit.ToString()));
        }
    }

    public void DisposeTab()
    {
        gameObject.SetActive(false);
    }

    private void SetResource(UILabel label, int rate, long protection, long storage)
    {
        // Placeholder "0" is the rate, "1" the protection limit and "2" the storage limit; the
        // last two get thousands separators.
        label.text = Utils.XLAT("event_magic_tower_production_resource", "0", rate, "1", Utils.FormatThousands(protection.ToString()), "2", Utils.FormatThousands(storage.ToString()));
    }
}
