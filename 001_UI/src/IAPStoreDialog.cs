using UI;

/// <summary>
/// The store dialog ("IAP/IAPStoreDialog") opened on a package group (Utils.ShowIAPStore): its
/// groupId names the group shown first; none shows the store's first group.
/// </summary>
public class IAPStoreDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public string groupId;
        public string enterSource;
        public bool sortByGroupId;
    }

    public string GroupId { get; private set; }

    public override void OnOpen(UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        GroupId = param != null ? param.groupId : null;
    }
}
