/*
 * Fills one row of a required-resource list from a ResourceVO: the icon, an optional quality
 * frame, the have/need text, the enough or not-enough markers, and a get-more button. When the
 * resource is short, the button gets a tag label taken from the VO's IAP package group. Clicking
 * the button acts by resource type. Steel opens the steel dialog. Items go to OnClickGetMoreItem,
 * with equipment layouts first passing through a reminder popup. OnClickGetMoreItem picks a buy
 * popup, the IAP store page or a toast based on the VO's state. Clicking the icon shows a tip, but
 * only for items.
 */
using System;
using SimpleJson;
using UnityEngine;
using UI;

public class RequireResourceItem : MonoBehaviour
{
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel valueLabel;

    public GameObject notEnoughObj;
    public GameObject enoughObj;
    public GameObject getMoreBtnObj;

    /// <summary>
    /// Row data stored by SetData. Every click handler reads it, so SetData has to run before any
    /// click.
    /// </summary>
    ResourceVO _resourceVO;

    /// <summary>
    /// Created the first time a group needs showing, under the button, and reused after that. It is
    /// hidden when a later call has no group.
    /// </summary>
    IAPPackageGroupLabel _tagLabel;
    public void SetData(ResourceVO resourceVO)
    {
        _resourceVO = resourceVO;

        string framePath = null;
        string iconPath = null;
        // Basic resources hide the frame and use a fixed icon path. Items show the frame and take
        // both paths from the item config. Scroll sets neither, so both paths stay null.
        switch (resourceVO.resourceType)
        {
            case ResourceType.Food:
                NGUITools.SetActive(frameTexture.gameObject, false);
                iconPath = "Texture/BuildingConstruction/food_icon";
                break;
            case ResourceType.Wood:
                NGUITools.SetActive(frameTexture.gameObject, false);
                iconPath = "Texture/BuildingConstruction/wood_icon";
                break;
            case ResourceType.Silver:
                NGUITools.SetActive(frameTexture.gameObject, false);
                iconPath = "Texture/BuildingConstruction/silver_icon";
                break;
            case ResourceType.Ore:
                NGUITools.SetActive(frameTexture.gameObject, false);
                iconPath = "Texture/BuildingConstruction/ore_icon";
                break;
            case ResourceType.Steel:
                NGUITools.SetActive(frameTexture.gameObject, false);
                iconPath = "Texture/BuildingConstruction/steel_icon";
                break;
            case ResourceType.Scroll:
                break;
            case ResourceType.Item:
                NGUITools.SetActive(frameTexture.gameObject, true);
                var iteminfo = ConfigManager.inst.DB_Items.GetItem(resourceVO.ID);
                
                framePath = iteminfo.QualityImagePath;
                iconPath = iteminfo.ImagePath;
                break;
        }
        // Both textures are built for every type. For basic resources and Scroll the frame path is
        // null.
        BuilderFactory.Instance.Build(frameTexture, framePath, (complete) => { }, true, true);
        BuilderFactory.Instance.Build(iconTexture, iconPath, (complete) => { }, true, true);

        string startColor = "[e71200]";
        string endColor = "[-]";
        string valueLabelStr = "";    
        // When something is lacking, the have count is wrapped in an NGUI colour tag, and [-]
        // closes it. The "/" and the need count that follow keep the label's own colour.
        if (resourceVO.lackCount > 0)
        {
            valueLabelStr = startColor + Utils.ConvertNumberToNormalString((long)resourceVO.haveCount) + endColor + "/" + Utils.ConvertNumberToNormalString(resourceVO.needCount);
        }
        else
        {
            valueLabelStr = Utils.ConvertNumberToNormalString((long)resourceVO.haveCount) + "/" + Utils.ConvertNumberToNormalString(resourceVO.needCount);
        }
        valueLabel.text = valueLabelStr;

        // lackCount above zero shows notEnoughObj and the get-more button. enoughObj is active in
        // the opposite case, so exactly one of the two markers is visible.
        NGUITools.SetActive(notEnoughObj, resourceVO.lackCount > 0);
        NGUITools.SetActive(getMoreBtnObj, resourceVO.lackCount > 0);
        if (resourceVO.lackCount > 0)
        {
            // The tag is refreshed only when something is lacking. With no IAP package the group
            // is null, and AddTagLabel then hides any label it made before.
            AddTagLabel(getMoreBtnObj, resourceVO.IAPpackage != null ? resourceVO.IAPpackage.group : null);
        }

        NGUITools.SetActive(enoughObj.gameObject, resourceVO.lackCount <= 0);

    }

    /// <summary>
    /// Returns without change if go is null or has no UIButton beneath it. The true argument means
    /// inactive children are searched too.
    /// </summary>
    void AddTagLabel(GameObject go, IAPPackageGroupInfo groupInfo)
    {
        if (go == null)
        {
            return;
        }
        UIButton btn = go.GetComponentInChildren<UIButton>(true);
        if (btn == null)
        {
            return;
        }

        if (groupInfo == null)
        {
            if (null != _tagLabel)
            {
                NGUITools.SetActive(_tagLabel.gameObject, false);
            }
            return;
        }

        if (null == _tagLabel)
        {
            GameObject labelObj = new GameObject();
            labelObj.transform.SetParent(btn.transform);
            UIWidget widget = labelObj.AddComponent<UIWidget>();
            widget.width = 100;
            widget.height = 100;

            var widgetBtn = btn.GetComponent<UIWidget>();
            // Places the 100x100 tag near the button's right edge, 10 units up, at 0.7 scale. For
            // a 200-wide button, x = (200 - 100) / 2 - 10 = 40.
            widget.transform.localPosition = new Vector3((widgetBtn.width - widget.width) / 2 - 10, 10, 0);
            widget.transform.localScale = Vector3.one * 0.7f;

            _tagLabel = labelObj.AddComponent<IAPPackageGroupLabel>();
        }
        NGUITools.SetActive(_tagLabel.gameObject, true);
        _tagLabel.SetData(groupInfo.Label);
    }
   
    public void OnClickGetMoreBtn()
    {
        
        // Only Steel and Item do anything. The other resource types fall through with no effect.
        switch (_resourceVO.resourceType)
        {
            case ResourceType.Food:
                break;
            case ResourceType.Wood:
                break;
            case ResourceType.Silver:
                break;
            case ResourceType.Ore:
                break;
            case ResourceType.Steel:
                UIManager.inst.CloseAllPopup(null);
                UIManager.inst.OpenDlg("Equipment/SteelItemsDlg",
                    new SteelItemsDlg.OpenParameter()
                    {
                        IAPpackage = _resourceVO.IAPpackage
                    });

                break;
            case ResourceType.Scroll:
                break;
            case ResourceType.Item:
                ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_resourceVO.ID);
                // Equipment layouts first show a reminder popup whose get-more callback is
                // OnClickGetMoreItem. Once GetEquipmentLayoutRemind reports the stored flag as
                // set, they go straight to OnClickGetMoreItem like any other item.
                if (itemStaticInfo.Type == ItemBag.ItemType.equipment_layout)
                {
                    if (!RequireResourceManager.Instance.GetEquipmentLayoutRemind())
                    {
                        EquipmentScrollItemGetMorePopUp.OpenParameter para = new EquipmentScrollItemGetMorePopUp.OpenParameter();
                        para.onClickGetMore = OnClickGetMoreItem;
                        UIManager.inst.OpenPopup("EquipmentLord/EquipmentScrollItemGetMorePopUp", para);
                    }
                    else
                    {
                        OnClickGetMoreItem();
                    }
                }
                else
                {
                    OnClickGetMoreItem();
                }
                break;
        }
    }

    public void OnClickResourceIcon()
    {
        switch (_resourceVO.resourceType)
        {
            case ResourceType.Food:
                break;
            case ResourceType.Wood:
                break;
            case ResourceType.Silver:
                break;
            case ResourceType.Ore:
                break;
            case ResourceType.Steel:
                break;
            case ResourceType.Scroll:
                break;
            case ResourceType.Item:
                Utils.ShowItemTip(_resourceVO.ID,iconTexture.transform);
                break;
        }
    }

    void OnClickGetMoreItem()
    {
        // Routes by the state GetState computed. Both gold-buyable states open the buy popup for
        // the VO's shop entry, and IAPAndGold also passes the IAP package. IAPNotGold closes
        // popups and opens the store for the package's group. NotIAPNotGold only shows a toast,
        // and None does nothing.
        switch (_resourceVO.state)
        {
            case ResourceState.CanOnlyGold:
                {
                    var shopStaticInfo = _resourceVO.shopInfo;
                    ItemUseOrBuyPopup.Parameter buyPara = new ItemUseOrBuyPopup.Parameter();
                    buyPara.shop_id = shopStaticInfo.internalId;
                    buyPara.type = ItemUseOrBuyPopup.Parameter.Type.BuyItem;
                    buyPara.closeSelf = true;
                    UIManager.inst.OpenPopup("ItemUseOrBuyPopup", buyPara);
                    
                }
                break;
            case ResourceState.IAPAndGold:
                {
                    var shopStaticInfo = _resourceVO.shopInfo;
                    ItemUseOrBuyPopup.Parameter buyPara = new ItemUseOrBuyPopup.Parameter();
                    buyPara.shop_id = shopStaticInfo.internalId;
                    buyPara.type = ItemUseOrBuyPopup.Parameter.Type.BuyItem;
                    buyPara.IAPpackage = _resourceVO.IAPpackage;
                    buyPara.closeSelf = true;
                    UIManager.inst.OpenPopup("ItemUseOrBuyPopup", buyPara);
                }
                break;
            case ResourceState.IAPNotGold:
                UIManager.inst.CloseAllPopup(null);
                AvalonArtifactManager.ShowIAPByGroupID(_resourceVO.IAPpackage.group.internalId);
                break;
            case ResourceState.NotIAPNotGold:
                UIManager.inst.toast.Show(Utils.XLAT("toast_equippment_no_package_on_sale"), null);
                break;
        }
    }


}
