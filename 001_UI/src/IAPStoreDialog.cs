using UI;

/// <summary>
/// The parameter of the store that Utils.ShowIAPStore opens ("IAP/IAPStoreDialog", whose prefab
/// holds IAPStoreWindowDialog): groupId names the package group whose tab is shown first.
/// </summary>
public class IAPStoreDialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public string groupId;
        public string enterSource;
        public bool sortByGroupId;
    }
}
