/*
 * Displays the result report for a demon invasion. OnShow takes the mail from the popup parameter
 * as a system message and logs its data as JSON. It then calls UpdateUI, which reads counters from
 * the message body's "data" hashtable, fills the labels, and picks the win or lose textures.
 * OnHide releases the icon texture that UpdateUI loaded.
 */
using DB; using System; using System.Collections.Generic; using System.Reflection; using UnityEngine;
public class DemonInvasionSummaryPopup : BaseReportPopup {
    public UITexture icon; public UILabel level; public UILabel wave; public UILabel killMoster; public UILabel allianceScore; public UILabel userNumLabel;
    private SystemMessage.SystemMessage systemMessage;
    public DemonInvasionSummaryPopup() { }
    public override void OnShow(UI.UIControler.UIParameter orgParam) {
        base.OnShow(orgParam); var param = orgParam as BaseReportPopup.Parameter; if (param != null) { systemMessage = param.mail as SystemMessage.SystemMessage; }
        UnityEngine.Debug.Log(Utils.Object2Json(param.mail.data)); UpdateUI();
    }
    private void UpdateUI() {
        // These defaults stay in place when a key is absent, so missing fields show as 0 and a
        // missing "win" selects the lose textures.
        long groupId = 0; long stage = 0; long userNum = 0; long score = 0;long specialMonstersNumber=0;
        bool win = false;
        if (systemMessage.HtBody != null && systemMessage.HtBody.ContainsKey("data") && systemMessage.HtBody["data"] != null ) {
            var data = systemMessage.HtBody["data"] as System.Collections.Hashtable;
            if (data!=null) {
                DB.DatabaseTools.UpdateData(data, "groupId", ref groupId);
                DB.DatabaseTools.UpdateData(data, "stage", ref stage);
                DB.DatabaseTools.UpdateData(data, "userNum", ref userNum);
                DB.DatabaseTools.UpdateData(data, "score", ref score);
                DB.DatabaseTools.UpdateData(data, "killedSpecialMonsters", ref specialMonstersNumber);
                DB.DatabaseTools.UpdateData(data, "win", ref win);
            }
        }
        // With no groupId in the data this looks up group 0, and the level label is only rewritten
        // when a config entry is found.
        DemonInvadeGroupInfo _group_data = ConfigManager.inst.DB_demonInvadeGroup.Get(groupId);
        if (_group_data!=null) {
            string key = "alliance_portal_monster_level_{0}_subtitle";
            // For example, a difficultLevel of 3 yields
            // "alliance_portal_monster_level_3_subtitle", which XLAT then translates.
            key = string.Format(key, _group_data.difficultLevel.ToString());
            level.text = Utils.XLAT(key);
        }
        // headerTexture comes from BaseReportPopup, so the same flag sets both the inherited
        // header art and this popup's icon.
        if (win) {
             BuilderFactory.Instance.HandyBuild(icon, "Texture/DemonInvasion/demon_invasion_summary_win", null, true, true, string.Empty);
             BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, false, string.Empty);
        } else {
            BuilderFactory.Instance.HandyBuild(icon, "Texture/DemonInvasion/demon_invasion_summary_lose", null, true, true, string.Empty);
            BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_loser", null, true, false, string.Empty);
        }

        wave.text = stage.ToString();
        killMoster.text = specialMonstersNumber.ToString();
        allianceScore.text = score.ToString();
        userNumLabel.text = userNum.ToString();
    }
    public override void OnHide(UI.UIControler.UIParameter orgParam) {
        // Releasing the icon frees the texture HandyBuild loaded in UpdateUI, and CancelInvoke
        // stops any pending Invoke calls on this behaviour.
        base.OnClose(orgParam); BuilderFactory.Instance.Release(icon); CancelInvoke();
    }
}
