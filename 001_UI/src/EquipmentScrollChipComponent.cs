/*
 * Renders one scroll-chip tile for combining: icon, background, optional name, a held/required
 * count and a notice once enough chips are held. Init reads the chip config from the data and sets
 * every part; Dispose releases the two textures built there. Clicks go to OnSelectedHandler, and
 * press and release start and stop the item tip.
 */
using System;
using UnityEngine;

public class EquipmentScrollChipComponent : ComponentRenderBase
{
    public Action<EquipmentScrollChipComponent> OnSelectedHandler;

    public UITexture icon;
    public UILabel amount;
    public UITexture background;
    public GameObject selected;
    public UILabel nameLabel;
    public UILabel lvLabel;

    public GameObject noticeTip;
    public GameObject combineUniqueTip;
    public GameObject combineTip;

    public ConfigEquipmentScrollChipInfo chipInfo;

    public EquipmentScrollChipComponetData scrollChipComponentData;

    public override void Init()
    {
        scrollChipComponentData = data as EquipmentScrollChipComponetData;
        chipInfo = scrollChipComponentData.equipmentScrollChipInfo;

        BuilderFactory.Instance.Build(icon, scrollChipComponentData.ItemInfo.ImagePath);
        Utils.SetItemBackground(background, scrollChipComponentData.ItemInfo.internalId);
        long itemAmount = ItemBag.Instance.GetItemCount(scrollChipComponentData.ItemInfo.ID);
        if (amount != null)
        {
            int reqValue = chipInfo.combineReqValue;
            long mineValue = ItemBag.Instance.GetItemCount(scrollChipComponentData.ItemInfo.internalId);
            // The held count shows red when below the requirement, e.g. 3 held of 5 gives
            // "[FF0000]3[-]/5", while 5 of 5 is white.
            string colorHeader = reqValue > mineValue ? "[FF0000]" : "[FFFFFF]";
            string combine = colorHeader + mineValue + "[-]/" + reqValue;
            amount.text = combine;
        }

        if (nameLabel != null)
        {
            Utils.SetItemName(nameLabel, scrollChipComponentData.ItemInfo.internalId);
        }

        Select = false;
        if (noticeTip != null)
        {
            // Lit once the bag count reaches the combine requirement.
            noticeTip.SetActive(itemAmount >= chipInfo.combineReqValue);
        }
        // Both combine tips start hidden on every Init, so a reused tile does not keep an earlier
        // state.
        combineUniqueTip.SetActive(false);
        combineTip.SetActive(false);
    }

    public override void Dispose()
    {
        BuilderFactory.Instance.Release(icon);
        BuilderFactory.Instance.Release(background);
    }

    public bool Select
    {
        set
        {
            if (selected != null)
            {
                selected.SetActive(value);
            }
        }
    }

    public void OnClick()
    {
        if (OnSelectedHandler != null)
        {
            OnSelectedHandler(this);
        }
    }

    public void OnPressItem()
    {
        Utils.DelayShowTip(scrollChipComponentData.ItemInfo.internalId, transform);
    }

    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }
}
