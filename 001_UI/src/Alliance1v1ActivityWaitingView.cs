/*
 * Waiting stage view: it shows the alliance matchup panel and refreshes a green stage description
 * every second while visible, subscribing on Show and unsubscribing on Hide.
 */
using UnityEngine;

public class Alliance1v1ActivityWaitingView : MonoBehaviour
{
    [SerializeField] private UILabel _labelStageDescription;
    [SerializeField] private Alliance1v1AllianceVsView _vsView;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
        AddEventHandler();
        // Called once directly so the label is filled before the first tick.
        OnSecond(0);
        UpdateUI();
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
        RemoveEventHandler();
        _vsView.Hide();
    }

    #region Logic method
    private void AddEventHandler()
    {
        // Removing the handler first stops a repeated Show from subscribing twice.
        Oscillator.Instance.secondEvent -= OnSecond;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        _labelStageDescription.text = ActivityManager.Instance.alliance1v1Data.GetActivityStageDescription();
        _labelStageDescription.color = ColorConstant.Green;
    }

    private void UpdateUI()
    {
        _vsView.Show();
    }
    #endregion
}
