/*
 * Widget references for one ranking row filled by KmRankComponent; bgs is indexed by row style 0
 * to 4.
 */
using UnityEngine;

public class KmRankElement : MonoBehaviour
{
    public UILabel LbKingdomName;
    public UILabel LbScore;
    public UILabel LbRank;
    public UISprite FlagIcon;
    public UISprite CurrentBg;
    public GameObject KingdomIcon;
    public UITexture ranktexture;
    public UISprite[] bgs;
}
