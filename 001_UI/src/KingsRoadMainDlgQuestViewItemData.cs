/// <summary>
/// Wraps one quest entry so a quest view item can be fed it.
/// </summary>
public class KingsRoadMainDlgQuestViewItemData : IComponentData
{
    public KingsRoad_SomDayQuestItem element;
    public KingsRoadMainDlgQuestViewItemData(KingsRoad_SomDayQuestItem element)
    {
        this.element = element;
    }
}
