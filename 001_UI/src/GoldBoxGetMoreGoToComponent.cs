/*
 * A go-to row: SetData stores a go-to type and shows its description from GoldBoxManager, and a
 * click asks GoldBoxManager to go there.
 */
using UnityEngine;

public class GoldBoxGetMoreGoToComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelDesc;

    private ConfigSpecialItemDropGroup.GoTo _gotoType;

    public void SetData(ConfigSpecialItemDropGroup.GoTo gotoType)
    {
        _gotoType = gotoType;
        _labelDesc.text = GoldBoxManager.Instance.GetGoToDesc(gotoType);
    }

    public void OnGoToClicked()
    {
        GoldBoxManager.Instance.GoTo(_gotoType);
    }
}
