/*
 * Popup that shows a HelpSeriesView when it opens and hides it when it closes. When the popup is
 * the map help popup, it also sets the payload's help guide flag.
 */
using UnityEngine;
using UI;

public class Alliance1v1ActivityHelpPopup : Popup
{
    // Editor fields.
    [SerializeField] private HelpSeriesView _helpView;

    // Public methods.
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        this.UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        _helpView.Hide();
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(this.ID);
    }

    // Local functions
    void UpdateUI()
    {
        _helpView.Show();
        // The "(Clone)" suffix that Unity adds to instantiated objects is removed first. The flag
        // is set if the remaining name is a substring of the map help popup path.
        if("Alliance1v1/AllianceVersusMapHelpPopup".Contains(this.gameObject.name.Replace("(Clone)", string.Empty)))
        {
            Alliance1v1ActivityPayload.Instance.SetHelpGuideFlag();
        }
    }
}
