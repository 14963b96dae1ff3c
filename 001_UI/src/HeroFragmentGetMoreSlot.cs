// 精灵王碎片单个文本获取传送或者跳转

using UI;

/// <summary>
/// Hero fragment get more slot.
/// </summary>
public class HeroFragmentGetMoreSlot : TemplateBaseUI {

    public override void SetData(int index, object data) {
        base.SetData(index, data);
    }

    public void OnGotoClick() {
        // 首先关掉所有弹窗
        UIManager.inst.CloseAllPopup();
        // Popups are closed before branching, so the close happens for any index; index 0 opens
        // the recruit dialog only after the temple info request reports success, index 1 opens the
        // store, and any other index does nothing more.
        if (Index == 0) {
            // 招募
            MessageHub.inst.GetPortByAction("Legend:getTempleInfo").SendRequest(null, (ret, data) => {
                if (ret) {
                    UIManager.inst.OpenDlg("HeroCard/HeroRecruitDlg", null);
                }
            });
        } else if (Index == 1) {
            // 直购，进入商店页面
            Utils.ShowIAPStore();
        }            
    }
}
