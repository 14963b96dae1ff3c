/*
 * Keeps one shared list of daily recharge packages. Initialize sends the loader request and, on
 * success, hands the reply to Decode, which rebuilds the list from the reply's package rows.
 * GetDailyRechargePackages returns that same list object, so callers holding it see later rebuilds
 * in place.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 每日充值礼包列表：登录后由"IAP:getDailyRechargePackages"取得
/// （payload: {"packages": [{"id", "pay_id", "discount"}, ...]}）。
/// </summary>
public class IAPDailyRechargePackagePayload
{
    private static IAPDailyRechargePackagePayload _instance;
    public static IAPDailyRechargePackagePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPDailyRechargePackagePayload();
            }
            return _instance;
        }
    }

    private List<IAPDailyRechargePackage> _packages = new List<IAPDailyRechargePackage>();

    public void Initialize()
    {
        // A failed request is dropped without notice, so the list stays empty or keeps its last
        // contents.
        RequestManager.inst.SendLoader("IAP:getDailyRechargePackages", Utils.Hash(), (ret, payload) =>
        {
            if (ret)
            {
                Decode(payload);
            }
        }, false, false);
    }

    public void Decode(object payload)
    {
        Hashtable ht = payload as Hashtable;
        ArrayList packages = ht != null ? ht["packages"] as ArrayList : null;
        // A reply with no package array keeps the previous list rather than emptying it.
        if (packages == null)
        {
            return;
        }
        _packages.Clear();
        foreach (object one in packages)
        {
            Hashtable row = one as Hashtable;
            // Rows that are not tables are skipped, so the list can be shorter than the array.
            if (row == null)
            {
                continue;
            }
            IAPDailyRechargePackage package = new IAPDailyRechargePackage();
            DB.DatabaseTools.UpdateData(row, "id", ref package.id);
            DB.DatabaseTools.UpdateData(row, "pay_id", ref package.payId);
            DB.DatabaseTools.UpdateData(row, "discount", ref package.discount);
            _packages.Add(package);
        }
    }

    public List<IAPDailyRechargePackage> GetDailyRechargePackages()
    {
        return _packages;
    }
}
