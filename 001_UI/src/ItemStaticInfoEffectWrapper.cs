/*
 * Shows a reward item and, depending on the drop effect name configured for that item, turns on a
 * purple or orange glow object.
 */
using UnityEngine;

// wrapper闪光特效类
public class ItemStaticInfoEffectWrapper : MonoBehaviour
{
    [SerializeField] ItemStaticInfoComponent _rewardItemView;

    [SerializeField] GameObject _purpleEffects;

    [SerializeField] GameObject _orangeEffects;

    private EQUIPMENT_COLOR _quality;

    public void SetData(ItemStaticInfo info, long amount)
    {
        // Both glows are hidden first so a reused view never keeps the previous item's effect.
        NGUITools.SetActive(_purpleEffects, false);
        NGUITools.SetActive(_orangeEffects, false);
        _rewardItemView.SetData(info, amount);

        string effectName = ConfigManager.inst.DB_HonorPassTreasure.GetDropItemEffetName(info.internalId);

        // Only two exact effect names are recognized; an empty name or any other name maps to
        // WHITE, which shows no glow.
        if (string.IsNullOrEmpty(effectName))
        {
            _quality = EQUIPMENT_COLOR.WHITE;
        }
        else if ("fx_jipiao_jiangliicon_chengse" == effectName)
        {
            _quality = EQUIPMENT_COLOR.ORANGE;
        }
        else if ("fx_jipiao_jiangliicon_zise" == effectName)
        {
            _quality = EQUIPMENT_COLOR.PURPLE;
        }
        else
        {
            _quality = EQUIPMENT_COLOR.WHITE;
        }

        if (_quality == EQUIPMENT_COLOR.PURPLE)
        {
            NGUITools.SetActive(_purpleEffects, true);
        }
        else if (_quality == EQUIPMENT_COLOR.ORANGE)
        {
            NGUITools.SetActive(_orangeEffects, true);
        }
    }
}
