/*
 * Renders one ranking row. Ranks 1 to 3 show a crown texture and their own background, and later
 * ranks show the number as text on alternating backgrounds. The row then shows either a player
 * portrait or an alliance symbol depending on the entry type, followed by the name, a
 * thousands-formatted score and, when the label exists, a commit/accept count.
 */
using DB;
using UnityEngine;
using System;

public class KMKingdomPersonRankItem : MonoBehaviour
{
    public UILabel rankLabel;
    public UITexture ranktexture;
    public GameObject playerIcon;
    public UITexture IconTexture;
    public AllianceSymbol symbol;
    public UILabel Name;
    public UILabel score;
    public UILabel questNumLabel;   // 任务次数.
    public UISprite[] bgs;
    /// <summary>
    /// Crown textures load from this folder joined with one of the three names below.
    /// </summary>
    private const string ICON_FOLDER_PATH = "Texture/LeaderboardIcons/";
    private const string FIRST_CROWN_PATH = "icon_no1";
    private const string SECOND_CROWN_PATH = "icon_no2";
    private const string THIRD_CROWN_PATH = "icon_no3";

    public void SetData(int rank, PersonRankData rankData)
    {
        // bgs needs at least five entries: indexes 0 to 2 serve the top three ranks, and 3 and 4
        // serve odd and even later ranks.
        int bgIndex = 3;
        NGUITools.SetActive(rankLabel.gameObject, false);
        NGUITools.SetActive(ranktexture.gameObject, true);
        // All backgrounds are hidden first, so only the one chosen below stays visible when a
        // pooled row is reused for a different rank.
        for (int i = 0; i < bgs.Length; i++)
        {
            NGUITools.SetActive(bgs[i].gameObject, false);
        }
        if (rank == 1)
        {
            BuilderFactory.Instance.HandyBuild(ranktexture, ICON_FOLDER_PATH + FIRST_CROWN_PATH, null);
            bgIndex = 0;
        }
        else if (rank == 2)
        {
            BuilderFactory.Instance.HandyBuild(ranktexture, ICON_FOLDER_PATH + SECOND_CROWN_PATH, null);
            bgIndex = 1;
        }
        else if (rank == 3)
        {
            BuilderFactory.Instance.HandyBuild(ranktexture, ICON_FOLDER_PATH + THIRD_CROWN_PATH, null);
            bgIndex = 2;
        }
        else
        {
            NGUITools.SetActive(ranktexture.gameObject, false);
            NGUITools.SetActive(rankLabel.gameObject, true);
            rankLabel.text = rank.ToString();
            bgIndex = 3;
            // Even ranks take background 4 and odd ranks keep 3; for example, rank 4 gets 4 and
            // rank 5 gets 3, which gives striped rows.
            if (rank % 2 == 0)
            {
                bgIndex = 4;
            }
        }
        if (bgs.Length > 0)
        {
            NGUITools.SetActive(bgs[bgIndex].gameObject, true);
        }
        // Both icon kinds start hidden, so an entry type not listed in the switch leaves the row
        // with neither.
        NGUITools.SetActive(symbol.gameObject, false);
        NGUITools.SetActive(playerIcon.gameObject, false);
        switch (rankData.type)
        {
            case PersonRankData.Type.AllianceUserRank:
            case PersonRankData.Type.KingdomUserRank:
                NGUITools.SetActive(playerIcon.gameObject, true);
                CustomIconLoader.Instance.requestCustomIcon(IconTexture, rankData.rankDataName.PortraitIconPath, rankData.rankDataName.icon);
                LordTitlePayload.Instance.ApplyUserAvator(IconTexture, rankData.rankDataName.lordTitle);
                break;
            case PersonRankData.Type.KingdomAllianceRank:
                NGUITools.SetActive(symbol.gameObject, true);
                symbol.SetSymbols(rankData.rankDataName.symbolCode);
                break;
        }
        Name.text = rankData.rankDataName.Name;
        score.text = Utils.FormatThousands(rankData.score.ToString());
        // The label is optional, and rows without it skip the count.
        if (null != questNumLabel)
        {
            questNumLabel.text = string.Format("{0}/{1}", rankData.commit, rankData.accept);
        }
    }
}
