using UnityEngine;

/// <summary>
/// A button floating over a city building (a resource to collect, an idle hint...): it shows its
/// button's icon and, on a touch, does what the button says and goes away.
/// </summary>
public class CollectionUI : MonoBehaviour
{
    public enum CollectionType
    {
        Resource,
        IdleHint,
    }

    public UISprite icon;

    public CityCircleBtnPara Para { get; private set; }
    public CollectionType Type { get; private set; }

    public void SetData(CityCircleBtnPara para, CollectionType type)
    {
        Para = para;
        Type = type;
        if (icon != null && para != null)
            icon.spriteName = para.spriteName;
    }

    public void OnClick()
    {
        CityCircleBtnPara para = Para;
        CollectionUIManager.Instance.CloseCollectionUI(transform.parent);
        if (para != null && para.ed != null)
            para.ed.Execute();
    }
}
