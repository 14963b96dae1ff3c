/*
 * Shows the tactics point cost of one skill against the player's current points, and offers a way
 * to make more. SetData looks up the skill by id and redraws; the dialog calls it from its own
 * UpdateUI, which is how this slot refreshes. The points-versus-cost comparison drives the label
 * tint, the yes and no icons and the get-more button.
 */
using UnityEngine;

public class TacticsUpgradeSlot : MonoBehaviour
{
    [SerializeField]
    private UITexture _texture;
    [SerializeField]
    private UILabel _labelNeedPoints;
    [SerializeField]
    private GameObject _objYes;
    [SerializeField]
    private GameObject _objNo;
    [SerializeField]
    private UIButton _buttonGetMore;

    public ArmySkillInfo _armySkillInfo;

    public void SetData(long skillId)
    {
        _armySkillInfo = ConfigManager.inst.DB_ArmySkill.Get(skillId);
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (_armySkillInfo == null)
            return;

        BuilderFactory.Instance.HandyBuild(_texture, TacticsPayload.Instance.TacticsPointImagePath);

        long curPoint = TacticsPayload.Instance.GetTacticsPoint();
        long requirePoint = _armySkillInfo.GetUpgradeRequirePoint();

        // The label reads as the point name, then current/required, both passed through
        // FormatThousands; when short, the current value is wrapped in an NGUI color tag, as with
        // 1200 of 5000.
        if (curPoint >= requirePoint)
            _labelNeedPoints.text = string.Format("{2} {0}/{1}", Utils.FormatThousands(curPoint.ToString()), Utils.FormatThousands(requirePoint.ToString()), TacticsPayload.Instance.TacticsPointName);
        else
            _labelNeedPoints.text = string.Format("{2} [fb1506]{0}[-]/{1}", Utils.FormatThousands(curPoint.ToString()), Utils.FormatThousands(requirePoint.ToString()), TacticsPayload.Instance.TacticsPointName);

        // Exactly one of the yes and no icons is active, and the get-more button appears only with
        // the no icon.
        NGUITools.SetActive(_objYes, curPoint >= requirePoint);
        NGUITools.SetActive(_objNo, curPoint < requirePoint);
        NGUITools.SetActive(_buttonGetMore.gameObject, curPoint < requirePoint);
    }

    public void OnGetButtonClick()
    {
        // While points are already being made, only a toast is shown and the making dialog does
        // not open.
        if (TacticsPayload.Instance.IsTacticsPointMaking())
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_tomes_in_making"));
            return;
        }
         
        UI.UIManager.inst.OpenDlg("TacticsMakeBookDlg", new TacticsMakeBookDlg.Parameter(), true, true, true);
    }
}
