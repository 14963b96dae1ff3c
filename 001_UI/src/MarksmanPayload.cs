using UI;

/// <summary>
/// The marksman of the tavern: its state (TempMarksmanData) and whether the player holds the
/// prop that calls it (game config "marksman_prop_item", "marksman_prop_cost").
/// </summary>
public class MarksmanPayload
{
    private static MarksmanPayload _instance;

    public static MarksmanPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MarksmanPayload();
            }
            return _instance;
        }
    }

    public MarksmanData TempMarksmanData = new MarksmanData();

    public bool IsPropsEnough
    {
        get
        {
            GameConfigInfo item = ConfigManager.inst.DB_GameConfig.GetData("marksman_prop_item");
            GameConfigInfo cost = ConfigManager.inst.DB_GameConfig.GetData("marksman_prop_cost");
            if (item == null)
                return false;
            return ItemBag.Instance.GetItemCount(item.ValueString) >= (cost == null ? 1 : cost.ValueInt);
        }
    }

    public void ShowFirstMarksmanScene()
    {
        UIManager.inst.OpenDlg("Marksman/MarksmanDlg");
    }
}
