/*
 * Shows one magic ladder fight result. OnShow reads a Parameter, turns on either the win object or
 * the lose object, and fills in the rival's name and rank. The close button closes this popup by
 * its own ID. Only winWar, rivalName and rivalRank reach the widgets.
 */
using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// 魔能天梯战报：胜负、对手名字与排名（MagicLadderManager.DecodeBattleLog解析战报后由OpenWarReport打开）。
/// </summary>
public class MagicLadderWarReportPopup : Popup
{
    public enum ReportType
    {
        Rob,
        Defend,
        Revenge,
    }

    public class Parameter : Popup.PopupParameter
    {
        public Hashtable troops;      // 开战时双方的部队
        public string rivalName;
        public long rivalRank;
        public bool winWar;           // 我方是否胜利
        public Hashtable mailData;    // 战报详情
        public bool isFightMonster;
        public ReportType _reportType;
        public bool fromViewLog;      // 从战斗日志打开
    }

    [SerializeField]
    private GameObject _objWin;
    [SerializeField]
    private GameObject _objLose;
    [SerializeField]
    private UILabel _labelRivalName;
    [SerializeField]
    private UILabel _labelRivalRank;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // If the parameter is null or of another type, only the base popup is shown, and the marks
        // and labels keep whatever they held before.
        if (param == null)
            return;
        NGUITools.SetActive(_objWin, param.winWar);
        NGUITools.SetActive(_objLose, !param.winWar);
        _labelRivalName.text = param.rivalName;
        _labelRivalRank.text = param.rivalRank.ToString();
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
