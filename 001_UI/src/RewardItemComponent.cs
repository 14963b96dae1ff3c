/// <summary>
/// The rewards block of a mail: lists the fed icons, hidden when there are none.
/// </summary>
public class RewardItemComponent : ComponentRenderBase
{
    public IconListComponent iconList;

    public override void Init()
    {
        var listData = data as IconListComponentData;
        gameObject.SetActive(listData != null && listData.data != null && listData.data.Count > 0);
        iconList.FeedData(data);
    }
}
