using DB;

/// <summary>
/// Moves a kingdom quest card to the stage that the server time has reached.
/// </summary>
public static class KingdomQuestDataEx
{
	/// <summary>A preparing card becomes acceptable at its prepare time; true when the stage changed.</summary>
	public static bool UpdateState(KingdomQuestData data, long now)
	{
		if (data == null)
		{
			return false;
		}
		if (data.State == KingdomQuestData.RefreshState.Preparing && now >= data.PrepareTime)
		{
			data.State = KingdomQuestData.RefreshState.Acceptable;
			return true;
		}
		return false;
	}
}
