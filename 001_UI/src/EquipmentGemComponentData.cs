/*
 * Wraps a gem data wrapper so a gem row can receive it as component data.
 */
using DB;

public class EquipmentGemComponentData : IComponentData
{
    public GemDataWrapper dataWrapper;

    public EquipmentGemComponentData(GemDataWrapper dataWrapper)
	{
		this.dataWrapper = dataWrapper;
	}
}
