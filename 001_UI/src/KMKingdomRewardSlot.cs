/*
 * Template slot that shows one kingdom buff looked up by id: its name from the property table, a
 * signed percent value, its duration and its icon.
 */
using DB;
using UnityEngine;

public class KMKingdomRewardSlot : TemplateBaseUI
{
    [SerializeField] private UILabel _labelBuffName;
    [SerializeField] private UILabel _labelBuffValue;
    [SerializeField] private UILabel _labelBuffTime;
    [SerializeField] private UITexture _textureBuff;

    private long _buffId;
    
    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        // Data must be a boxed long, such as an id from KMShowData.KingdomBuffList; any other type
        // throws on the cast.
        _buffId = (long) data;
        UpdateUI();
    }
    
    private void UpdateUI()
    {
        KingdomBuffInfo kingdomBuffInfo = ConfigManager.inst.DB_KingdomBuff.Get(_buffId);
        // An unknown id, or an entry without a benefit, leaves the labels as they were.
        if (kingdomBuffInfo != null && kingdomBuffInfo.benefitId > 0)
        {
            _labelBuffName.text = ConfigManager.inst.DB_Properties[kingdomBuffInfo.benefitId].Name;
            // A value of 0.05 shows "+5%", and -0.1 shows " -10%", with the space taking the place
            // of the plus sign.
            _labelBuffValue.text = (kingdomBuffInfo.benefitValue >= 0 ? "+" : " ")
                                     + kingdomBuffInfo.benefitValue * 100 + "%";
            // effectTime is multiplied by 3600 before formatting, so 2 becomes 7200.
            _labelBuffTime.text = Utils.FormatTime(kingdomBuffInfo.effectTime * 3600);
            BuilderFactory.Instance.HandyBuild(_textureBuff, kingdomBuffInfo.ImagePath, null, true, false, string.Empty);
        }
    }
}
