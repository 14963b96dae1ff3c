/*
 * Fills one row of a not-enough-resource list. The row gets an icon, an optional quality frame and
 * a lack-count text, all chosen by the entry's resource type. The five basic resources use fixed
 * icon paths and a shortened thousands count. Items look up their icon and frame in the item
 * config and show the raw count.
 */
using UnityEngine;

public class NotEnoughResourceItem : MonoBehaviour
{
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel valueLabel;

    public void SetData(ResourceVO resourceVO)
    {
        string framePath = null;
        string resourcePath = null;
        string resourceStr = null;
        // Only the Item case sets framePath, so the five basic resources always end with the frame
        // hidden.
        switch (resourceVO.resourceType)
        {
            case ResourceType.Food:
                resourcePath = "Texture/BuildingConstruction/food_icon";
                resourceStr = Utils.FormatShortThousands(resourceVO.lackCount);
                break;
            case ResourceType.Wood:
                resourcePath = "Texture/BuildingConstruction/wood_icon";
                resourceStr = Utils.FormatShortThousands(resourceVO.lackCount);
                break;
            case ResourceType.Silver:
                resourcePath = "Texture/BuildingConstruction/silver_icon";
                resourceStr = Utils.FormatShortThousands(resourceVO.lackCount);
                break;
            case ResourceType.Ore:
                resourcePath = "Texture/BuildingConstruction/ore_icon";
                    resourceStr = Utils.FormatShortThousands(resourceVO.lackCount);
                    break;
            case ResourceType.Steel:
                resourcePath = "Texture/BuildingConstruction/steel_icon";
                    resourceStr = Utils.FormatShortThousands(resourceVO.lackCount);
                    break;

            // Scroll sets neither path nor text; the frame is hidden, the icon is built with a
            // null path and the label gets null.
            case ResourceType.Scroll:
                break;
            case ResourceType.Item:
                // The frame's final visibility is decided after the switch. If the item id is
                // missing from the config, both paths stay null, but the count is still shown.
                NGUITools.SetActive(frameTexture.gameObject, false);
                var itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(resourceVO.ID);
                if (itemStaticInfo != null)
                {
                    framePath = itemStaticInfo.QualityImagePath;
                    resourcePath = itemStaticInfo.ImagePath;
                }
                resourceStr = resourceVO.lackCount.ToString();
                break;
        }
        // Shows the frame exactly when a frame path was found, and builds it only in that case.
        NGUITools.SetActive(frameTexture.gameObject, null != framePath);
        if (null != framePath)
        {
            BuilderFactory.Instance.Build(frameTexture, framePath);
        }
        BuilderFactory.Instance.Build(iconTexture, resourcePath);
        if (valueLabel)
        {
            valueLabel.text = resourceStr;
        }
    }
}
