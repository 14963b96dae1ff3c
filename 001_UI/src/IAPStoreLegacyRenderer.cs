/*
 * Hooks one button that opens the monthly special store dialog in its full package listing, with
 * no group to focus and no entry source.
 */
using UnityEngine;

public class IAPStoreLegacyRenderer : IAPStoreRenderer
{
    public UIButton buttonEnter;

    private void Awake()
    {
        UIEventListener.Get(buttonEnter.gameObject).onClick = OnLegacyButtonClick;
    }

    private void OnDestroy()
    {
        // Cleared on destroy so the button no longer calls into this component.
        UIEventListener.Get(buttonEnter.gameObject).onClick = null;
    }

    public override void UpdateUI()
    {

    }

    private void OnLegacyButtonClick(GameObject go)
    {
        Utils.ShowMonthlySpecialStore(new IAPStoreMonthlySpecialDlg.Parameter
        {
            groupId = null,
            enterSource = null,
            displayType = IAPStoreMonthlySpecialDlg.Parameter.DisplayType.All
        });
    }
}
