/*
 * Parses one ranking entry from a server hashtable. The uid comes from the top level and the rank
 * from the caller. The display fields come from a nested table stored under the "name" key.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using DB;

public class PlayerRankListData {

    public long Uid;

    public int Rank;

    public string Acronym;

    public string Name;

    public string Icon;

    public long LordTitle;

    public string Portrait;
	
    public long SymbolCode;

    public virtual void Decode(int rank, Hashtable ht)
    {
        this.Uid = 0;
        DatabaseTools.UpdateData(ht, "uid", ref this.Uid);

        this.Rank = rank;

        Hashtable playerInfo = null;

        // The fields below are reset and read only when the nested table is found; otherwise they
        // keep their earlier values.
        if (DatabaseTools.UpdateData(ht, "name", ref playerInfo))
        {

            // Each field is reset before it is read, so an entry decoded again does not carry over
            // the previous entry's value through this path.
            this.Acronym = string.Empty;
            DatabaseTools.UpdateData(playerInfo, "acronym", ref this.Acronym);

            this.Name = string.Empty;
            DatabaseTools.UpdateData(playerInfo, "name", ref this.Name);
            this.Icon = string.Empty;
            DatabaseTools.UpdateData(playerInfo, "icon", ref this.Icon);

            this.LordTitle = 0;
            DatabaseTools.UpdateData(playerInfo, "lord_title", ref this.LordTitle);

            this.Portrait = string.Empty;
            DatabaseTools.UpdateData(playerInfo, "portrait", ref this.Portrait);

            this.SymbolCode = 0;
            DatabaseTools.UpdateData(playerInfo, "symbol_code", ref this.SymbolCode);
        }
    }
}
