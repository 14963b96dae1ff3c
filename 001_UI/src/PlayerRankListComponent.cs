/*
 * Fills one row of a player ranking list from a PlayerRankListData and the row's zero-based index.
 * It sets the portrait with its title decoration and the name, with the bracketed acronym placed
 * before the name when there is one. The rank is shown either as an icon, for indexes covered by
 * RankIconPathList, or as a number. When CustomizeBackground is set, a background is chosen by the
 * row's position.
 */
using DG.Tweening;
using UnityEngine;
using UI;

public class PlayerRankListComponent : MonoBehaviour
{
    public UILabel LabelRank;
    public UITexture TexRank;

    public UITexture TexPortrait;
    public UILabel LabelName;

    public UISprite SpriteBackground;


    [Header("Rank Icon 123...")]
    public bool UseRankIcon;

    public string[] RankIconPathList;

    [Header("Customize background")]
    public bool CustomizeBackground;
    public GameObject GoBGFirst;
    public GameObject GoBGSecond;
    public GameObject GoBGThird;
    public GameObject GoBGNormal_1;
    public GameObject GoBGNormal_2;

    /// <summary>
    /// Keeps the last data passed to SetData.
    /// </summary>
    PlayerRankListData _data;

    public virtual void SetData(int index, PlayerRankListData data)
    {
        _data = data;
        if (TexPortrait != null)
        {
            CustomIconLoader.Instance.requestCustomIcon(TexPortrait, data.Portrait, data.Icon, false);

            LordTitlePayload.Instance.ApplyUserAvator(TexPortrait, data.LordTitle, 1);
        }

        if (LabelName != null)
        {
            if (!string.IsNullOrEmpty(data.Acronym))
            {
                LabelName.text = "[" + data.Acronym + "]" + data.Name;
            }
            else
            {
                LabelName.text = data.Name;
            }
        }

        if (UseRankIcon)
        {
            // The index must fall inside the icon list. With 3 paths, indexes 0 to 2 get icons and
            // index 3 falls back to the number.
            if (0 <= index && index <= RankIconPathList.Length - 1)
            {
                Utils.SetActive(LabelRank.gameObject, false);
                Utils.SetActive(TexRank.gameObject, true);

                string path = RankIconPathList[index];
                BuilderFactory.Instance.HandyBuild(TexRank, path, null, isUseTextureSize: true);
            }
            else
            {
                Utils.SetActive(LabelRank.gameObject, true);
                Utils.SetActive(TexRank.gameObject, false);

                // The text shows data.Rank, not the row index.
                LabelRank.text = data.Rank.ToString();
            }
        }
        else
        {
            Utils.SetActive(LabelRank.gameObject, true);
            Utils.SetActive(TexRank.gameObject, false);

            LabelRank.text = data.Rank.ToString();
        }

        if (CustomizeBackground)
        {
            // Rows 0 to 2 each have their own background. From row 3 the two normal backgrounds
            // alternate: row 3 uses Normal_2 and row 4 uses Normal_1.
            Utils.SetActive(GoBGFirst, index == 0);
            Utils.SetActive(GoBGSecond, index == 1);
            Utils.SetActive(GoBGThird, index == 2);
            Utils.SetActive(GoBGNormal_1, index > 2 && index % 2 == 0);
            Utils.SetActive(GoBGNormal_2, index > 2 && index % 2 == 1);
        }
    }
}
