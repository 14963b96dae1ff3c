/*
 * Lays out the upgrade panel for AvalonArtifactManager's current type. For gems it shows the
 * purity icon, an "Exp/required" label and a progress slider. It places the table according to the
 * type, then sets a default position for the requirement block and a default scroll clip region.
 * Artifacts adjust these by how many materials have a positive amount, and gems use their own clip
 * region.
 */
using UnityEngine;
using static Materials;

public class GemUpgradeView : MonoBehaviour
{
    public UITexture iconTexture;
    public UILabel purityLabel;
    public UISlider puritySlider;

    public Transform tableTrans;

    public Transform requireTrans;

    public UIScrollView scrollView;

    private IHandbookInfo _gemInfo;
    private DB.GemData _gemData;

    public void SetData()
    {
        if(AvalonArtifactManager.Instance.AvalonType == AvalonType.Gem)
        {
            _gemInfo = AvalonArtifactManager.Instance.GetInfo(AvalonArtifactManager.Instance.CurrentInternalID);
            _gemData = AvalonArtifactManager.Instance.gemData;
            NGUITools.SetActive(iconTexture.gameObject, true);
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
            BuilderFactory.Instance.HandyBuild(iconTexture, itemStaticInfo.ImagePath, null, true, true, string.Empty);
            purityLabel.text = _gemData.Exp.ToString() + "/" + _gemInfo.EssenceToNext.ToString();
            // Casting to float avoids integer division. Example: Exp 30 and EssenceToNext 120 give
            // 0.25.
            puritySlider.value = (float)_gemData.Exp / _gemInfo.EssenceToNext;
        }
        else
        {
            NGUITools.SetActive(iconTexture.gameObject, false);
        }

        if(AvalonArtifactManager.Instance.AvalonType == AvalonType.Emblem)
        {
            tableTrans.localPosition = new Vector3(-122, -588, 0);
        }
        else
        {
            tableTrans.localPosition = new Vector3(-122, -480, 0);
        }

        // Defaults that apply to emblems, and to artifacts whose positive-amount material count is
        // not 2 or 3.
        requireTrans.localPosition = new Vector3(-1278.5f, -289);
        scrollView.panel.baseClipRegion = new Vector4(360f, -448, 1200, 760f);

        if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Artifacts)
        {
            var hanbookInfo = AvalonArtifactManager.Instance.GetInfo(AvalonArtifactManager.Instance.CurrentInternalID);
            var materialsList = AvalonArtifactManager.Instance.GetUpgradeMaterialList(hanbookInfo.InternalID);
            // Only materials with a positive amount count toward the layout.
            int num = 0;
            for (int i = 0; i < materialsList.Count; i++) {
                MaterialElement element = materialsList[i];
                if (element.amount <= 0) continue;
                num++;
            }

            // Two or three materials move the requirement block up and shrink the clip height to
            // 668 or 540. Any other count keeps the defaults.
            switch (num)
            {
                case 1:
                    break;
                case 2:
                    requireTrans.localPosition = new Vector3(-1278.5f, -171);
                    scrollView.panel.baseClipRegion = new Vector4(360f, -402, 1200, 668);
                    break;
                case 3:
                    requireTrans.localPosition = new Vector3(-1278.5f, -33);
                    scrollView.panel.baseClipRegion = new Vector4(360f, -338, 1200, 540);
                    break;
            }
        }
        else if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Gem)
        {
            // Gems keep the default requirement position but use their own clip region.
            scrollView.panel.baseClipRegion = new Vector4(360f, -396, 1200, 656);
        }
    }
}
