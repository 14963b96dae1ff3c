using System.Collections.Generic;
using UI;
using UnityEngine;
using Xunit;

// Part 19, the store: special offers listed from iap_special, priced from iap_price; buying goes
// through the billing stand-in, which never pays, so nothing is granted.
public class Part19StoreTests
{
    public Part19StoreTests()
    {
        Resources.DataFolder = RepoData();
    }

    private static string RepoData([System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "..", "..", "data"));
    }

    private static void Rebuild<T>(ConfigBase<T> table, string json) where T : BaseInfo
    {
        table.Clear();
        table.BuildDB(Utils.Json2Object(json, true));
    }

    [Fact]
    public void SpecialOffers_ListTheOffersOfATypeAndAnUnpaidBuyGrantsNothing()
    {
        Rebuild(ConfigManager.inst.DB_IapSpecial,
            "{\"11\":{\"id\":\"special_egg\",\"product_id\":\"com.game.special0\",\"pay_id\":\"pay_5\",\"item_id\":\"item_teleport\",\"item_count\":2,\"type\":\"dragon\",\"name\":\"egg_name\"}," +
            "\"12\":{\"id\":\"special_other\",\"product_id\":\"com.game.special1\",\"pay_id\":\"pay_5\",\"type\":\"other\"}}");
        Assert.Equal("special_egg", ConfigManager.inst.DB_IapSpecial.Get(11).id);
        Assert.Single(ConfigManager.inst.DB_IapSpecial.GetByType("dragon"));

        var param = new IAPSpecialMainDialog.OpenParameter { tittle = "Dragon offers", type = new List<string> { "dragon" } };
        UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", param);
        Part11ActivitiesTests.RunUntil(() => UIManager.inst.GetDlg<IAPSpecialMainDialog>("IAP/IAPSpecialMainDialog") != null);
        IAPSpecialMainDialog dlg = UIManager.inst.GetDlg<IAPSpecialMainDialog>("IAP/IAPSpecialMainDialog");
        Assert.NotNull(dlg.mainView);
        Assert.NotNull(dlg.mainView.titleLabel);
        Assert.Equal("Dragon offers", dlg.mainView.titleLabel.text);

        var buy = new DragonPhantomUsePopup.Parameter { iapInfo = ConfigManager.inst.DB_IapSpecial.Get("special_egg") };
        UIManager.inst.OpenPopup("Dragon/DragonPhantomUsePopup", buy);
        Part11ActivitiesTests.RunUntil(() => UIManager.inst.GetPopup("Dragon/DragonPhantomUsePopup") != null);
        var popup = (DragonPhantomUsePopup)UIManager.inst.GetPopup("Dragon/DragonPhantomUsePopup");
        long before = ItemBag.Instance.GetItemCount(ConfigManager.inst.DB_IapSpecial.Get("special_egg").ItemInfo.internalId);
        TestGame.Touch(popup.buyButton.gameObject);
        PlayerLoop.Tick(0.02f);

        // Unpaid: the offer stays open, the blocker is gone and the bag is unchanged.
        Assert.True(UIManager.inst.IsPopupExist2("Dragon/DragonPhantomUsePopup"));
        Assert.Equal(before, ItemBag.Instance.GetItemCount(ConfigManager.inst.DB_IapSpecial.Get("special_egg").ItemInfo.internalId));
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
    }

    [Fact]
    public void Prices_ComeFromThePriceTableByPayId()
    {
        Rebuild(ConfigManager.inst.DB_IAPGold, "{\"1\":{\"id\":\"pay_5\",\"product_id\":\"com.game.gold0\",\"gold\":500,\"ex_gold\":50}}");
        IAPGoldInfo gold = ConfigManager.inst.DB_IAPGold.GetDataList()[0];
        Assert.True(gold.IsOverbalance);
        ConfigManager.inst.DB_IAPPrice.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"pay_5\",\"price\":4.99,\"cny\":30,\"diamond\":300}}", true));
        Assert.Equal(4.99, PaymentManager.Instance.GetRealPrice(gold.productId, gold.id));
        Assert.EndsWith("4.99", PaymentManager.Instance.GetFormattedPrice(gold.productId, gold.id));
        Assert.Equal(300, PaymentManager.Instance.GetDiamondPrice(gold));
        Assert.Equal(0, PaymentManager.Instance.GetDiamondPrice("pay_unknown"));
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>What the prefab holds and the placeholder lacks: a list's cell template.</summary>
    internal static void SetTemplate(object owner, string field, string templatePrefab)
    {
        owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .SetValue(owner, AssetManager.Instance.Load("Prefab/UI/Common/" + templatePrefab) as GameObject);
    }

    [Fact]
    public void StoreWindow_ListsThePackagesOfATabAndAnUnpaidBuyLeavesThemUnbought()
    {
        using (new TestGame.Session())
        {
            IAPStorePackagePayload.Instance.RequestServerData();
            Part11ActivitiesTests.RunUntil(() => IAPStorePackagePayload.Instance.GetAllPackages().Count == 2);
            // One tab a category that has packages on sale, then gold.
            Assert.Equal(new[] { "iap_category_pack", "iap_category_gold" }, IAPStoreWindowManager.Instance.GetNameList());

            UIManager.inst.OpenDlg("IAP/IAPStoreWindowDialog");
            IAPStoreWindowDialog dlg = UIManager.inst.GetDlg<IAPStoreWindowDialog>("IAP/IAPStoreWindowDialog");
            UICustomContainer container = Field<UICustomContainer>(dlg, "_customContainer");
            container.templates.Add(AssetManager.Instance.Load("Prefab/UI/Common/IAPStoreWindowPackageComponent") as GameObject);
            IAPStorePackagePayload.Instance.PushPackageDataChanged();
            var cells = new List<IAPStoreWindowPackageComponent>();
            container.ForeachInstance((go, data) => cells.Add(go.GetComponent<IAPStoreWindowPackageComponent>()));
            // The group's package on sale, one cell for the group.
            Assert.Single(cells);

            object bought = null;
            System.Action<object> onBought = result => bought = result;
            IAPStorePackagePayload.Instance.OnPurchaseSucceed += onBought;
            cells[0].OnBuyClick();
            PlayerLoop.Tick(0.02f);
            IAPStorePackagePayload.Instance.OnPurchaseSucceed -= onBought;
            Assert.Null(bought);
            Assert.False(IAPStorePackagePayload.Instance.CheckDirty());
        }
    }

    [Fact]
    public void PackageDialog_PagesThroughTheGroupAndAddsTheLuckyCardDrawsOfItsPayId()
    {
        using (new TestGame.Session())
        {
            Part11ActivitiesTests.RunUntil(() => LuckyCardManager.Instance.IsActivityOpen);
            IAPStorePackagePayload.Instance.RequestServerData();
            Part11ActivitiesTests.RunUntil(() => IAPStorePackagePayload.Instance.GetAllPackages().Count == 2);
            GameObject prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/IAP/IAPPackageDialog") as GameObject;
            SetTemplate(Field<UIComponentList>(prefab.GetComponent<IAPPackageDialog>(), "_itemList"), "_template", "IAPStoreContentRenderer");

            IAPPackageDialog.ShowThis(101);
            IAPPackageDialog dlg = UIManager.inst.GetDlg<IAPPackageDialog>("IAP/IAPPackageDialog");
            // pay_4_99 is pay level 1, which the lucky card event rewards with 5 coins: they come first.
            var rewards = Field<List<Reward.RewardsValuePair>>(dlg, "_rewards");
            Assert.Equal(new long[] { 7001, 5001 }, rewards.ConvertAll(r => r.internalID));
            Assert.Equal(5, rewards[0].value);
            Assert.False(Field<UIButton>(dlg, "_buttonPrev").gameObject.activeSelf);

            dlg.OnNextClick();
            rewards = Field<List<Reward.RewardsValuePair>>(dlg, "_rewards");
            Assert.Equal(new long[] { 5001, 5002 }, rewards.ConvertAll(r => r.internalID));
            Assert.False(Field<UIButton>(dlg, "_buttonNext").gameObject.activeSelf);
        }
    }
}
