using System.Collections;
using UI;

/// <summary>
/// The policy notice that the login reply can bring ("policies": title and content); the game goes
/// on into the city once the player closes it.
/// </summary>
public class NoticePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public Hashtable ht;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Hashtable ht = (orgParam as Parameter).ht;
        titleLabel.text = ht["title"] as string;
        contentLabel.text = ht["content"] as string;
    }

    public override void OnClickCloseBtn()
    {
        base.OnClickCloseBtn();
        Preloader.OnInitDataFinish();
    }
}
