/// <summary>
/// One benefit line of a piece of equipment: the benefit, and for an enhance comparison its value
/// at the next level.
/// </summary>
public class EquipmentBenefitComponentData : IComponentData
{
    public Benefits.BenefitValuePair benefit;
    public bool hasNext;
    public float nextValue;

    public EquipmentBenefitComponentData(Benefits.BenefitValuePair benefit)
    {
        this.benefit = benefit;
    }

    public EquipmentBenefitComponentData(Benefits.BenefitValuePair benefit, float nextValue)
    {
        this.benefit = benefit;
        this.hasNext = true;
        this.nextValue = nextValue;
    }
}
