/*
 * Shows a "new" or sale tag on an IAP package or store tab. On first use it loads the GroupLabel
 * prefab, adds it as a child and finds its LabelNew and LabelSale labels. Each SetData call then
 * shows one of those labels, or neither, according to the label string.
 */
using UnityEngine;

public class IAPPackageGroupLabel : MonoBehaviour
{
    private const string PATH = "Prefab/UI/Dialogs/IAPWindow/GroupLabel";
    private UILabel _labelTag;

    private GameObject _prefab;
    private GameObject _tag;
    private UILabel _labelNew;
    private UILabel _labelSale;

    public void SetData(string label)
    {
        // When the is_iap_label switch is off, SetData returns before building anything, so the
        // tag never appears.
        if (!SwitchManager.Instance.GetSwitch("is_iap_label"))
        {
            return;
        }
        // The tag is created once per component and the loaded prefab is kept. Later calls only
        // switch and retext the two labels.
        if (null == _tag)
        {
            if (null == _prefab)
            {
                _prefab = AssetManager.Instance.HandyLoad(PATH, null) as GameObject;
            }
            _tag = NGUITools.AddChild(gameObject, _prefab);
            _labelNew = _tag.transform.Find("LabelNew").GetComponent<UILabel>();
            _labelSale = _tag.transform.Find("LabelSale").GetComponent<UILabel>();
        }

        if (!string.IsNullOrEmpty(label))
        {
            // A non-empty label other than "new" or "discount" changes nothing, so both labels
            // keep the state left by the previous call.
            if (label == "new")
            {
                _labelNew.gameObject.SetActive(true);
                _labelSale.gameObject.SetActive(false);
                _labelNew.text = Utils.XLAT("iap_package_new_tag");
            }
            else if (label == "discount")
            {
                _labelNew.gameObject.SetActive(false);
                _labelSale.gameObject.SetActive(true);
                _labelSale.text = Utils.XLAT("iap_package_premium_tag");
            }
        }
        else
        {
            _labelNew.gameObject.SetActive(false);
            _labelSale.gameObject.SetActive(false);
        }
    }
}
