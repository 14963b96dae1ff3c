/*
 * Tests the in-app purchase screens: the special offer table and dialog, prices looked up by pay
 * id, the store window's choice of tab for a package group, and the package dialog's paging.
 * Config tables are refilled from inline JSON, while the store and package tests run in a
 * TestGame.Session so that package data arrives through RequestServerData. The store test swaps
 * the category table and restores it in a finally block.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using Xunit;

// The store: special offers listed from iap_special, priced from iap_price; buying goes
// through the billing stand-in, which never pays, so nothing is granted.
public class StoreTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test points Resources.DataFolder at the
    /// repository's data folder first.
    /// </summary>
    public StoreTests()
    {
        Resources.DataFolder = RepoData();
    }

    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time. From
    /// tests/Game.Tests/StoreTests.cs, the directory plus "..", ".." reaches the repository root,
    /// and "data" is added to that.
    /// </summary>
    private static string RepoData([System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "..", "..", "data"));
    }

    /// <summary>
    /// Clearing first leaves the table with only the rows of the given JSON, not rows from earlier
    /// loads.
    /// </summary>
    private static void Rebuild<T>(ConfigBase<T> table, string json) where T : BaseInfo
    {
        table.Clear();
        table.BuildDB(Utils.Json2Object(json, true));
    }

    [Fact]
    public void SpecialOffers_ListTheOffersOfATypeAndAnUnpaidBuyGrantsNothing()
    {
        // Rows 11 and 12 differ in type, so GetByType("dragon") yields exactly one offer. Get(11)
        // looks up by row key, while the Get("special_egg") below looks up by id.
        Rebuild(ConfigManager.inst.DB_IapSpecial,
            "{\"11\":{\"id\":\"special_egg\",\"product_id\":\"com.game.special0\",\"pay_id\":\"pay_5\",\"item_id\":\"item_teleport\",\"item_count\":2,\"type\":\"dragon\",\"name\":\"egg_name\"}," +
            "\"12\":{\"id\":\"special_other\",\"product_id\":\"com.game.special1\",\"pay_id\":\"pay_5\",\"type\":\"other\"}}");
        Assert.Equal("special_egg", ConfigManager.inst.DB_IapSpecial.Get(11).id);
        Assert.Single(ConfigManager.inst.DB_IapSpecial.GetByType("dragon"));

        var param = new IAPSpecialMainDialog.OpenParameter { tittle = "Dragon offers", type = new List<string> { "dragon" } };
        UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", param);
        // The dialog is read back only once RunUntil sees it open.
        ActivitiesTests.RunUntil(() => UIManager.inst.GetDlg<IAPSpecialMainDialog>("IAP/IAPSpecialMainDialog") != null);
        IAPSpecialMainDialog dlg = UIManager.inst.GetDlg<IAPSpecialMainDialog>("IAP/IAPSpecialMainDialog");
        Assert.NotNull(dlg.mainView);
        Assert.NotNull(dlg.mainView.titleLabel);
        Assert.Equal("Dragon offers", dlg.mainView.titleLabel.text);

        var buy = new DragonPhantomUsePopup.Parameter { iapInfo = ConfigManager.inst.DB_IapSpecial.Get("special_egg") };
        UIManager.inst.OpenPopup("Dragon/DragonPhantomUsePopup", buy);
        ActivitiesTests.RunUntil(() => UIManager.inst.GetPopup("Dragon/DragonPhantomUsePopup") != null);
        var popup = (DragonPhantomUsePopup)UIManager.inst.GetPopup("Dragon/DragonPhantomUsePopup");
        // The offer's item count is read before the touch so the same count can be compared after
        // the buy.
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
        // This table is not cleared. The row is found through the gold pack's pay id "pay_5", and
        // an id with no row ("pay_unknown") gives a diamond price of 0.
        ConfigManager.inst.DB_IAPPrice.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"pay_5\",\"price\":4.99,\"cny\":30,\"diamond\":300}}", true));
        Assert.Equal(4.99, PaymentManager.Instance.GetRealPrice(gold.productId, gold.id));
        Assert.EndsWith("4.99", PaymentManager.Instance.GetFormattedPrice(gold.productId, gold.id));
        Assert.Equal(300, PaymentManager.Instance.GetDiamondPrice(gold));
        Assert.Equal(0, PaymentManager.Instance.GetDiamondPrice("pay_unknown"));
    }

    private static T Field<T>(object owner, string name)
    {
        // GetField returns null for an unknown name, so a mistyped field name fails here with a
        // NullReferenceException.
        return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>What the prefab holds and the placeholder lacks: a list's cell template.</summary>
    internal static void SetTemplate(object owner, string field, string templatePrefab)
    {
        // Public fields are also searched here. The template is set on the loaded prefab asset
        // (see the package dialog test), so the dialogs opened later pick it up.
        owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .SetValue(owner, AssetManager.Instance.Load("Prefab/UI/Common/" + templatePrefab) as GameObject);
    }

    [Fact]
    public void Store_OpensOnTheTabOfTheGroupAndAnUnpaidBuyLeavesItsPackagesUnbought()
    {
        using (new TestGame.Session())
        {
            IAPStorePackagePayload.Instance.RequestServerData();
            // The package counts are taken only after both packages have arrived from the session.
            ActivitiesTests.RunUntil(() => IAPStorePackagePayload.Instance.GetAllPackages().Count == 2);
            // Gold first: the packs' tab, which holds group 101, is the second.
            ConfigManager.inst.DB_IAPPackageGroupCategory.Clear();
            // Gold has priority 1 and pack has priority 2, and the assertions below expect gold's
            // tab first and the pack tab second.
            ConfigManager.inst.DB_IAPPackageGroupCategory.BuildDB(Utils.Json2Object(
                "{\"1\":{\"id\":\"pack\",\"name\":\"iap_category_pack\",\"priority\":2},\"2\":{\"id\":\"gold\",\"name\":\"iap_category_gold\",\"priority\":1}}", true));
            // Marking the manager dirty makes it build the tabs from the replaced category table.
            IAPStoreWindowManager.Instance.SetDirty();
            try
            {
                // A group that no category holds: the first tab, gold packs.
                Utils.ShowIAPStore(new IAPStoreDialog.Parameter { groupId = "999" });
                IAPStoreWindowDialog dlg = UIManager.inst.GetDlg<IAPStoreWindowDialog>("IAP/IAPStoreDialog");
                UINavigationComponent[] tabs = dlg.GetComponentsInChildren<UINavigationComponent>();
                Assert.Equal(2, tabs.Length);
                Assert.True(tabs[0].IsActive);
                Assert.NotNull(Cells(dlg)[0].GetComponent<IAPStoreWindowGoldComponent>());
                // A tab shows its packages: one cell for the group.
                TestGame.Touch(tabs[1].gameObject);
                Assert.Single(Cells(dlg));
                Assert.NotNull(Cells(dlg)[0].GetComponent<IAPStoreWindowPackageComponent>());
                UIManager.inst.CloseDlg();

                // The group's own tab, as the single rebate's go-to opens it.
                Utils.ShowIAPStore(new IAPStoreDialog.Parameter { groupId = "101" });
                dlg = UIManager.inst.GetDlg<IAPStoreWindowDialog>("IAP/IAPStoreDialog");
                tabs = dlg.GetComponentsInChildren<UINavigationComponent>();
                Assert.False(tabs[0].IsActive);
                Assert.True(tabs[1].IsActive);
                IAPStoreWindowPackageComponent cell = Cells(dlg)[0].GetComponent<IAPStoreWindowPackageComponent>();
                Assert.Equal("iap_gold_once", cell.LabelTimesPackage.text);

                object bought = null;
                System.Action<object> onBought = result => bought = result;
                // The handler is attached only for this buy and is removed after one tick. A null
                // result, a clean payload and a PurchaseCount of 0 together show the buy was not
                // completed.
                IAPStorePackagePayload.Instance.OnPurchaseSucceed += onBought;
                TestGame.Touch(cell.transform.Find("ButtonBuy").gameObject);
                PlayerLoop.Tick(0.02f);
                IAPStorePackagePayload.Instance.OnPurchaseSucceed -= onBought;
                Assert.Null(bought);
                Assert.False(IAPStorePackagePayload.Instance.CheckDirty());
                Assert.Equal(0, IAPStorePackagePayload.Instance.GetPackageByGroupId(101).PurchaseCount);

                // The group ends within the hour, before the package's own end: the detail counts down to the group's end.
                IAPStorePackage onSale = IAPStorePackagePayload.Instance.GetPackageByGroupId(101);
                // The group now ends an hour from server time, earlier than the package's own end,
                // and LeftTime is asserted to follow it. Both left and left + 1 are accepted
                // because a second may pass between the popup formatting its text and LeftTime
                // being read.
                onSale.group.EndDate = NetServerTime.inst.ServerTimestamp + 3600;
                TestGame.Touch(Cells(dlg)[0].transform.Find("detail").gameObject);
                PlayerLoop.Tick(0.02f);
                var more = (IAPStorePackageMorePopup)UIManager.inst.GetPopup("IAP/IAPStoreMoreInfoPopup");
                int left = (int)onSale.LeftTime;
                Assert.Contains(more.m_Duration.text, new[] { Utils.FormatTime(left, true, false, true), Utils.FormatTime(left + 1, true, false, true) });
            }
            finally
            {
                // FreshConfig restores the config tables and SetDirty runs again, so later tests
                // don't see the two-category table.
                TestGame.FreshConfig();
                IAPStoreWindowManager.Instance.SetDirty();
            }
        }
    }

    /// <summary>
    /// Collects the GameObject of each cell the private container has instantiated; the cell data
    /// is ignored.
    /// </summary>
    private static List<GameObject> Cells(IAPStoreWindowDialog dlg)
    {
        var cells = new List<GameObject>();
        Field<UICustomContainer>(dlg, "_customContainer").ForeachInstance((go, data) => cells.Add(go));
        return cells;
    }

    [Fact]
    public void PackageDialog_PagesThroughTheGroupAndAddsTheLuckyCardDrawsOfItsPayId()
    {
        using (new TestGame.Session())
        {
            // The lucky card activity has to be open before the dialog opens, because its coin
            // reward is added to the package's rewards.
            ActivitiesTests.RunUntil(() => LuckyCardManager.Instance.IsActivityOpen);
            IAPStorePackagePayload.Instance.RequestServerData();
            ActivitiesTests.RunUntil(() => IAPStorePackagePayload.Instance.GetAllPackages().Count == 2);
            GameObject prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/IAP/IAPPackageDialog") as GameObject;
            SetTemplate(Field<UIComponentList>(prefab.GetComponent<IAPPackageDialog>(), "_itemList"), "_template", "IAPStoreContentRenderer");

            IAPPackageDialog.ShowThis(101);
            IAPPackageDialog dlg = UIManager.inst.GetDlg<IAPPackageDialog>("IAP/IAPPackageDialog");
            // pay_4_99 is pay level 1, which the lucky card event rewards with 5 coins: they come first.
            var rewards = Field<List<Reward.RewardsValuePair>>(dlg, "_rewards");
            // On the first page, lucky coin 7001 with a value of 5 comes before the package's own
            // item 5001, and the Previous button stays hidden.
            Assert.Equal(new long[] { 7001, 5001 }, rewards.ConvertAll(r => r.internalID));
            Assert.Equal(5, rewards[0].value);
            Assert.False(Field<UIButton>(dlg, "_buttonPrev").gameObject.activeSelf);

            // The next page shows the group's second package, and the Next button is hidden
            // because this is the last page.
            dlg.OnNextClick();
            rewards = Field<List<Reward.RewardsValuePair>>(dlg, "_rewards");
            Assert.Equal(new long[] { 5001, 5002 }, rewards.ConvertAll(r => r.internalID));
            Assert.False(Field<UIButton>(dlg, "_buttonNext").gameObject.activeSelf);
        }
    }
}
