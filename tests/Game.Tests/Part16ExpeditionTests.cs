using System.Reflection;
using DB;
using UI;
using UnityEngine;
using Xunit;

// Part 16: the secret territory (the fortune herald's card box).
public class Part16ExpeditionTests
{
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    [Fact]
    public void SecretTerritory_ShowsTheBoxAndItsSourcesAndClaimsTheCards()
    {
        using (new Part11ActivitiesTests.CitySession())
        {
            ActivityManager.Instance.fortuneHeraldData.Decode(Utils.Hash("group_id", "fortune_herald_1"));
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"fortune_herald_box\":{\"uid\":" + PlayerData.inst.uid +
                ",\"amount\":12,\"open\":true,\"trace\":{\"monster\":5,\"resource\":7}}}", true), 0);

            // The box picture holds its particles as a child in the prefab.
            GameObject prefab = (GameObject)AssetManager.Instance.Load("Prefab/UI/Dialogs/FortuneHerald/SecretTerritoryDlg", typeof(GameObject));
            new GameObject("particles").transform.parent = Field<UITexture>(prefab.GetComponent<SecretTerritoryDlg>(), "_textureBox").transform;
            UIManager.inst.OpenDlg("FortuneHerald/SecretTerritoryDlg", null, true, true);
            SecretTerritoryDlg dlg = UIManager.inst.GetDlg<SecretTerritoryDlg>("FortuneHerald/SecretTerritoryDlg");
            Assert.EndsWith("12", Field<UILabel>(dlg, "_labelBoxReward").text);
            Assert.True(Field<UIButton>(dlg, "_buttonClaim").isEnabled);

            // The sources with a cap in the group (monster 30, resource 20) each get a row; the total got is their sum.
            UIManager.inst.OpenPopup("FortuneHerald/SecretTerritoryAcquirePropsPopup");
            SecretTerritoryAcquirePropsPopup popup = UIManager.inst.GetPopup("FortuneHerald/SecretTerritoryAcquirePropsPopup") as SecretTerritoryAcquirePropsPopup;
            Assert.EndsWith("12", Field<UILabel>(popup, "_labelItemHaveGot").text);
            Assert.Equal(50, FortuneHeraldBoxData.CoinSourceData.GetTotalSourceMaxValue());
            Assert.False(FortuneHeraldBoxData.CoinSourceData.IsSourceShow(1));
            Assert.Equal(7, DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid).traceData.GetSourceValueByIndex(9));
            UIManager.inst.CloseAllPopup();

            // Claim: the box empties and the claim button goes off.
            dlg.OnBoxClaimClick();
            Part11ActivitiesTests.RunUntil(() => DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid).amount == 0);
            Assert.False(Field<UIButton>(dlg, "_buttonClaim").isEnabled);
            Assert.EndsWith("0", Field<UILabel>(dlg, "_labelBoxReward").text);
        }
    }

    [Fact]
    public void ExpeditionBenefits_ListTheServersBenefits()
    {
        using (new Part11ActivitiesTests.CitySession())
        {
            ExpeditionManager.Instance.GroupID = 1;
            UIManager.inst.OpenPopup("Expedition/ExpeditionBenefitPopup");
            ExpeditionBenefitPopup popup = UIManager.inst.GetPopup("Expedition/ExpeditionBenefitPopup") as ExpeditionBenefitPopup;
            Assert.Equal("event_hero_expedition_benefit_description", Field<UILabel>(popup, "_labelDesc").text);
            Part11ActivitiesTests.RunUntil(() => Field<System.Collections.Generic.List<Benefits.BenefitValuePair>>(popup, "_benefitPairs") != null);

            // The server names the benefit by the property's internal id (3001 = troop_attack_percent).
            var pairs = Field<System.Collections.Generic.List<Benefits.BenefitValuePair>>(popup, "_benefitPairs");
            Assert.Single(pairs);
            Assert.Equal("troop_attack_percent", pairs[0].propertyDefinition.ID);
            Assert.False(Field<GameObject>(popup, "_goEmpty").activeSelf);
        }
    }
}
