/*
 * HUD button for the VIP timed package. Init subscribes to the per-second tick and Dispose
 * unsubscribes, so the two must be paired. Each tick hides the whole object in Alliance1v1 mode;
 * otherwise it shows the object and toggles _root and the remaining-time label based on IsOpen. A
 * click opens the package dialog only while the package is open.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// vip等级限时礼包.
/// </summary>
public class VIPPackageHUD : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private UILabel _labelRemainTime;

    public GameObject Go { get { return this.gameObject; } }

    public void Init()
    {
        Oscillator.Instance.secondEvent += this.OnSecond;
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= this.OnSecond;
    }

    public bool Visible { get { return _root.activeInHierarchy; } }

    private void OnSecond(int second)
    {
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // Reactivated on every tick outside that mode, so leaving the mode restores the HUD within
        // a second.
        this.gameObject.SetActive(true);
        VIPPackageActivityData data = ActivityManager.Instance.vipPackageData;
        if (IsOpen())
        {
            // Remaining seconds are the end timestamp minus server time: end 1000 with now 940
            // gives 60.
            long endTime = data.EndTime - NetServerTime.inst.ServerTimestamp;
            Utils.SetActive(_root, true);
            string remainTime = Utils.FormatTime(endTime, true, false, true);
            _labelRemainTime.text = remainTime;
        }
        else
        {
            Utils.SetActive(_root, false);
        }
    }

    /// <summary>
    /// Invoked on HUD clicked by editor.
    /// </summary>
    public void OnHUDClicked()
    {
        if (IsOpen())
        {
            UIManager.inst.OpenDlg("VIP/VIPPackageDialog");
        }
    }

    private bool IsOpen()
    {
        VIPPackageActivityData data = ActivityManager.Instance.vipPackageData;
        // Open requires non-empty data that has started and holds at least one level config.
        return !data.IsEmpty() && data.IsStart() && data.ConfigList.Count > 0;
    }
}
