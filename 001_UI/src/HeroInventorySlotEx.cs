/*
 * Shows one hero slot in the inventory, either for a hero the player owns as a card or for one
 * known only from config, and decides what a tap does. Both SetData overloads store the hero's
 * config and fill the card widget, then UpdateUI sets the assigned, red dot, summonable and
 * fragment markers from the player's card and fragment counts. A tap summons when summoning is
 * possible, else opens the detail popup for an owned hero or the fragment detail popup for one not
 * yet owned. A successful summon calls SetData again with the new card and opens the recruit
 * dialog.
 */
using System.Collections;
using DB;
using UI;
using UnityEngine;

public class HeroInventorySlotEx : MonoBehaviour
{
    [SerializeField]
    private ParliamentHeroCard _heroCard;

    [SerializeField]
    private UILabel _heroTitleText;

    [SerializeField]
    private GameObject _redPointNode;

    [SerializeField]
    private GameObject _positionAssignedNode;

    [SerializeField]
    private GameObject _summonableNode;

    [SerializeField]
    private GameObject _fragmentMaskNode;

    [SerializeField]
    private UITexture _textureTitle;

    [SerializeField]
    private UILabel _fragmentText;

    [SerializeField]
    private GameObject _summonableButtonNode;

    private ParliamentHeroInfo _heroInfo;

    public ParliamentHeroInfo HeroInfo => _heroInfo;

    /// <summary>
    /// A hero counts as owned when the player has a card for it; the lookup runs afresh on every
    /// read.
    /// </summary>
    protected bool IsHeroCard
    {
        get
        {
            LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _heroInfo.internalId);
            if (legendCardData != null)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// For an owned hero the dot needs it assigned, enough fragments for the next star, stars not
    /// full and level at least the star's nextNeedLevel, so level 20 against a need of 25 hides it.
    /// For an unowned hero it shows once fragments reach the summon count.
    /// </summary>
    protected bool RedPointShow
    {
        get
        {
            long currentFragments = HeroCardUtils.GetCurrentFragments(_heroInfo.internalId);
            long summonFragmentsCount = HeroCardUtils.GetSummonFragmentsCount(_heroInfo.internalId);
            if (IsHeroCard)
            {
                ParliamentHeroStarInfo parliamentHeroStarInfo = ConfigManager.inst.DB_ParliamentHeroStar.Get(HeroCardUtils.GetCurrentStars(_heroInfo.internalId).ToString());
                LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _heroInfo.internalId);
                return legendCardData.PositionAssigned && currentFragments >= HeroCardUtils.GetNextStarFragments(_heroInfo.internalId) && !HeroCardUtils.IsHeroStarFull(legendCardData.LegendId) && parliamentHeroStarInfo != null && parliamentHeroStarInfo.nextNeedLevel <= legendCardData.Level;
            }
            return currentFragments >= summonFragmentsCount;
        }
    }

    public void SetData(LegendCardData legendCardData)
    {
        // With null card data, _heroInfo keeps its previous value and UpdateUI redraws from that.
        if (legendCardData != null)
        {
            _heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
            _heroCard.SetData(legendCardData);
        }
        UpdateUI();
    }

    public void SetData(ParliamentHeroInfo parliamentHeroInfo)
    {
        _heroInfo = parliamentHeroInfo;
        _heroCard.SetData(_heroInfo, true);
        _heroCard.SetFragmentData(_heroInfo, HeroCardUtils.GetCurrentFragments(_heroInfo.internalId));
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (_heroInfo != null)
        {
            LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _heroInfo.internalId);
            bool flag = HeroCardUtils.HeroSummonable(PlayerData.inst.uid, _heroInfo.internalId);
            _heroTitleText.text = HeroCardUtils.GetHeroTitle(_heroInfo.internalId);
            // Example: 12 fragments toward a summon cost of 30 reads "12/30"; the text shows only
            // while the hero is neither owned nor summonable.
            _fragmentText.text = $"{HeroCardUtils.GetCurrentFragments(_heroInfo.internalId)}/{HeroCardUtils.GetSummonFragmentsCount(_heroInfo.internalId)}";
            NGUITools.SetActive(_positionAssignedNode, legendCardData != null && legendCardData.PositionAssigned);
            NGUITools.SetActive(_redPointNode, RedPointShow);
            NGUITools.SetActive(_summonableNode, flag);
            NGUITools.SetActive(_fragmentMaskNode, !IsHeroCard);
            NGUITools.SetActive(_summonableButtonNode, flag);
            NGUITools.SetActive(_fragmentText.gameObject, !IsHeroCard && !flag);
            BuilderFactory.Instance.HandyBuild(_textureTitle, HeroCardUtils.GetHeroTitleImagePath(_heroInfo.internalId), null, true, true, string.Empty);
        }
    }

    public void OnHeroCardClicked()
    {
        if (HeroCardUtils.HeroSummonable(PlayerData.inst.uid, _heroInfo.internalId))
        {
            SummonHero();
        }
        else if (IsHeroCard)
        {
            UIManager.inst.OpenPopup("HeroCard/HeroInventoryDetailPopup", new HeroInventoryDetailPopup.Parameter
            {
                legendId = _heroInfo.internalId
            });
        }
        else if (_heroInfo != null)
        {
            UIManager.inst.OpenPopup("HeroCard/HeroInventoryFragmentDetailPopup", new HeroInventoryDetailPopup.Parameter
            {
                legendId = _heroInfo.internalId
            });
        }
    }

    public void SummonHero()
    {
        if (_heroInfo != null)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("legend_id", _heroInfo.internalId);
            MessageHub.inst.GetPortByAction("Legend:chipSummon").SendRequest(hashtable, delegate (bool ret, object data)
            {
                if (ret)
                {
                    // On success the slot reads the newly made card and rebuilds, so the markers
                    // switch to the owned state before the dialog opens.
                    SetData(DBManager.inst.DB_LegendCard.Get(PlayerData.inst.uid, _heroInfo.internalId));
                    ShowHeroSummonEffect();
                }
            }, true);
        }
    }

    private void ShowHeroSummonEffect()
    {
        if (_heroInfo != null)
        {
            HeroRecruitLuckyDrawDialog.Parameter parameter = new HeroRecruitLuckyDrawDialog.Parameter();
            HeroRecruitPayloadData heroRecruitPayloadData = new HeroRecruitPayloadData();
            // The payload describes one hero with this id, and the dialog is opened without
            // buttons or a toast.
            heroRecruitPayloadData.Decode(Utils.Hash("type", "hero", "hero_id", _heroInfo.internalId, "num", 1));
            parameter.heroPayload = heroRecruitPayloadData;
            parameter.showButton = false;
            parameter.heroRecruitData = new HeroRecruitDataGold();
            parameter.needToast = false;
            UIManager.inst.OpenDlg("HeroCard/HeroRecruitLuckyDrawDialog", parameter, true, true, true);
        }
    }
}
