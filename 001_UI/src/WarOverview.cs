using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One side's head in a battle report: portrait, name, place, power and troops lost, and the
/// legends (parliament heroes) that fought; the player background grows for more than four.
/// </summary>
public class WarOverview : MonoBehaviour
{
    public class Data
    {
        public string name;
        public string icon;
        public string setIcon;
        public int lordTitleId;
        public bool isNpc;
        public long k;
        public long x;
        public long y;
        public long powerlost;
        public Hashtable dsht;
        public long trooplost;
        public List<Hashtable> mylegend;
        public bool isMerlinTrials;
        public bool isMerlinTower;
    }

    public UITexture portrait;
    public UILabel nameLabel;
    public UILabel coordinateLabel;
    public UILabel powerLostLabel;
    public UILabel troopLostLabel;
    public UISprite playerBG;
    public int playerBGHeight = 200;
    public int playerBGBigHeight = 300;

    private Data _data;

    public void SeedData(Data data)
    {
        _data = data;
        nameLabel.text = data.name;
        // A monster or an NPC shows its own picture; a player its set picture, else the portrait.
        if (data.isNpc || data.isMerlinTrials || data.isMerlinTower)
        {
            BuilderFactory.Instance.HandyBuild(portrait, data.icon);
        }
        else
        {
            CustomIconLoader.Instance.requestCustomIcon(portrait, data.icon, data.setIcon);
            LordTitlePayload.Instance.ApplyUserAvator(portrait, data.lordTitleId);
        }
        coordinateLabel.text = MapUtils.GetCoordinateString(data.k, data.x, data.y);
        powerLostLabel.text = Utils.FormatThousands(data.powerlost.ToString());
        troopLostLabel.text = Utils.FormatThousands(data.trooplost.ToString());
        UpdatePlayerBGHeight(false);
    }

    public int GetParliamentHeroCount()
    {
        return _data != null && _data.mylegend != null ? _data.mylegend.Count : 0;
    }

    public void UpdatePlayerBGHeight(bool big)
    {
        playerBG.height = big ? playerBGBigHeight : playerBGHeight;
    }
}
