/*
 * Draws one row of the coin-source list. From its int index it shows the source's subtitle and
 * progress as "value/max" with the value in green; for example, 3 of 10 renders as a green 3
 * followed by "/10".
 */
using UnityEngine;

/// <summary>
/// 秘藏卡来源的
/// </summary>
public class SecretTerritoryCoinSourceSlot : TemplateBaseUI
{
    [SerializeField]
    private UILabel _labelSubtitle;
    [SerializeField]
    private UILabel _labelValue;

    //========================   override  ================================
    public override void SetData(int index, object data)
    {
        // Data must be a boxed int; anything else throws on this cast.
        int dataIndex = (int)data;

        _labelSubtitle.text = DB.FortuneHeraldBoxData.CoinSourceData.GetSubtitleByIndex(dataIndex);
        // Starts at 0 and is replaced with the tracked value when the player has box data.
        _labelValue.text = string.Format("{0}/{1}", ColorConstant.FormatWithColor("0", ColorConstant.Green), DB.FortuneHeraldBoxData.CoinSourceData.GetSourceMaxValueByIndex(dataIndex));

        var woodenBookData = DB.DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid);
        if (woodenBookData != null)
        {
            _labelValue.text = string.Format("{0}/{1}", ColorConstant.FormatWithColor(woodenBookData.traceData.GetSourceValueByIndex(dataIndex).ToString(), ColorConstant.Green), DB.FortuneHeraldBoxData.CoinSourceData.GetSourceMaxValueByIndex(dataIndex));
        }
    }
}
