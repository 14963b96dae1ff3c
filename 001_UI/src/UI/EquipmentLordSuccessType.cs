/*
 * Tells which of two equipment actions succeeded: enhancing or forging.
 */
namespace UI
{
	public enum EquipmentLordSuccessType
	{
		EnhanceSuccess,
		ForgeSuccess
	}
}
