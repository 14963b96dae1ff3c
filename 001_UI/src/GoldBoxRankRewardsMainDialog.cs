/*
 * Dialog with two tabs of golden box rank rewards, tab 0 for the server ranking and tab 1 for the
 * global ranking. OnOpen subscribes to tab selection and then selects the stored tab index. Each
 * selection passes that tab's reward list to mainView, then the first entry of both tables
 * together with the index, and shows a castle preview from the castle reward item list. OnClose
 * unsubscribes before disposing mainView.
 */
using System.Collections.Generic;
using UI;

public class GoldBoxRankRewardsMainDialog : Dialog
{

    public GoldBoxRankRewardsMainView mainView;
    private int _curTabIndex;
    private List<long> _rewardItemList;


    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        mainView.tab.OnSelectedHandler += OnSelectedHandler;

        _rewardItemList = GoldBoxManager.Instance.GetAllCastleRewardItemList();

        NGUITools.SetActive(gameObject, true);

        // Selected after subscribing, so a selection callback raised here reaches
        // OnSelectedHandler.
        mainView.tab.SelectedIndex = _curTabIndex;
    }
    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        mainView.Dispose();
        base.OnClose(orgParam);
    }
    private void OnSelectedHandler(int index)
    {
        _curTabIndex = index;
        switch (index)
        {
            case 0:
                // Any index other than 0 or 1 skips the list update, but the calls after the
                // switch still run.
                mainView.SetData(ConfigManager.inst.DB_GoldenBoxServerRankReward.InfoList);
                break;
            case 1:
                mainView.SetData(ConfigManager.inst.DB_GoldenBoxGlobalRankReward.InfoList);
                break;
        }
        mainView.SetData(ConfigManager.inst.DB_GoldenBoxServerRankReward.InfoList[0],ConfigManager.inst.DB_GoldenBoxGlobalRankReward.InfoList[0], index);
        // Tab 0 previews the castle item at list index 1 and tab 1 the item at index 0, so the
        // list needs at least two items.
        mainView.ShowCastleAppearance(_rewardItemList[index == 0 ? (1) : (0)]);
    }
}
