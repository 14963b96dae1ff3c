/*
 * Signup stage view: it lists the configured rounds in one of two scroll views and refreshes a
 * stage description label every second. Show activates the object, records the label's color,
 * rebuilds the round list and subscribes to the per-second tick. It then calls the tick handler
 * once so the label is filled at once. Hide deactivates the view, clears the generated items and
 * unsubscribes. The condition link opens a help popup filled with the signup minimums from game
 * config.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;

public class Alliance1v1ActivitySignupView : MonoBehaviour
{
    [SerializeField] private UILabel _labelStageDescription;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private UIScrollView _scrollViewLT3;
    [SerializeField] private UITable _tableLT3;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private UILabel _labelCondition;

    private TemplateAutoGenerator _autoGenerator;
    /// <summary>
    /// Label color recorded in Show so that OnSecond can restore it after turning the text green.
    /// </summary>
    private Color _originColor;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
        _originColor = _labelStageDescription.color;

        ClearData();
        UpdateUI();

        AddEventHandler();
        OnSecond(0);
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
        ClearData();
        RemoveEventHandler();
    }

    public void OnConditionClick()
    {
        // Keys 0 to 3 fill the placeholders of the localized condition text with the minimum
        // level, power, active members and rank from game config.
        Dictionary<string, string> helpDict = new Dictionary<string, string>();
        helpDict.Add("0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_level_min").ToString());
        helpDict.Add("1", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_power_min").ToString());
        helpDict.Add("2", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_active_number_min").ToString());
        helpDict.Add("3", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_rank_min").ToString());
        UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter()
        {
            customContent = new List<string>()
            {
                "event_alliance_fight_sign_up_condition",
                I2.Loc.ScriptLocalization.GetWithPara("event_alliance_fight_sign_up_condition_info", helpDict)
            }
        });
    }

    #region Logic method
    private void AddEventHandler()
    {
        // Removing the handler first stops a repeated Show from subscribing twice.
        Oscillator.Instance.secondEvent -= OnSecond;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        _labelStageDescription.text = ActivityManager.Instance.alliance1v1Data.GetActivityStageDescription();
        // The text is green while the player has not signed up or is being matched; otherwise it
        // gets the recorded color.
        if (!ActivityManager.Instance.alliance1v1Data.IsSelfSignuped || ActivityManager.Instance.alliance1v1Data.IsSelfMatching)
        {
            _labelStageDescription.color = ColorConstant.Green;
        }
        else
        {
            _labelStageDescription.color = _originColor;
        }
    }

    private void ClearData()
    {
        // The generator is null until the first UpdateUI, so this check covers a Hide that runs
        // before any Show.
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    /// <summary>
    /// Hides both scroll views and then shows one based on the round count: up to three rounds use
    /// _scrollView and _table, while four or more use the LT3 pair. Every drag component in the
    /// item prefab is pointed at the chosen scroll view before the generator is created from that
    /// prefab.
    /// </summary>
    private void UpdateUI()
    {
        NGUITools.SetActive(_scrollView.gameObject, false);
        NGUITools.SetActive(_scrollViewLT3.gameObject, false);
        List<Alliance1v1ActivityData.RoundData> roundList = ActivityManager.Instance.alliance1v1Data.ConfigData.RoundDataList;
        if(roundList.Count <= 3)
        {
            NGUITools.SetActive(_scrollView.gameObject, true);
            ModifySV(_itemPrefab.transform, _scrollView);
            _autoGenerator = new TemplateAutoGenerator(_scrollView, _table, _itemPrefab);
        }
        else
        {
            NGUITools.SetActive(_scrollViewLT3.gameObject, true);
            ModifySV(_itemPrefab.transform, _scrollViewLT3);
            _autoGenerator = new TemplateAutoGenerator(_scrollViewLT3, _tableLT3, _itemPrefab);
        }
        _autoGenerator.Set(roundList);

        _labelCondition.text = string.Format("[u]{0}[/u]", Utils.XLAT("event_alliance_fight_sign_up_condition"));
    }

    private void ModifySV(Transform trans, UIScrollView sv)
    {
        // Passing true includes inactive children, so hidden drag areas are rewired too.
        var comps = trans.GetComponentsInChildren<UIDragScrollView>(true);
        if(comps != null)
        {
            for (int idx = 0; idx < comps.Length; idx++)
            {
                comps[idx].scrollView = sv;
            }
        }
    }
    #endregion

}
