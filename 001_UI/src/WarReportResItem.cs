/*
 * Shows one hero-equipment reward entry. SetItem converts the count and type strings to numbers,
 * shows the count in short thousands form and looks up the equipment config by type, using its
 * asset filename as the sprite or a default sprite name when that filename is empty.
 */
using UnityEngine;
using DB;

public class WarReportResItem : MonoBehaviour {
    private const string defaultItem = "helmet";
    private Hero_EquipmentData _item;

    public UISprite spriteIcon;
    public UILabel labelCount;

    public void SetItem(string type, string count)
    {
        long intCount = 0;
        DatabaseTools.UpdateData(count, ref intCount);
        labelCount.text = Utils.FormatShortThousands(intCount);
        long intType = 0;
        DatabaseTools.UpdateData(type, ref intType);
        _item = ConfigManager.inst.DB_Hero_Equipment.GetData(intType);
        spriteIcon.spriteName = !string.IsNullOrEmpty(_item.Asset_Filename) ? _item.Asset_Filename : defaultItem;
    }

    /// <summary>
    /// Press and hover both route to the same show/hide pair.
    /// </summary>
    public void OnPress(bool isDown)
    {
        if (isDown)
        {
            ShowTooltip();
        }
        else
        {
            HideTooltip();
        }
    }

    public void OnHover(bool isOver)
    {
        if (isOver)
        {
            ShowTooltip();
        }
        else
        {
            HideTooltip();
        }
    }

    void ShowTooltip()
    {
    }

    void HideTooltip()
    {
    }
}
