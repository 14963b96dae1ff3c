/*
 * Entry button that opens the lucky card dialog, visible only when the activity is open at Start.
 */
using UnityEngine;

/// <summary>
/// 惊喜抽奖入口按钮
/// </summary>
public class LuckyCardSubHud : MonoBehaviour
{
    public void OnGotoClick()
    {
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.OpenDlg("LuckyCard/LuckyCardDlg");
    }

    // Use this for initialization
    public void Start()
    {
        this.gameObject.SetActive(LuckyCardManager.Instance.IsActivityOpen);
    }
}
