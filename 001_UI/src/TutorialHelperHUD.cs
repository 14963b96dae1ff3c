/*
 * Keeps the tutorial-helper entrance button and its red dot in sync with the payload, refreshing
 * whenever quest data changes and once per second while enabled. Clicking the button opens the
 * helper popup, records the red-point hint and traces the click with the server timestamp.
 */
using DB;
using UI;
using UnityEngine;

public class TutorialHelperHUD : MonoBehaviour
{
    [SerializeField] private GameObject _root;
    [SerializeField] private GameObject _redPoint;

    private void OnEnable()
    {
        var questDB = DBManager.inst.DB_Quest;
        // Removing before adding prevents duplicate handlers across repeated enables.
        questDB.onDataChanged -= OnDataChanged;
        questDB.onDataChanged += OnDataChanged;

        Oscillator.Instance.secondEvent -= OnSecond;
        Oscillator.Instance.secondEvent += OnSecond;

        // Refresh immediately so the entrance is correct before the first event arrives.
        OnDataChanged(0);
    }

    private void OnDisable()
    {
        var questDB = DBManager.inst.DB_Quest;
        questDB.onDataChanged -= OnDataChanged;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    private void OnDataChanged(long internalId)
    {
        NGUITools.SetActive(_root, TutorialHelperPayload.Instance.IsEntranceShow);
        NGUITools.SetActive(_redPoint, TutorialHelperPayload.Instance.IsEntranceRedPointShow);
    }

    private void OnSecond(int time)
    {
        // The per-second tick reuses the same refresh, and the refresh ignores the id argument.
        OnDataChanged(0);
    }

    public void OnHelperButtonClick()
    {
        UIManager.inst.OpenPopup("Tutorial/TutorialHelperPopup", null);
        TutorialHelperPayload.Instance.CacheHelperRedPointHint();
        OperationTrace.TraceClick(ClickArea.TutorialHelper + "Entrance", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
    }
}
