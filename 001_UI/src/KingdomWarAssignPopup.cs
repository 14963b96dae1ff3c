/*
 * Report popup for resources assigned after a kingdom war. OnShow converts the mail's "data" entry
 * to JSON and deserializes it into ATData, then shows the mail body and builds the reward icons.
 * Icons are produced only for a wonder-war resource-assign mail that carries a resource map; any
 * other mail feeds an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using Pathfinding.Serialization.JsonFx;

public class KingdomWarAssignPopup : BaseReportPopup
{
    private ATData _atd;

    [SerializeField]
    private UILabel _content;
    [SerializeField]
    private RewardItemComponent _ric;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The hashtable is round-tripped through JSON so JsonFx can map its keys onto the ATData
        // fields by name.
        string json = Utils.Object2Json(dtm.hashtable["data"]);
        _atd = JsonReader.Deserialize<ATData>(json);
        Init();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    /// <summary>
    /// Mirrors the payload keys; only resource is read in this popup.
    /// </summary>
    public class ATData
    {
        public int k;
        public int x;
        public int y;
        public int portrait;
        public string icon;
        public int lord_title;
        public string name;
        public Dictionary<string, long> resource;
    }

    private void Init()
    {
        _content.text = dtm.mail.GetBodyString();
        AnalyzeRewards();
    }

    public const string RESOURCE_ICON_PATH = "Texture/BuildingConstruction/";
    private void AnalyzeRewards()
    {
        List<IconData> rsList = new List<IconData>();
        if (_atd.resource != null)
        {
            IconData rsData = null;
            if (dtm.mail.type == MailType.MAIL_TYPE_WONDER_WAR_ASSIGN_RESOURCE)
            {
                // TryGetValue leaves amount at 0 for a missing key, so an absent resource still
                // shows as "+0" instead of being skipped.
                long amount;
                string value = "0";

                _atd.resource.TryGetValue("food", out amount);
                value = Utils.FormatShortThousandsLong(amount);
                // Each icon pairs an image under RESOURCE_ICON_PATH with the localized resource
                // name and the formatted amount prefixed by "+".
                rsData = new IconData(RESOURCE_ICON_PATH + "food_icon", new string[] {Utils.XLAT("id_food"), "+" + value });
                rsList.Add(rsData);

                _atd.resource.TryGetValue("wood", out amount);
                value = Utils.FormatShortThousandsLong(amount);
                rsData = new IconData(RESOURCE_ICON_PATH + "wood_icon", new string[] { Utils.XLAT("id_wood"), "+" + value });
                rsList.Add(rsData);

                _atd.resource.TryGetValue("ore", out amount);
                value = Utils.FormatShortThousandsLong(amount);
                rsData = new IconData(RESOURCE_ICON_PATH + "ore_icon", new string[] { Utils.XLAT("id_ore"), "+" + value });
                rsList.Add(rsData);

                _atd.resource.TryGetValue("silver", out amount);
                value = Utils.FormatShortThousandsLong(amount);
                rsData = new IconData(RESOURCE_ICON_PATH + "silver_icon", new string[] { Utils.XLAT("id_silver"), "+" + value });
                rsList.Add(rsData);
            }
        }

        // Icons keep the fixed order food, wood, ore, silver.
        IconListComponentData data = new IconListComponentData(rsList);
        _ric.FeedData(data);
    }
}
