/*
 * Template slot for one of the top kingdoms. It uses its list index as the rank, loads the
 * matching rank icon and sets the flag and name. It also marks the player's own kingdom and
 * switches on only the frame for that rank.
 */
using UnityEngine;

public class KMRankSlot : TemplateBaseUI
{
    [SerializeField] private UITexture _textureRank;
    [SerializeField] private UISprite _spriteFlag;
    [SerializeField] private UILabel _labelKingdom;
    [SerializeField] private UISprite[] _spriteRankFrams;
    [SerializeField] private GameObject _objSelfKingdom;
    private KMRankData _rankData;
    
    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        _rankData = data as KMRankData;
        UpdateUI();
    }
    
    private void UpdateUI()
    {
        if (_rankData == null)
        {
            return;
        }
        // The index is zero-based, so the first slot is rank 1 and loads
        // "Texture/LeaderboardIcons/icon_no1".
        long rank = _index + 1;
        
        BuilderFactory.Instance.HandyBuild(_textureRank, "Texture/LeaderboardIcons/icon_no" + rank, null, true, true, string.Empty);
        _spriteFlag.spriteName = "icon_flag_" + _rankData.Flag;
        // An empty name falls back to a generic localized kingdom label, followed by " #" and the
        // world id.
        _labelKingdom.text = (string.IsNullOrEmpty(_rankData.KingdomName) ? Utils.XLAT("id_kingdom") : _rankData.KingdomName)
                             + " #" + _rankData.Kingdom;
        _objSelfKingdom.SetActive(_rankData.IsSelfKingdom);
        for (int i = 0; i < _spriteRankFrams.Length; i++)
        {
            // Frame i is active only when i equals rank - 1, so ranks past the array's length
            // leave all frames off.
            if (rank - 1 == i)
                _spriteRankFrams[i].gameObject.SetActive(true);
            else
                _spriteRankFrams[i].gameObject.SetActive(false);
        }
    }
}
