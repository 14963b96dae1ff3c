using System;
using System.Collections.Generic;
using UI;

/// <summary>
/// An NPC says its lines (npcDialogs, text terms) one at a time; a touch shows the next line, and
/// after the last one the popup closes and onCloseHandler runs.
/// </summary>
public class NpcDialogPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public List<string> npcDialogs;
        public Action onCloseHandler;
        public bool isUsedInDragonKnight;
    }

    public UILabel content;

    private Parameter _param;
    private int _index;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _param = orgParam as Parameter;
        _index = 0;
        ShowLine();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Action onClose = _param == null ? null : _param.onCloseHandler;
        _param = null;
        if (onClose != null)
            onClose();
    }

    public void OnClick()
    {
        _index++;
        if (_param == null || _param.npcDialogs == null || _index >= _param.npcDialogs.Count)
        {
            UIManager.inst.ClosePopup(ID);
            return;
        }
        ShowLine();
    }

    void ShowLine()
    {
        if (_param != null && _param.npcDialogs != null && _index < _param.npcDialogs.Count)
            content.text = Utils.XLAT(_param.npcDialogs[_index]);
    }
}
