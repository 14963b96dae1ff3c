using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// The story building's video screen: plays the first story video (plot_video) the player has
/// not watched yet (no stats entry "story_video@id=&lt;ID&gt;"), else the first one.
/// </summary>
public class EpicVideoPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string subtitleVersion;
        public string playerVersion;
    }

    public UniWebviewAutoPlay webView;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        List<PlotVideoInfo> allStory = ConfigManager.inst.DB_PlotVideo.GetInfoList();
        if (allStory.Count == 0)
            return;
        PlotVideoInfo toPlay = allStory[0];
        for (int i = 0; i < allStory.Count; i++)
        {
            if (DBManager.inst.DB_Stats.Get("story_video@id=" + allStory[i].ID) == null)
            {
                toPlay = allStory[i];
                break;
            }
        }
        webView.Check2Play(toPlay.video, true, false);
    }
}
