/*
 * Shows both alliances of a 1v1 match: detail panels, score labels, a balance slider and a
 * generated list of per-type vs rows. Each Show first clears the previous rows through Hide. It
 * then orders the two alliances by SignupData.IsLeftArea, so the left alliance goes to the self
 * widgets. UpdateUI fills the panels and scores and ends with UpdateVsUI, which builds a new
 * TemplateAutoGenerator over the payload's vs list.
 */
using UnityEngine;

public class Alliance1v1AllianceVsView : MonoBehaviour
{
    [SerializeField]
    UILabel _labelSelfAllianceScore;
    [SerializeField]
    UILabel _labelOppAllianceScore;
    [SerializeField]
    Alliance1v1AllianceDetailUI _selfAllianceUi;
    [SerializeField]
    Alliance1v1AllianceDetailUI _oppAllianceUi;
    [SerializeField]
    UISlider _vsSlider;

    [SerializeField]
    UIScrollView _scrollView;
    [SerializeField]
    UITable _table;
    [SerializeField]
    GameObject _itemPrefab;

	/// <summary>
	/// Replaced on every UpdateVsUI; Hide clears the rows of the latest generator and does nothing
	/// before the first build.
	/// </summary>
	TemplateAutoGenerator _autoGenerator;

	public void Show()
	{
		Hide();

		Alliance1v1ActivityData data = ActivityManager.Instance.alliance1v1Data;
		if (data.SignupData.IsLeftArea)
		{
			UpdateUI(data.SelfAllianceData, data.OppAllianceData);
		}
		else
		{
			UpdateUI(data.OppAllianceData, data.SelfAllianceData);
		}
    }

    /// <summary>
    /// Same ordering as Show(), but with caller-supplied data, such as alliances built from a match
    /// result.
    /// </summary>
    public void Show(Alliance1v1ActivityData.MatchAllianceData selfData, Alliance1v1ActivityData.MatchAllianceData oppData)
	{
		Hide();
		
		if (ActivityManager.Instance.alliance1v1Data.SignupData.IsLeftArea)
		{
			UpdateUI(selfData, oppData);
		}
		else
		{
			UpdateUI(oppData, selfData);
		}
    }

	public void Hide()
	{
		if (_autoGenerator != null)
        {
			_autoGenerator.Clear();
        }
    }

	void UpdateScoreText(long blueScore, long redScore)
	{
		if (ActivityManager.Instance.alliance1v1Data.SignupData.IsLeftArea)
		{
			_labelSelfAllianceScore.text = string.Format("{0}({1})", blueScore, Utils.XLAT("event_alliance_fight_score_self_alliance"));
		}
		else if (!ActivityManager.Instance.alliance1v1Data.SignupData.IsLeftArea)
		{
			_labelOppAllianceScore.text = string.Format("{0}({1})", redScore, Utils.XLAT("event_alliance_fight_score_self_alliance"));
		}
	}

	void UpdateUI(Alliance1v1ActivityData.MatchAllianceData selfData, Alliance1v1ActivityData.MatchAllianceData oppData)
	{
		if (selfData == null || oppData == null)
			return;

		_selfAllianceUi.SetData(selfData);
		_oppAllianceUi.SetData(oppData);

		// Before fighting, both sides show the configured admission score (0 if it is missing)
		// instead of their live scores.
		if (ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_WAITING || ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_PREPARE)
		{
			long enterScore = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_admission_score", 0);
			_labelSelfAllianceScore.text = enterScore.ToString();
			_labelOppAllianceScore.text = enterScore.ToString();
		}
		else
		{
			_labelSelfAllianceScore.text = selfData.Score.ToString();
			_labelOppAllianceScore.text = oppData.Score.ToString();
		}

		if (_vsSlider)
		{
			// The slider shows the left side's share of the total, e.g. 30 vs 10 gives 0.75; when
			// both are 0 it is set to 0.5, so the bar sits in the middle without dividing by zero.
			if (selfData.Score == 0 && oppData.Score == 0)
				_vsSlider.value = 0.5f;
			else
				_vsSlider.value = (float)selfData.Score / (selfData.Score + oppData.Score);
		}

		UpdateVsUI();
	}

	void UpdateVsUI()
	{
		if (_itemPrefab == null)
			return;

		var matchData = Alliance1v1ActivityPayload.Instance.GetMatchVsDataList();

        _autoGenerator = new TemplateAutoGenerator(_scrollView, _table, _itemPrefab);
		_autoGenerator.Set(matchData);
	}
}
