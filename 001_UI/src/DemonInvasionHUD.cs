using UnityEngine;

/// <summary>
/// The timer bar of the demon invasion map: the local player's current march (to a fortress, to a
/// special demon or back), with its target and the time left. A click focuses the troop.
/// </summary>
public class DemonInvasionHUD : MonoBehaviour
{
    public class TimerHUDData
    {
        public long startTime;
        public long duration;
        /// <summary>1 to a fortress, 2 to a special demon, 3 back from one.</summary>
        public int troopType;
        public string content = string.Empty;
    }

    [SerializeField]
    private UILabel _labelContent;
    [SerializeField]
    private UILabel _labelTime;

    private TimerHUDData _data;

    public void UpdateTimer(TimerHUDData data)
    {
        _data = data;
        _labelContent.text = data.content;
        gameObject.SetActive(true);
        Refresh();
    }

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        if (_data == null)
            return;
        long left = _data.startTime + _data.duration - NetServerTime.inst.ServerTimestamp;
        if (left <= 0)
        {
            _data = null;
            gameObject.SetActive(false);
            return;
        }
        _labelTime.text = Utils.FormatTime(left);
    }

    public void OnClick()
    {
        DemonInvasionManager.Instance.FocusMyTroop();
    }
}
