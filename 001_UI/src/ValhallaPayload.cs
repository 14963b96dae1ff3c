/// <summary>
/// 英灵殿的数据入口；ShowCollectEffect让领到的道具（图片、数量）飞进背包。
/// </summary>
public class ValhallaPayload
{
    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    private static ValhallaPayload _instance;
    public static ValhallaPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ValhallaPayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The player's alliance has a hero hall (英灵殿).
    /// </summary>
    public bool CanOpenValhalla()
    {
        // Any non-null record counts as having a hall; its contents are not checked here.
        return DB.DBManager.inst.DB_AllianceValhalla.GetMyValhallaData() != null;
    }

    /// <summary>
    /// Opens a hero hall dialog (path) with its parameter.
    /// </summary>
    public void OpenValhallaFunction(string path, UI.Dialog.DialogParameter param)
    {
        // Passes the path and parameter on unchanged, with three fixed true flags.
        UI.UIManager.inst.OpenDlg(path, param, true, true, true);
    }

    public void OpenValhallaMainUI()
    {
        // The main dialog takes no parameter.
        OpenValhallaFunction("Valhalla/ValhallaMainDlg", null);
    }

    public void ShowCollectEffect(string imagePath, long count)
    {
        ItemRewardInfo.Data data = new ItemRewardInfo.Data();
        data.icon = imagePath;
        data.count = count;
        // Clearing first means only this one item is collected, with nothing left over from an
        // earlier call.
        RewardsCollectionAnimator.Instance.Clear();
        RewardsCollectionAnimator.Instance.items.Add(data);
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }
}
