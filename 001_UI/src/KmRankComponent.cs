/*
 * Builds the kingdom ranking list. Init clears earlier rows, then adds one element row per Rank in
 * the data. Each row is styled by list position, with crown textures for the top three and a
 * number label otherwise, then gets its name, score and flag, and is highlighted when its position
 * equals the player's rank. The grid is repositioned at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KmRankComponent : ComponentRenderBase
{
    public GameObject container;
    public GameObject element;

    private uint[] Colors = new uint[5]{0x403616FF,
                                           0x464545FF,
                                           0x423C33FF,
                                           0x0E0E0D00,
                                           0xDEA4337B };
    private List<Rank> ranks;
    private const string ICON_FOLDER_PATH = "Texture/LeaderboardIcons/";
    private const string FIRST_CROWN_PATH = "icon_no1";
    private const string SECOND_CROWN_PATH = "icon_no2";
    private const string THIRD_CROWN_PATH = "icon_no3";

    Dictionary<string, string> para = new Dictionary<string, string>();

    public override void Init()
    {
        base.Init();
        ClearChild();
        // data must be a KmRankComponentData, since its fields are read without a type check.
        KmRankComponentData componentData = data as KmRankComponentData;
        long selfRank = componentData.SelfKingdomRank;
        ranks = componentData.Ranks;
        for (int i = 0; i < ranks.Count; i++)
        {
            Rank no = componentData.Ranks[i];
            GameObject go = NGUITools.AddChild(container, element);
            KmRankElement kmRankElement = go.GetComponent<KmRankElement>();
            // Index into bgs: 0 to 2 for ranks 1 to 3, 4 for even ranks from 4, and 3 for odd
            // ranks from 5. Rank 4 gets 4 and rank 5 gets 3, so a non-empty bgs needs at least 5
            // entries.
            int selfStyleLevel = 3;
            // Each row starts with the number label hidden, the crown texture shown and every
            // background hidden; the rank branch below then turns on what it needs.
            NGUITools.SetActive(kmRankElement.LbRank.gameObject, false);
            NGUITools.SetActive(kmRankElement.ranktexture.gameObject, true);

            for (int k = 0; k < kmRankElement.bgs.Length; k++)
            {
                NGUITools.SetActive(kmRankElement.bgs[k].gameObject, false);
            }

            int rank = i + 1;
            if (rank == 1)
            {
                BuilderFactory.Instance.HandyBuild(kmRankElement.ranktexture, ICON_FOLDER_PATH + FIRST_CROWN_PATH);
                selfStyleLevel = 0;
            }
            else if (rank == 2)
            {
                BuilderFactory.Instance.HandyBuild(kmRankElement.ranktexture, ICON_FOLDER_PATH + SECOND_CROWN_PATH);
                selfStyleLevel = 1;
            }
            else if (rank == 3)
            {
                BuilderFactory.Instance.HandyBuild(kmRankElement.ranktexture, ICON_FOLDER_PATH + THIRD_CROWN_PATH);
                selfStyleLevel = 2;
            }
            else
            {
                NGUITools.SetActive(kmRankElement.ranktexture.gameObject, false);
                NGUITools.SetActive(kmRankElement.LbRank.gameObject, true);
                kmRankElement.LbRank.text = rank.ToString();
                selfStyleLevel = 3;
                if (rank % 2 == 0)
                {
                    selfStyleLevel = 4;
                }
            }

            if (kmRankElement.bgs.Length > 0)
            {
                NGUITools.SetActive(kmRankElement.bgs[selfStyleLevel].gameObject, true);
            }

            // An empty name falls back to the localized kingdom word plus the world id, in the
            // form "<kingdom> #12".
            if (string.IsNullOrEmpty(no.KingdomName))
            {
                kmRankElement.LbKingdomName.text = string.Format("{0} #{1}",Utils.XLAT("id_kingdom"), no.WorldID.ToString());
            }
            else
            {
                kmRankElement.LbKingdomName.text = string.Format("{0} #{1}", no.KingdomName, no.WorldID.ToString());
            }
            kmRankElement.LbScore.text = no.KingdomScore.ToString();
            // Flag "0" hides the kingdom icon; any other value picks the sprite icon_flag_<flag>,
            // so "7" gives icon_flag_7.
            if (no.KingdomFlag.Equals("0"))
            {
                NGUITools.SetActive(kmRankElement.KingdomIcon, false);
            }
            else
            {
                kmRankElement.FlagIcon.spriteName = string.Format("icon_flag_{0}", no.KingdomFlag);
            }

            // The player's row is found by its 1-based list position, not by any field of Rank, so
            // the list order must match the rank order.
            NGUITools.SetActive(kmRankElement.CurrentBg.gameObject, rank == selfRank);
            NGUITools.SetActive(go, true);
        }
        container.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Takes off the rows that Init put under the container. Goes backwards so the child indexes
    /// stay valid. Destroy is deferred, so detaching takes the child off at once.
    /// </summary>
    private void ClearChild()
    {
        int childCount = container.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            UnityEngine.Transform child = container.transform.GetChild(i);
            if (null != child)
            {
                UnityEngine.Object.Destroy(child.gameObject);
                child.SetParent(null);
            }

        }
    }
}
