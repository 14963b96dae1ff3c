/*
 * List slot that draws one Alliance1v1AllianceVsData row: a name, a tip, the two sides' values and
 * an icon. SetData casts the item and redraws; an item of another type leaves the labels as they
 * were. After ROUND_END the slot shows final scores, otherwise the live text from GetVsSpeed.
 */
using UnityEngine;

public class Alliance1v1AllianceVsSlot : TemplateBaseUI
{
	[SerializeField]
	UILabel _labelLeftCount;
	[SerializeField]
	UILabel _labelRightCount;
	[SerializeField]
	UITexture _textureType;
	[SerializeField]
	UILabel _labelType;
	[SerializeField]
	UILabel _labelTips;

	Alliance1v1AllianceVsData _vsData;


	public override void SetData(int index, object data)
	{
		_vsData = data as Alliance1v1AllianceVsData;
		UpdateUI();
	}


	void UpdateUI()
	{
		if (_vsData == null)
			return;

		_labelType.text = _vsData.GetVsName();
		if (ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_END)
		{
			if (_vsData.VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			{
				_labelTips.text = Utils.XLAT("event_alliance_fight_point_provide");
				// Buildings show only the final score, e.g. "+120"; monsters show the kill count
				// and the final score, mirrored on the right.
				_labelLeftCount.text = "+" + _vsData.GetFinalVsScore(true);
				_labelRightCount.text = "+" + _vsData.GetFinalVsScore(false);
			}
			else
			{
				_labelTips.text = Utils.XLAT("event_alliance_fight_monster_kill");
				_labelLeftCount.text = string.Format("{0} (+{1})", _vsData.GetVsNumber(true), _vsData.GetFinalVsScore(true));
				_labelRightCount.text = string.Format("(+{1}) {0}", _vsData.GetVsNumber(false), _vsData.GetFinalVsScore(false));
			}
		}
		else
		{
			_labelLeftCount.text = _vsData.GetVsSpeed(true);
			_labelRightCount.text = _vsData.GetVsSpeed(false);
			if (_vsData.VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			{
				_labelTips.text = Utils.XLAT("event_alliance_fight_building_occupied");
			}
			else
			{
				_labelTips.text = Utils.XLAT("event_alliance_fight_monster_kill");
			}
		}
			
		// The icon is loaded from the config image path for the same kind and type.
		BuilderFactory.Instance.HandyBuild(_textureType, _vsData.GetVsImagePath(), null);
	}
}
