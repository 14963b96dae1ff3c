/*
 * Fills one alliance's card in the matchup from a MatchAllianceData: name with tag, kingdom,
 * symbol, and either member counts or the leader name depending on the signup round state. SetData
 * stores the data and redraws at once.
 */
using UnityEngine;

public class Alliance1v1AllianceDetailUI : MonoBehaviour
{
    [SerializeField] private UILabel _labelAllianceName;
    [SerializeField] private UILabel _labelAllianceKingdom;
    [SerializeField] private UILabel _labelAllianceMemberCount;
    [SerializeField] private UILabel _labelAllianceLeaderName;
    [SerializeField] private AllianceSymbol _allianceSymbol;

    private Alliance1v1ActivityData.MatchAllianceData _matchData;
    public void SetData(Alliance1v1ActivityData.MatchAllianceData matchData)
    {
        _matchData = matchData;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Shows the tag in parentheses followed by the name, for example (ABC)Name.
        _labelAllianceName.text = string.Format("({0}){1}", _matchData.AllianceTag, _matchData.AllianceName);
        _labelAllianceKingdom.text = string.Format("{0} #{1}", Utils.XLAT("id_kingdom"), _matchData.WorldId);
        // From waiting through end, the label shows joined members against total members, except
        // in ROUND_WAITING, where only the total is shown. Earlier states show the leader name in
        // this label instead.
        if (ShouldShowMember())
        {
            _labelAllianceMemberCount.text = Utils.XLAT("event_alliance_fight_join_num", 
                "0", _matchData.JoinMemberCount,
                "1", _matchData.MemberCount);
            if(ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_WAITING)
            {
                _labelAllianceMemberCount.text = Utils.XLAT("alliance_fight_member_num",
                    "0", _matchData.MemberCount);
            }
        }
        else
        {
            _labelAllianceMemberCount.text = Utils.XLAT("alliance_fight_leader_name", "0", _matchData.AllianceLeaderName);
        }

        // The leader label is optional; Unity's object check skips it when it is unassigned.
        if (_labelAllianceLeaderName)
        {
            _labelAllianceLeaderName.text = Utils.XLAT("alliance_fight_leader_name", "0", _matchData.AllianceLeaderName);
        }

        _allianceSymbol.SetSymbols(_matchData.SymbolCode);
    }

    private bool ShouldShowMember()
    {
        Alliance1v1ActivityData activityData = ActivityManager.Instance.alliance1v1Data;
        switch (activityData.SignupRoundData.RoundState)
        {
            case Alliance1v1ActivityData.RoundState.ROUND_WAITING:
            case Alliance1v1ActivityData.RoundState.ROUND_PREPARE:
            case Alliance1v1ActivityData.RoundState.ROUND_START:
            case Alliance1v1ActivityData.RoundState.ROUND_END:            
                return true;
        }
        return false;
    }

}
