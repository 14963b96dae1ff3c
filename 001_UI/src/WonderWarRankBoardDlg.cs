/*
 * Sets the title, clears the content and asks "wonder:getRankBoard" for the chosen board type. On
 * a good reply it writes the ranking as plain text, one line per row.
 */
using System.Collections;
using System.Text;
using DB;
using UI;

/// <summary>
/// The kingdom war's leaderboard: the ranking the server gives for the board type.
/// </summary>
public class WonderWarRankBoardDlg : Dialog
{
    public enum LeaderBoardType
    {
        Wonder,
    }

    public class Parameter : Dialog.DialogParameter
    {
        public LeaderBoardType LeaderBoardType;
    }

    public UILabel title;
    public UILabel content;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        // A missing or wrong-type parameter falls back to Wonder.
        LeaderBoardType type = param != null ? param.LeaderBoardType : LeaderBoardType.Wonder;
        title.text = Utils.XLAT("throne_invasion_rank_title");
        content.text = string.Empty;
        Hashtable postData = new Hashtable();
        // The lower-cased enum name is the type the server gets: Wonder sends "wonder".
        postData["type"] = type.ToString().ToLower();
        RequestManager.inst.SendRequest("wonder:getRankBoard", postData, (bool ret, object data) =>
        {
            // A failed request leaves the content empty, as OnOpen set it.
            if (ret && this != null)
            {
                ShowRank(data as Hashtable);
            }
        }, true);
    }

    private void ShowRank(Hashtable data)
    {
        ArrayList rank = data != null ? data["rank"] as ArrayList : null;
        StringBuilder text = new StringBuilder();
        if (rank != null)
        {
            for (int i = 0; i < rank.Count; i++)
            {
                Hashtable row = rank[i] as Hashtable;
                string name = string.Empty;
                long score = 0;
                DatabaseTools.UpdateData(row, "name", ref name);
                DatabaseTools.UpdateData(row, "score", ref score);
                // Ranks count from 1: a first row with name "A" and score 500 reads "1. A 500". A
                // missing name or score stays "" or 0.
                text.AppendLine((i + 1) + ". " + name + " " + score);
            }
        }
        content.text = text.ToString();
    }
}
