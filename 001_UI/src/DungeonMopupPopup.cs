using UI;

/// <summary>
/// The result of clearing a dungeon stage quickly: which stage, how many times, and the item the clear takes.
/// </summary>
public class DungeonMopupPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long ChapterNumber;
        public long StageNumber;
        public long Times;
        public long RequireItemId;
        public long RequireCount;
    }

    public UILabel stageLabel;
    public UILabel timesLabel;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter ?? new Parameter();
        stageLabel.text = string.Format("{0}-{1}", param.ChapterNumber, param.StageNumber);
        timesLabel.text = "x" + param.Times;
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
