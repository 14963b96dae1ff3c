/*
 * Toggles a HUD button and its equipped marker from a feature switch and the equipped state,
 * refreshing once on start and then on every oscillator second tick, while a click leads either to
 * the main dialog or to a toast.
 */
using UI;
using UnityEngine;

public class AvalonArtifactHUD : MonoBehaviour
{
    public GameObject GoIsOpen;
    public GameObject GoWithArtifacts;

    private void Start()
    {
        // Refreshes at once so visibility is right before the first tick.
        OnSecond(0);
    }


    private void OnEnable()
    {
        // Paired with OnDisable, so a hidden HUD stops polling.
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void OnDisable()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int second)
    {
        bool isOpenSwitch = SwitchManager.Instance.GetSwitch("is_avalon_artifact");
        bool isAnyEquipped = AvalonArtifactManager.Instance.IsAnyEquipped();

        Utils.SetActive(GoIsOpen, isOpenSwitch);
        Utils.SetActive(GoWithArtifacts, isAnyEquipped);
    }



    public void OnHUDClick()
    {
        LinkerHub.Instance.DisposeHint(transform);

        if (SwitchManager.Instance.GetSwitch("is_avalon_artifact"))
        {
            // Unlock is checked only when the switch is on; otherwise the closed toast wins.
            if (AvalonArtifactManager.Instance.CheckUnlock())
            {
                UIManager.inst.OpenDlg("AvalonArtifact/AvalonArtifactMainDlg");
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_function_unlock", "0", AvalonArtifactManager.Instance.GetUnlockLevel()));
            }
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_function_close"));
        }
    }

}
