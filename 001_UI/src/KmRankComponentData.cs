/*
 * Carries the rank rows and the player's own kingdom rank to KmRankComponent, which reads them in
 * Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class KmRankComponentData : IComponentData
{
    public List<Rank> Ranks;
    public long SelfKingdomRank;


    public KmRankComponentData(List<Rank> rank, long selfRank)
    {
        Ranks = rank;
        SelfKingdomRank = selfRank;
    }
}
