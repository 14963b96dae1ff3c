using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The fortune herald: the player's draws in a layer, what is left of its pool, and the
// wish history.
public class LuckyTests
{
    [Fact]
    public void FortuneHerald_PoolCountsAndHistoryComeFromTheDrawRecord()
    {
        using (new TestGame.Session())
        {
            SetLayer(11, 7, "{\"101\":[300],\"102\":[100,200],\"1\":[400]}");
            FortuneHeraldData data = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(11);

            long total;
            Assert.Equal(1, data.GetRemainCount(out total, FortuneHeraldManager.QualityType.sliver));
            Assert.Equal(2, total);
            Assert.Equal(6, data.GetRemainCount(out total, FortuneHeraldManager.QualityType.bronze));
            Assert.Equal(8, total);
            Assert.True(data.WinSpecialReward);
            Assert.Equal(12, DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId);

            FortuneHeraldWishMainDialog main = OpenWish(11);
            TestGame.Touch(main.transform.Find("historyBtn").gameObject);
            FortuneHeraldWishHistoryPopup popup = UIManager.inst.GetPopup("FortuneHerald/FortuneHeraldWishHistoryPopup") as FortuneHeraldWishHistoryPopup;
            List<FortuneHeraldWishHistoryDataVO> rows = popup.GetHistoryDataVOList(data.recordDic, data.LayerInfo);
            // Newest first; the jackpot (record 1) is the layer's special reward.
            Assert.Equal(new long[] { 400, 300, 200, 100 }, rows.ConvertAll(r => r.timeStamp));
            Assert.True(rows[0].bigReward);
            Assert.Equal(5002, rows[0].internalId);
            Assert.Equal(5, rows[1].value);

            // A wish from the dialog: the reply opens the success dialog on the drawn card (reward 102: 1 x 5001) and the record grows.
            UIManager.inst.CloseAllPopup();
            TestGame.Touch(main.mainView.wishOneBtn.gameObject);
            FortuneHeraldWishSuccessMainDialog success = null;
            ActivitiesTests.RunUntil(() => (success = UIManager.inst.GetDlg<FortuneHeraldWishSuccessMainDialog>("FortuneHerald/FortuneHeraldWishSuccessMainDialog")) != null);
            ItemStaticInfoComponent card = success.mainView.oneLodPool.GetComponentInChildren<ItemStaticInfoComponent>();
            Assert.Equal(ConfigManager.inst.DB_Items.GetItem(5001).LocName, card.nameLabel.text);
            Assert.Equal("1", card.amountLabel.text);
            Assert.Equal(6, data.amount);
            Assert.Equal(5, data.GetRemainCount(out total, FortuneHeraldManager.QualityType.bronze));
        }
    }

    [Fact]
    public void FortuneHerald_AResetOfADrawnOutLayerLetsThePlayerDrawAgain()
    {
        using (new TestGame.Session(data => data["actions"]["FortuneHerald:reset"] = Newtonsoft.Json.Linq.JObject.Parse(
            "{\"payload\":{\"ret\":1},\"data\":{\"fortune_herald\":{\"layer_id\":11,\"amount\":10,\"reset_times\":1,\"record\":{}}}}")))
        {
            SetLayer(11, 0, "{\"1\":[400]}");
            FortuneHeraldWishMainDialog main = OpenWish(11);
            Assert.False(main.mainView.wishOneBtn.GetComponent<BoxCollider>().enabled);

            // The reset refills the layer: both draw buttons take touches again.
            main.OnClickRestBtn();
            ((MessageBoxWith2Buttons)UIManager.inst.GetPopup("MessageBoxWith2Buttons")).OnYesClick();
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(11).amount == 10 && main.mainView.wishTenBtn.GetComponent<BoxCollider>().enabled);
            Assert.True(main.mainView.wishOneBtn.GetComponent<BoxCollider>().enabled);
            Assert.True(main.mainView.wishTenBtn.GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void FortuneHerald_AJackpotThatEmptiesTheTopLayerLeavesTheConfirmButton()
    {
        using (new TestGame.Session(data => data["actions"]["FortuneHerald:wish"] = Newtonsoft.Json.Linq.JObject.Parse(
            "{\"payload\":{\"reward\":[1],\"reset\":0},\"data\":{\"fortune_herald\":{\"layer_id\":12,\"amount\":0,\"record\":{\"1\":[400]}}}}")))
        {
            SetLayer(12, 1, "{}");
            TestGame.Touch(OpenWish(12).mainView.wishOneBtn.gameObject);
            FortuneHeraldWishSuccessMainDialog success = null;
            ActivitiesTests.RunUntil(() => (success = UIManager.inst.GetDlg<FortuneHeraldWishSuccessMainDialog>("FortuneHerald/FortuneHeraldWishSuccessMainDialog")) != null);
            // No draw and no higher layer are left: the confirm button is the way on.
            Assert.True(success.mainView.sureBtn.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// The player's state on a layer of the "fortune_herald_1" group: draws left, the draw record,
    /// and two wish items in the bag.
    /// </summary>
    private static void SetLayer(int layer, int amount, string record)
    {
        DBManager.inst.DB_FortuneHerald.GroupId = "fortune_herald_1";
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"fortune_herald\":{\"layer_id\":" + layer + ",\"amount\":" + amount + ",\"reset_times\":0," +
            "\"record\":" + record + "},\"item\":{\"item_id\":5001,\"uid\":1001,\"quantity\":2}}", true), 0);
    }

    private static FortuneHeraldWishMainDialog OpenWish(int layer)
    {
        UIManager.inst.OpenDlg("FortuneHerald/FortuneHeraldWishMainDialog", new FortuneHeraldWishMainDialog.OpenParameter { layerInternalId = layer, viewType = WishViewType.Wish });
        return UIManager.inst.GetDlg<FortuneHeraldWishMainDialog>("FortuneHerald/FortuneHeraldWishMainDialog");
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
    }

    [Fact]
    public void LuckyCard_HudOpensTheBoardAFlipDrawsAndAResetStartsOver()
    {
        using (new TestGame.Session())
        {
            // IapLuckyCard:getActivityConf of the login: open, coin 7001 (3 in the bag).
            ActivitiesTests.RunUntil(() => LuckyCardManager.Instance.IsActivityOpen);
            Assert.Equal(3, LuckyCardManager.Instance.PropCount);
            GameObject entrance = System.Linq.Enumerable.First(UIManager.inst.publicHUD.Entrances, go => go.name == "LuckyCardHud(Clone)");
            LuckyCardHud hud = entrance.GetComponent<LuckyCardHud>();
            ActivitiesTests.RunUntil(() => hud.Visible, 3);
            Assert.True(hud.Visible);

            TestGame.Touch(hud.rootNode);
            LuckyCardDlg dlg = UIManager.inst.GetDlg<LuckyCardDlg>("LuckyCard/LuckyCardDlg");
            // getUserData: the board before the start, the start button shown.
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_IapLuckyCard.Get() != null);
            PlayerLoop.Tick(0.02f);
            Assert.True(Field<UIButton>(dlg, "_buttonStart").gameObject.activeSelf);
            Assert.Equal("3", Field<UILabel>(dlg, "_labelPropCount").text);

            TestGame.Touch(Field<UIButton>(dlg, "_buttonStart").gameObject);
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_IapLuckyCard.Get().State == IapLuckyCardData.ActivityState.STARTED);
            PlayerLoop.Tick(0.02f);
            Assert.False(Field<UIButton>(dlg, "_buttonStart").gameObject.activeSelf);
            LuckyCardSlot first = Field<LuckyCardView>(dlg, "_cardView").transform.Find("slot1").GetComponentInChildren<LuckyCardSlot>();
            // The first flip costs lucky_card_req step 1 = 1 coin.
            Assert.Equal("1", Field<UILabel>(first, "_labelPropNeed").text);

            // The card at pos 1 turns up 1 teleport and the coin is spent.
            TestGame.Touch(first.transform.Find("openBtn").gameObject);
            ActivitiesTests.RunUntil(() => LuckyCardManager.Instance.CurStep == 2);
            Assert.Equal(1, LuckyCardManager.Instance.GetCardDataByPos(1).Step);
            Assert.Equal(2, LuckyCardManager.Instance.PropCount);
            Assert.Equal("2", Field<UILabel>(first, "_labelPropNeed").text);
            Assert.Equal("2", Field<UILabel>(dlg, "_labelPropCount").text);

            dlg.OnHistoryClick();
            LuckyCardHistoryPopup history = UIManager.inst.GetPopup("LuckyCard/LuckyCardHistoryPopup") as LuckyCardHistoryPopup;
            Assert.Equal(Utils.XLAT("fate_casino_share_button"), Field<UILabel>(history, "_labelButton").text);
            UIManager.inst.CloseAllPopup();

            // One free reset left: the started board asks first, then resets.
            TestGame.Touch(Field<UIButton>(dlg, "_buttonResetFree").gameObject);
            LuckyCardResetPopup confirm = UIManager.inst.GetPopup("LuckyCard/LuckyCardResetPopup") as LuckyCardResetPopup;
            Assert.True(Field<UIButton>(confirm, "_buttonResetFree").gameObject.activeSelf);
            TestGame.Touch(Field<UIButton>(confirm, "_buttonResetFree").gameObject);
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_IapLuckyCard.Get().State == IapLuckyCardData.ActivityState.UNSTART);
            Assert.False(LuckyCardManager.Instance.IsResetFree);
            Assert.Equal(1, LuckyCardManager.Instance.CurStep);
        }
    }

    private static GameObject[] Blanks(int count)
    {
        GameObject[] objects = new GameObject[count];
        for (int i = 0; i < count; i++)
            objects[i] = new GameObject("blank" + i);
        return objects;
    }

    [Fact]
    public void Jackpot_ShowsThePotAndItsWinnersAGoldPlayStopsTheReelsOnTheWinAndAShortPlayGoesToTheVault()
    {
        using (new TestGame.Session())
        {
            // jackpot:getJackpotInfo: the pot and its last winner.
            bool got = false;
            JackpotPayload.Instance.RequestServerData((ok, data) => got = ok);
            ActivitiesTests.RunUntil(() => got);
            // The prefab's reels, their effects and the winner row template.
            JackpotDlg prefab = (AssetManager.Instance.Load("Prefab/UI/Dialogs/Jackpot/JackpotDlg") as GameObject).GetComponent<JackpotDlg>();
            prefab.itemPrefab = AssetManager.Instance.Load("Prefab/UI/Common/JackpotRankSlotRenderer") as GameObject;
            prefab.itemSlot = System.Array.ConvertAll(Blanks(5), go => go.AddComponent<UITexture>());
            prefab.itemStopEffect = Blanks(5);
            prefab.itemSingleMultiEffect = Blanks(5);
            prefab.itemFiveMultiEffect = Blanks(5);

            CasinoFunHelper.Instance.ShowJackpotScene();
            JackpotDlg dlg = UIManager.inst.GetDlg<JackpotDlg>("Jackpot/JackpotDlg");
            Assert.Equal("120000", dlg.jackpot.text);
            JackpotRankSlotRenderer winner = dlg.grid.GetComponentInChildren<JackpotRankSlotRenderer>();
            Assert.Equal("K1 (ABC)Lord2002", winner.player.text);
            Assert.Equal(Utils.FormatThousands("90000"), winner.winGoldAmount.text);
            Assert.Equal("100", dlg.costGoldCount.text);

            // A gold play (100 of the 500): the item 5001 once; the first three reels stop on it, then the reward popup.
            TestGame.Touch(dlg.coinsBetButton.gameObject);
            ActivitiesTests.RunUntil(() => UIManager.inst.GetPopup("Jackpot/JackpotRewardPopup") != null, 60);
            Assert.Equal(400, PlayerData.inst.userData.currency.gold);
            Assert.Same(dlg, UIManager.inst.GetDlg<JackpotDlg>("Jackpot/JackpotDlg"));
            Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(dlg.itemSingleMultiEffect, go => go.activeSelf));
            // Closing the reward collects it.
            UIManager.inst.CloseAllPopup();
            Assert.True(Field<bool>(dlg, "rewardCollected"));

            // Short of the play's gold: the vault popup instead of a play.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"user\":{\"uid\":1001,\"currency\":{\"gold\":50,\"diamond\":0,\"steel\":0}}}", true), 0);
            dlg.OnCoinsBetBtnPressed();
            Assert.NotNull(UIManager.inst.GetPopup("Vault/VaultConfirmationPopup"));

            // Once the play's own roll-down (no pot won) has run, a pot win rolls down to zero and its end is told once.
            PlayerLoop.Tick(0.02f);
            PlayerLoop.Tick(0.02f);
            int finished = 0;
            JackpotPayload.Instance.RewardJackpot = 300;
            JackpotPayload.Instance.ShowJackpotRollDown(dlg.jackpot, () => finished++);
            for (int i = 0; i < 400; i++)
                PlayerLoop.Tick(0.02f);
            Assert.Equal(1, finished);
        }
    }

    [Fact]
    public void LuckyCard_AMultiplierWaitsForTheNextItemDrawnAndTheNextFlipCostsTheNextStep()
    {
        // Pos 1 and 2 are x2 multipliers drawn at steps 1 and 2, pos 3 the teleport not drawn yet; pos 4 is the best card.
        string board = "{\"iap_lucky_card\":{\"uid\":1001,\"state\":1,\"reset_times\":3,\"tmp_pool\":{\"best\":4,\"cards\":[" +
            "{\"pos\":2,\"step\":2,\"item_id\":0,\"value\":2},{\"pos\":1,\"step\":1,\"item_id\":0,\"value\":2}," +
            "{\"pos\":3,\"step\":{0},\"item_id\":5002,\"value\":1},{\"pos\":4,\"step\":0,\"item_id\":5001,\"value\":9}]}}}";
        DBManager.inst.UpdateDatas(Utils.Json2Object(board.Replace("{0}", "0"), true), 0);
        IapLuckyCardData.PoolCardData first = LuckyCardManager.Instance.GetCardDataByPos(1);
        Assert.True(first.IsMultiplier);
        Assert.False(LuckyCardManager.Instance.IsCardActived(first));
        Assert.Equal(3, LuckyCardManager.Instance.CurStep);
        // Best is the card's place in the list (from 1), not its pos.
        Assert.Equal(4, LuckyCardManager.Instance.Pos2Index(4));
        Assert.True(LuckyCardManager.Instance.IsBestItem(LuckyCardManager.Instance.Pos2Index(4)));
        Assert.Equal(-1, LuckyCardManager.Instance.Pos2Index(0));
        // More resets used than free ones: none left, not below zero.
        Assert.Equal(0, LuckyCardManager.Instance.LeftFreeResetTimes);

        // The item drawn at step 3 takes both multipliers.
        DBManager.inst.UpdateDatas(Utils.Json2Object(board.Replace("{0}", "3"), true), 0);
        Assert.True(LuckyCardManager.Instance.IsCardActived(LuckyCardManager.Instance.GetCardDataByPos(1)));
        Assert.True(LuckyCardManager.Instance.IsCardActived(LuckyCardManager.Instance.GetCardDataByPos(2)));
        Assert.Equal(4, LuckyCardManager.Instance.CurStep);
    }
}
