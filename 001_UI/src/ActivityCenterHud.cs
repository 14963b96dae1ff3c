/*
 * HUD button for the activity center. It is hidden while the game mode is Alliance1v1Mode. Its
 * new-activity flag is refreshed on every per-second tick rather than by an event. Init subscribes
 * to the mode-change and second events, and Dispose must remove both.
 */
using UnityEngine;

public class ActivityCenterHud : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField] private GameObject _newActivityFlag;

    public GameObject Go
    {
        get
        {
            return gameObject;
        }
    }

    public void Init()
    {
        GameEngine.Instance.OnGameModeChanged += OnGameModeChanged;
        Oscillator.Instance.secondEvent += OnSecondTick;
        // Applies the current mode right away, because the mode event only fires on later changes.
        UpdateUI();
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeChanged -= OnGameModeChanged;
        Oscillator.Instance.secondEvent -= OnSecondTick;
    }

    public bool Visible
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    private void OnGameModeChanged(GameEngine.GameMode currentGameMode)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        NGUITools.SetActive(gameObject, GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.Alliance1v1Mode);
    }

    private void OnSecondTick(int delta)
    {
        // The flag is optional; without it the tick does nothing.
        if(_newActivityFlag != null)
        {
            _newActivityFlag.SetActive(ActivityManager.Instance.HasNewActivty);
        }
    }
    
    public void OnActivityBtPressed()
    {
        OperationTrace.TraceClick(ClickArea.ActivityCenter);

        ActivityManager.Instance.OpenActivityCenter();
    }
}
