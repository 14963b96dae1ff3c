using System.Collections.Generic;
using System.Collections;
using DB;
using UI;
using UnityEngine;


/// <summary>
/// Building whose pop indicator appears while any configured story video has no stats entry, and
/// whose click opens the video popup.
/// </summary>
public class BuildingControllerStory : BuildingControllerNew
{
    public GameObject pop;

    public override void InitBuilding()
    {
        base.InitBuilding();
        pop.SetActive(false);
        // Re-checks the indicator on every stats change; Dispose unsubscribes. The direct call
        // sets the starting state, and HandleStoryChange ignores its argument.
        DBManager.inst.DB_Stats.onDataChanged += HandleStoryChange;
        HandleStoryChange(string.Empty);
    }


    public override void Dispose()
    {
        base.Dispose();
        DBManager.inst.DB_Stats.onDataChanged -= HandleStoryChange;
    }

    public void OnClick()
    {
        List<PlotVideoInfo> allStory = ConfigManager.inst.DB_PlotVideo.GetInfoList();
        bool swicth = SwitchManager.Instance.GetSwitch("video_switch");
        // With the switch off or no configured videos, a click does nothing.
        if (!swicth || allStory.Count == 0)
            return;
        
        if (!UniWebViewUtil.CheckSupported(true))
            return;
        // On success the reply must hold subtitle_version and player_version, which are passed to
        // the popup; on failure nothing opens.
        MessageHub.inst.GetPortByAction("Quest:storyVideoInfo").SendRequest(null,(bool ret, object obj) => 
            {
                if (ret)
                {
                    Hashtable infoHashtable = obj as Hashtable;
                    UIManager.inst.OpenPopup("EpicVideoPopup",new EpicVideoPopup.Parameter()
                    {
                        subtitleVersion  = infoHashtable["subtitle_version"].ToString(),
                        playerVersion = infoHashtable["player_version"].ToString()
                    });
                }
            }, true);
    }
    void Update()
    {
    }

    void HandleStoryChange(string name)
    {
        bool swicth = SwitchManager.Instance.GetSwitch("video_switch");
        // Returning early here or on an unsupported webview leaves pop as it was.
        if (!swicth)
            return;

        if (!UniWebViewUtil.CheckSupported(false))
            return;
        List<PlotVideoInfo> allStory = ConfigManager.inst.DB_PlotVideo.GetInfoList();
        // With IDs 1 and 2 and only "story_video@id=1" recorded, ID 2 shows pop; pop hides only
        // when every ID is recorded.
        for (int i = 0; i < allStory.Count; i++)
        {
            string playerPrefkey = "story_video@id="+ allStory[i].ID;
            StatsData data = DBManager.inst.DB_Stats.Get(playerPrefkey);
            if (data == null)
            {
                pop.SetActive(true);
                return;
            }
        }
        pop.SetActive(false);
    }
}
