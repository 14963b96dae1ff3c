/*
 * Shows or hides a crystal marker over an occupied resource tile and colors it by who holds it:
 * the local player, a member of the player's alliance, or anyone else, who also gets a sword
 * marker. CanHaveIndicator decides which tiles qualify and UpdateUI applies the state. For enemy
 * tiles, UpdateTipUI may then hide the marker again.
 */
using UnityEngine;

public class ResSpriteIndicator : SpriteIndicator
{
    static Color playerColor = new Color(0.0f, 0.8156863f, 0.02745098f, 1.0f);
    static Color enemyColor = new Color(0.7921569f, 0.14509805f, 0.14509805f, 1.0f);
	static Color allyColor = Utils.GetColorFromHex(0x00ADFF);

    [SerializeField]
    GameObject m_Sword;

    /// <summary>
    /// tileData.OwnerID != 0 means Occuiped
    /// </summary>
    /// <param name="tileData"></param>
    /// <returns></returns>
    public static bool CanHaveIndicator(TileData tileData)
    {
        // True only for an owned tile of one of the four resource types or a pit mine; any other
        // type, or an unowned tile, gets no indicator.
        if (tileData.OwnerID != 0)
        {
            switch (tileData.TileType)
            {
                case TileType.Resource1:
                case TileType.Resource2:
                case TileType.Resource3:
                case TileType.Resource4:
                case TileType.PitMine:
                    return true;
            }
        }
        return false;
    }

    public override void UpdateUI(TileData tile)
    {
        // An unowned tile hides both the sword and the whole indicator.
        if(tile.OwnerID==0L)
        {
            m_Sword.SetActive(false);
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        if(tile.OwnerID == PlayerData.inst.uid)
        {
            m_Sword.SetActive(false);
            m_Crystal.color = playerColor;
        }
        else
        {
            DB.AllianceData alliance = PlayerData.inst.allianceData;
            // With no alliance data the owner counts as an enemy even if the alliance ids match,
            // since the id comparison runs only inside this branch.
            if (alliance != null)
            {
                if (tile.AllianceID == PlayerData.inst.allianceId)
                {
                        m_Crystal.color = allyColor ;
                        m_Sword.SetActive(false);
                }
                else
                {
                    m_Crystal.color = enemyColor;
                    m_Sword.SetActive(true);
                    UpdateTipUI(tile);
                }
            }
            else
            {
                m_Crystal.color = enemyColor;
                m_Sword.SetActive(true);
                UpdateTipUI(tile);
            }
        }
    }
    }

    private void UpdateTipUI(TileData tile)
    {
        // Runs only for enemy-colored tiles. When the local user is a foreigner and
        // IsPlayerCurrentJoined(0) reports true, a tile whose owner has a different AcGroupId
        // hides the indicator that UpdateUI has just turned on.
        if (PlayerData.inst.userData.IsForeigner)
        {
            if (AllianceWarPayload.Instance.IsPlayerCurrentJoined(0))
            {
                if (tile.UserData != null && tile.UserData.AcGroupId != PlayerData.inst.userData.AcGroupId)
                {
                    NGUITools.SetActive(gameObject, false); 
                }
            }
        }
    }
}
