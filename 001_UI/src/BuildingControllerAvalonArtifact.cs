/*
 * Drives a building that shows one object while the "is_avalon_artifact" switch is on and another
 * while the artifact manager reports anything equipped. InitBuilding fetches the manager,
 * subscribes OnSecond to the per-second oscillator event and runs it at once. Dispose unsubscribes
 * and drops the manager, so OnSecond and OnHUDClick rely on InitBuilding having run first.
 */
using UI;

public class BuildingControllerAvalonArtifact : BuildingControllerNew
{
    public UnityEngine.GameObject GoIsOpen;
    public UnityEngine.GameObject GoWithArtifacts;

    private AvalonArtifactManager manager;

    public override void InitBuilding()
    {
        manager = AvalonArtifactManager.GetInstance(AvalonType.Artifacts);
        //没有任何关联数据类型推送，因为机器都带了动作，所以需要轮询刷新
        Oscillator.Instance.secondEvent -= OnSecond;
        // Removing first keeps a repeated InitBuilding from subscribing OnSecond twice.
        Oscillator.Instance.secondEvent += OnSecond;
        //main thread update UI.
        OnSecond(0);
    }

    public override void Dispose()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }

        manager = null;
    }

    private void OnSecond(int second)
    {
        bool isSwitchOn = SwitchManager.Instance.GetSwitch("is_avalon_artifact");
        bool isAnyEquipped = manager.IsAnyEquipped();
        Utils.SetActive(GoIsOpen, isSwitchOn);
        Utils.SetActive(GoWithArtifacts, isAnyEquipped);
    }

    public void OnHUDClick()
    {
        //点击后，龙堡上H标消失
        LinkerHub.Instance.DisposeHint(transform);
        // The dialog opens only when the switch is on and the manager reports the feature
        // unlocked; otherwise each case shows its own toast.
        if (SwitchManager.Instance.GetSwitch("is_avalon_artifact"))
        {
            if (manager.CheckUnlock())
            {
                UIManager.inst.OpenDlg("AvalonArtifact/AvalonArtifactMainDlg", null, true, true, true);
            }
            else
            {
                // The manager's unlock level is passed into the localized message.
                UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_function_unlock", "0", manager.GetUnlockLevel()), null, 3f, false);
            }
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_function_close"), null, 3f, false);
        }
    }
}
