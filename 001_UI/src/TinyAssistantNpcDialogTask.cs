/*
 * Shows a single NPC dialog line taken from Param1 after closing all popups and the open dialog.
 * It finishes the task when that dialog closes, unless the task has already been destroyed. The
 * window-clear subscription is removed on the first clear or on disposal, whichever comes first.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;

public class TinyAssistantNpcDialogTask : TinyAssistantTask
{



    protected override void ExecuteDefault()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();

        NpcDialogPopup.Parameter parameter = new NpcDialogPopup.Parameter();
        var dialog = new List<string>();
        dialog.Add(Data.Param1);
        parameter.onCloseHandler = OnCloseHandler;
        parameter.npcDialogs = dialog;
        parameter.isUsedInDragonKnight = true;
        UIManager.inst.OpenPopup(@"GroupQuest/NpcDialogPopup", parameter);

        UIManager.inst.OnWindowClear += OnWindowClear;
    }

    void OnWindowClear()
    {
        UIManager.inst.OnWindowClear -= OnWindowClear;
    }

    protected override void DiposeExtraData()
    {
        UIManager.inst.OnWindowClear -= OnWindowClear;
    }

    void OnCloseHandler()
    {
        if (isDestroy)
        {
            return;
        }

        Finish();
    }

}
