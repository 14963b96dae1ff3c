/*
 * Builds a two-column list of stat entries from the hashtable held in ArtifactComponentData. Each
 * entry's value is parsed into a float, and the entries are sorted by the Priority of their
 * property definition. The sorted entries are then laid out two per row in rows added under a new
 * container. Each key is mapped to a long ID through the local benefit table, and that ID is
 * looked up in the property config to get the name and the display string.
 */
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ArtifactComponent : ComponentRenderBase
{
    public GameObject Parent;
    public GameObject Element;
    public GameObject Container;

    /// <summary>
    /// Holds one table entry: the raw key and its value parsed to a float.
    /// </summary>
    public class ArtifactElement
    {
		public string Key;
		public float Value;
        public ArtifactElement(string key, float value)
        {
            this.Key = key;
            this.Value = value;
        }
	}

    public override void Init()
    {
        base.Init();
        ArtifactComponentData data = this.data as ArtifactComponentData;
        Hashtable artifacts = data.artifactTable;

        List<ArtifactElement> list = new List<ArtifactElement>();
        foreach (DictionaryEntry pair in artifacts)
        {
            float value = 0;
            // value is passed by ref, so UpdateData writes the parsed number straight into the
            // local.
            DB.DatabaseTools.UpdateData(pair.Value.ToString(), ref value);
            list.Add(new ArtifactElement(pair.Key.ToString(), value));
        }
        // Ascending by Priority, so lower priorities come first. Both keys go through the same
        // long-ID lookup used for display, so each key must exist in DB_Properties or the indexer
        // access is reached with an unknown ID.
        list.Sort(delegate (ArtifactElement x, ArtifactElement y)
        {
            string kx = DB.DBManager.inst.DB_Local_Benefit.GetLongID(x.Key);
            string ky = DB.DBManager.inst.DB_Local_Benefit.GetLongID(y.Key);
            PropertyDefinition dx = ConfigManager.inst.DB_Properties[kx];
            PropertyDefinition dy = ConfigManager.inst.DB_Properties[ky];
            return dx.Priority.CompareTo(dy.Priority);
        });

        GameObject go = NGUITools.AddChild(Parent, Container);
        // Steps by two because each row shows a pair. With 5 entries, rows are built at i = 0, 2
        // and 4, and the last row hides its second column.
        for (int i = 0; i < list.Count; i += 2)
        {
            GameObject element = NGUITools.AddChild(go, Element);
            string xKey = DB.DBManager.inst.DB_Local_Benefit.GetLongID(list[i].Key);
            PropertyDefinition dx = ConfigManager.inst.DB_Properties[xKey];
            element.transform.FindChild("key0").GetComponent<UILabel>().text = dx.Name;
            element.transform.FindChild("value0").GetComponent<UILabel>().text = dx.ConvertToDisplayString(list[i].Value);
            if (i + 1 < list.Count)
            {
                string yKey = DB.DBManager.inst.DB_Local_Benefit.GetLongID(list[i + 1].Key);
                PropertyDefinition dy = ConfigManager.inst.DB_Properties[yKey];
                element.transform.FindChild("key1").GetComponent<UILabel>().text = dy.Name;
                element.transform.FindChild("value1").GetComponent<UILabel>().text = dy.ConvertToDisplayString(list[i + 1].Value);
            }
            else
            {
                element.transform.FindChild("key1").gameObject.SetActive(false);
                element.transform.FindChild("value1").gameObject.SetActive(false);
            }
        }
        // Runs once after every row is added, so the table lays out the full set.
        go.GetComponent<TableContainer>().ResetPosition();
    }
}
