/*
 * Shows one kingdom buff row. SetData stores the buff, fills the labels and icon according to the
 * buff type, subscribes to the Oscillator's per-second event and runs one tick at once. Each tick
 * rewrites the remaining-time label. On every tick after the buff's finish time has passed, it
 * also invokes onKingdomBuffFinished. ClearData removes the subscription; each SetData call adds
 * the handler again, so pair every SetData with a ClearData before the row is reused or destroyed.
 */
using UI.Kingdom;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UnityEngine;

public class KingdomBuffSubItemRenderer : MonoBehaviour
{
    /// <summary>
    /// Any label or texture may be left unassigned for layouts that lack it, but only the
    /// remaining-time, value, description and extra-info labels are null-checked.
    /// </summary>
    public UITexture buffTexture;
    public UILabel buffName;
    public UILabel buffValue;
    public UILabel buffDesc;
    public UILabel buffFinishedTime;
    public UILabel buffExtInfo;

    /// <summary>
    /// Invoked on every tick after the finish time, not just once, for as long as the handler stays
    /// subscribed.
    /// </summary>
    public System.Action onKingdomBuffFinished;

	private KingdomBuffPayload.KingdomBuffData _buffData = null;

    public void SetData(KingdomBuffPayload.KingdomBuffData buffData)
    {
        _buffData = buffData;
        UpdateUI();
        AddEventHandler();
        // An immediate tick fires onKingdomBuffFinished right away if the buff has already
        // expired, without waiting a second.
        OnSecondEvent(0);
    }

    /// <summary>
    /// Only unsubscribes; the stored buff data and label texts stay as they were.
    /// </summary>
    public void ClearData()
    {
        RemoveEventHandler();
    }

    private void OnSecondEvent(int time)
    {
        if (_buffData != null && buffFinishedTime != null)
        {
            // The remaining time is the finish timestamp minus the current server timestamp; a
            // finish time of 1000 and a server time of 940 gives 60 to format, and the value goes
            // negative once the buff has expired.
            buffFinishedTime.text = Utils.FormatTime(_buffData.finishedTime - NetServerTime.inst.ServerTimestamp, true, false, true);
            // The comparison is strict, so nothing fires in the second the server time equals the
            // finish time.
            if (NetServerTime.inst.ServerTimestamp > _buffData.finishedTime && onKingdomBuffFinished != null)
            {
                onKingdomBuffFinished();
            }
        }
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    private void RemoveEventHandler()
    {
        // When the Oscillator is not available, the unsubscribe is skipped.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }

    private void UpdateUI()
    {
        // The value and description labels are hidden first, so only the branch that succeeds
        // turns one back on and no stale text from earlier data stays visible.
        if (buffValue != null)
        {
            NGUITools.SetActive(buffValue.gameObject, false);
        }
        if (buffDesc != null)
        {
            NGUITools.SetActive(buffDesc.gameObject, false);
        }
        if (_buffData == null)
        {
            return;
        }
        // Any other buff type leaves the name and icon as they were and the value hidden.
        switch (_buffData.buffType)
        {
            case KingdomBuffPayload.KingdomBuffType.KINGDOM:
                ShowKingdomBuffDetail();
                break;
            case KingdomBuffPayload.KingdomBuffType.ALLIANCE:
                ShowAllianceBuffDetail();
                break;
            case KingdomBuffPayload.KingdomBuffType.INDIVIDUAL:
                ShowIndividualBuffDetail();
                break;
            case KingdomBuffPayload.KingdomBuffType.HEAL_TROOP:
                ShowHealTroopBuffDetail();
                break;
        }
        if (buffFinishedTime != null)
        {
            buffFinishedTime.text = Utils.FormatTime(_buffData.finishedTime - NetServerTime.inst.ServerTimestamp, true, false, true);
        }
        if (buffExtInfo != null)
        {
            // Encoding is enabled so the colour tag added for an exhausted limit renders as colour
            // instead of literal text.
            buffExtInfo.supportEncoding = true;
            buffExtInfo.text = GetBuffExtInfo();
        }
    }

    private string GetBuffExtInfo()
    {
        // Stays empty for HEAL_TROOP and any type not listed, so the label is cleared.
        string str = string.Empty;

        switch (_buffData.buffType)
        {
            case KingdomBuffPayload.KingdomBuffType.KINGDOM:
            case KingdomBuffPayload.KingdomBuffType.ALLIANCE:
                //Test 战备物资相关逻辑
                if (_buffData != null)
                {
                    // Applies only when this buff is the one tied to the after_war_training king
                    // skill.
                    KingSkillInfo kingSkillInfo = ConfigManager.inst.DB_KingSkill.GetByType("after_war_training");
                    if(kingSkillInfo != null)
                    {
                        if (kingSkillInfo.KingdomBuffId == _buffData.buffId)
                        {
                            DB.UserBenefitParamData userBenefitParamData = DBManager.inst.DB_UserBenefitParam.Get(PlayerData.inst.uid);
                            if(userBenefitParamData != null)
                            {
                                // Used is total minus left; a total of 10 with 3 left shows
                                // "7/10", and once used reaches the total the text turns red.
                                long consumeValue = userBenefitParamData.KingdomTrainTotal - userBenefitParamData.KingdomTrainLeft;
                                long maxValue = userBenefitParamData.KingdomTrainTotal;

                                Dictionary<string, string> para = new Dictionary<string, string>();
                                if (consumeValue >= maxValue)
                                {
                                    para.Add("0", string.Format("[ff0000]{0}/{1}[-]", consumeValue, maxValue));
                                }
                                else
                                {
                                    para.Add("0", string.Format("{0}/{1}", consumeValue, maxValue));
                                }

                                str = ScriptLocalization.GetWithPara("throne_king_skill_2_limit", para, true);
                            }
                        }
                    }
                }
                //Test 战备投入相关逻辑
                if (_buffData != null)
                {
                    // This check runs after the first, so if both king skills pointed at the same
                    // buff, this text would overwrite the earlier one.
                    KingSkillInfo kingSkillInfo = ConfigManager.inst.DB_KingSkill.GetByType("training_cost");
                    if (kingSkillInfo != null)
                    {
                        if (kingSkillInfo.KingdomBuffId == _buffData.buffId)
                        {
                            DB.UserBenefitParamData userBenefitParamData = DBManager.inst.DB_UserBenefitParam.Get(PlayerData.inst.uid);
                            if (userBenefitParamData != null)
                            {
                                long consumeValue = userBenefitParamData.KingdomTrainCostPower;
                                // The cap comes from the daily reward factor for the player's
                                // stronghold level; without a factor, no text is produced.
                                DailyRewardFactor dailyRewardFactor = ConfigManager.inst.DB_DailyActivies.GetDailyRewardFactorWithLevel(PlayerData.inst.CityData.mStronghold.mLevel);
                                if (dailyRewardFactor != null)
                                {
                                    long maxValue = dailyRewardFactor.kingdomBuffTrainingPowerMax;

                                    Dictionary<string, string> para = new Dictionary<string, string>();

                                    para.Add("0", string.Format("{0}/{1}", consumeValue, maxValue));
                                    str = ScriptLocalization.GetWithPara("throne_king_skill_2_limit", para, true);
                                }
                            }
                        }
                    }
                }
                break;
            case KingdomBuffPayload.KingdomBuffType.INDIVIDUAL:
                str = Utils.XLAT("dragon_shadow_already_summoned_description");
                break;
        }

        return str;
    }

    private void ShowKingdomBuffDetail()
    {
        // A missing config, a benefit id of 0 or less, or an unknown property leaves the name,
        // icon and value untouched and the value hidden.
        KingdomBuffInfo kingdomBuffInfo = ConfigManager.inst.DB_KingdomBuff.Get(_buffData.buffId);
        if (kingdomBuffInfo != null && kingdomBuffInfo.benefitId > 0 && ConfigManager.inst.DB_Properties.Contains(kingdomBuffInfo.benefitId))
        {
            buffName.text = ConfigManager.inst.DB_Properties[kingdomBuffInfo.benefitId].Name;
            // The value is stored as a fraction, so 0.5 shows "+50%"; a negative value gets a
            // space and its own minus, so -0.25 shows " -25%".
            buffValue.text = (_buffData.benefitValue >= 0 ? "+" : " ") + _buffData.benefitValue * 100 + "%";//战备物资本身是百分数的需求
            BuilderFactory.Instance.HandyBuild(buffTexture, kingdomBuffInfo.ImagePath, null, true, false, string.Empty);
            NGUITools.SetActive(buffValue.gameObject, true);
        }
    }

    private void ShowAllianceBuffDetail()
    {
        // The alliance buff arrives as an object in the buff field; if the cast fails, nothing is
        // shown.
        TempleSkillInfo templeSkillInfo = _buffData.buff as TempleSkillInfo;
        if (templeSkillInfo != null)
        {
            buffName.text = templeSkillInfo.Name;
            buffDesc.text = ConfigManager.inst.DB_TempleSkill.GetSkillDescription(templeSkillInfo.internalId);
            BuilderFactory.Instance.HandyBuild(buffTexture, templeSkillInfo.IconPath, null, true, false, string.Empty);
            NGUITools.SetActive(buffDesc.gameObject, true);
        }
    }

    private void ShowIndividualBuffDetail()
    {
        DB.DragonData dragonData = PlayerData.inst.dragonData;
        string iconPath = DragonUtils.GetDragonPhantomBuffIconPath();
        BuilderFactory.Instance.HandyBuild(buffTexture, iconPath, null, true, false, string.Empty);
        buffName.text = Utils.XLAT("dragon_shadow_name");
        // The value stays hidden for this type; the icon and name come from fixed keys, not from
        // the buff data.
        Utils.SetActive(buffValue.gameObject, false);
    }

    private void ShowHealTroopBuffDetail()
    {
        var buff = ConfigManager.inst.DB_Buff.Get(_buffData.buffId);
        if(buff != null)
        {
            // The icon is skipped if the property lookup yields null, but the name and value are
            // still shown.
            PropertyDefinition property = ConfigManager.inst.DB_Properties[buff.benefitId1];
            buffName.text = buff.LocName;
            // Unlike the kingdom branch, a negative value gets no leading space, so -0.25 shows
            // "-25%".
            buffValue.text = (_buffData.benefitValue >= 0 ? "+" : string.Empty) + _buffData.benefitValue * 100 + "%";
            if(property != null)
            {
                BuilderFactory.Instance.HandyBuild(buffTexture, property.ImagePath, null, true, false, string.Empty);
            }
            NGUITools.SetActive(buffValue.gameObject, true);
        }
    }
}
