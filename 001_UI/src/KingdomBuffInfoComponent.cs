/*
 * Fills one kingdom buff entry from config, looked up by id or passed in directly. Nothing is
 * written when the info is null or its benefit id is not a known property.
 */
using System;
using UnityEngine;

public class KingdomBuffInfoComponent : MonoBehaviour {
    public UITexture buffTexture;
    public UILabel buffName;
    public UILabel buffValue;
    public UILabel buffDesc;
    public UILabel buffFinishedTime;

    public void SetData(long internalId) {
        KingdomBuffInfo kingdomBuffInfo = ConfigManager.inst.DB_KingdomBuff.Get(internalId);
        SetData(kingdomBuffInfo);
    }
    
    
    public void SetData(KingdomBuffInfo buffInfo) {
        if (buffInfo == null) return ;
        if (buffInfo.benefitId > 0 && ConfigManager.inst.DB_Properties.Contains(buffInfo.benefitId)) {
            buffName.text = ConfigManager.inst.DB_Properties[buffInfo.benefitId].Name;
            // benefitValue is shown as a percentage, so a value of 1 becomes "+100%". A negative
            // value gets a leading space instead of a plus, followed by its own minus sign.
            buffValue.text = (buffInfo.benefitValue >= 0 ? "+" : " ")  + buffInfo.benefitValue * 100 + "%";
            buffFinishedTime.text =  Utils.FormatTime(buffInfo.effectTime * 3600, true);
            BuilderFactory.Instance.HandyBuild(buffTexture, buffInfo.ImagePath, null, true);
        }
    }
}
