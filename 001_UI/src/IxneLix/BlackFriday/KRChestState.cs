/*
 * Lists the four states a chest can be in, None being zero.
 */
namespace IxneLix.BlackFriday
{
	public enum KRChestState
	{
		None,
		NotClaimed,
		CanClaim,
		Claimed
	}
}
