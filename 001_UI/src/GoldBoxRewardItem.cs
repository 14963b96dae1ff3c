/*
 * Shows one prize slot of the gold box ring. A known item gets its round quality frame, icon and
 * an amount such as x3; an unknown id hides the frame, shows commonObj and a mystery box icon with
 * no amount. Clicking, through NGUI's OnClick message, opens the item tip for a known item, or
 * otherwise the random reward popup for the box's reward group.
 */
using UnityEngine;
using UI;
using DB;

public class GoldBoxRewardItem : MonoBehaviour
{
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel amountLabel;
    public GameObject commonObj;
    public GameObject highEffectObj;

    private ItemStaticInfo _itemStaticInfo;
    private GoldenBoxMainInfo _mainInfo;

    public void SetData(GoldenBoxMainInfo mainInfo, long itemId, long amount, bool showHighEffect)
    {
        _mainInfo = mainInfo;

        _itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        NGUITools.SetActive(frameTexture.gameObject, null != _itemStaticInfo);

        NGUITools.SetActive(commonObj.gameObject, null == _itemStaticInfo);
        if (null != _itemStaticInfo)
        {
            //设置底图
            BuilderFactory.Instance.Build(frameTexture, _itemStaticInfo.QualityImagePathRound);
            BuilderFactory.Instance.Build(iconTexture, _itemStaticInfo.ImagePath);
            amountLabel.text = string.Format("x{0}", amount.ToString());
        }
        else
        {
            BuilderFactory.Instance.Build(iconTexture, "Texture/ItemIcons/item_mystery_box");
            amountLabel.text = string.Empty;
        }

        NGUITools.SetActive(highEffectObj, showHighEffect);
    }




    void OnClick()
    {
        if (null != _itemStaticInfo)
        {
            Utils.ShowItemTip(_itemStaticInfo.internalId, transform, 0L, 0L, 0);
        }
        else
        {
            GBRandomRewardPopup.Parameter parameter = new GBRandomRewardPopup.Parameter();
            parameter.rewardGroup = _mainInfo.rewardGroup;
            UIManager.inst.OpenPopup("GoldBox/GBRandomRewardPopup", parameter);
        }
    }
}
