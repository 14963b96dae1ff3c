using UI;
using UnityEngine;

/// <summary>
/// The alliance chest dialog ("AllianceChest/AllianceChestDialog") with its two pages: the
/// alliance's chest library and the player's personal chests (to send to members).
/// </summary>
public class AllianceChestDialog : Dialog
{
    public enum Page
    {
        ChestLibrary,
        PersonalChest,
    }

    public class Parameter : DialogParameter
    {
        public Page page;
    }

    [SerializeField]
    private GameObject _pageChestLibrary;
    [SerializeField]
    private GameObject _pagePersonalChest;

    public Page CurrentPage { get; private set; }

    public override void OnOpen(UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        ShowPage(param != null ? param.page : Page.ChestLibrary);
    }

    public void ShowPage(Page page)
    {
        CurrentPage = page;
        _pageChestLibrary.SetActive(page == Page.ChestLibrary);
        _pagePersonalChest.SetActive(page == Page.PersonalChest);
    }

    public void OnChestLibraryTabClick()
    {
        ShowPage(Page.ChestLibrary);
    }

    public void OnPersonalChestTabClick()
    {
        ShowPage(Page.PersonalChest);
    }

    public void OnCloseClick()
    {
        UIManager.inst.CloseDlg();
    }
}
