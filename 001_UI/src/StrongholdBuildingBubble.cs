/*
 * Shows a one-time statue bubble over the stronghold. Once a second, the statue manager is asked
 * which bubble to show. This happens only while the grow-up bubble is hidden, no statue bubble is
 * shown, no collection UI is open on this building, statues are unlocked and the stronghold is at
 * level 20 or below. Replies to learn, craft and embed requests re-check at once, and end the
 * bubble when the reply matches its type.
 */
using UnityEngine;
using UI;

public class StrongholdBuildingBubble : MonoBehaviour
{
    public GameObject growUp;
    public GameObject statueObj;

    private StatueBubbleType _bubbleType;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static StrongholdBuildingBubble Instance;

    /// <summary>
    /// Keeps OnEnable from subscribing twice. OnDisable removes every handler and sets this back to
    /// true, so the next enable subscribes again.
    /// </summary>
    bool _isFirst = true;

    /// <summary>
    /// The bubble is allowed only up to this stronghold level.
    /// </summary>
    private const int STATUE_BUBBLE_MAX_LEVEL = 20;

    public bool _isShowStatueBubble = false;
    //-------------------------------------------------
    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        if (_isFirst)
        {
            NGUITools.SetActive(statueObj, false);
            Oscillator.Instance.secondEvent += OnSecond;
            CollectionUIManager.Instance.OnOpenCollectionUI += OnOpenCollectionUI;
            CollectionUIManager.Instance.OnCloseCollectionUI += OnCloseCollectionUI;

            BuildingStatueManager.Instance.OnResponsetLearn += OnReponseLearn;
            BuildingStatueManager.Instance.OnResponseCraft += OnReponseCraft;
            BuildingStatueManager.Instance.OnResponseEmbedOrRemove += OnResponseEmbedOrRemove;
            _isFirst = false;
        }

        // Each enable allows the bubble again, even if a collection UI had blocked it.
        _isShowStatueBubble = true;
    }

    void OnDisable()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
        CollectionUIManager.Instance.OnOpenCollectionUI -= OnOpenCollectionUI;
        CollectionUIManager.Instance.OnCloseCollectionUI -= OnCloseCollectionUI;

        BuildingStatueManager.Instance.OnResponsetLearn -= OnReponseLearn;
        BuildingStatueManager.Instance.OnResponseCraft -= OnReponseCraft;
        BuildingStatueManager.Instance.OnResponseEmbedOrRemove -= OnResponseEmbedOrRemove;
        _isFirst = true;
    }

    #region
    void OnSecond(int time)
    {
        if (!growUp.activeSelf)
        {
            // While the statue bubble is visible, its type is not queried again, so _bubbleType
            // keeps the value it had when the bubble was shown.
            if (!statueObj.activeSelf && _isShowStatueBubble && CheckStatueUnlock())//主城有气泡不显示雕像气泡
            {
                _bubbleType = BuildingStatueManager.Instance.StatueBubble();
                NGUITools.SetActive(statueObj, StatueBubbleType.None != _bubbleType);
            }
        }
        else
        {
            NGUITools.SetActive(statueObj, false);
        }
    }

    bool CheckStatueUnlock()
    {
        int strongHoldlevel = PlayerData.inst.CityData.GetHighestBuildingLevelFor("stronghold");
        // A stronghold at level 20 passes this check, but one at level 21 blocks the bubble even
        // when statues are unlocked.
        return (BuildingStatueManager.Instance.CheckStatueUnlock() && strongHoldlevel <= STATUE_BUBBLE_MAX_LEVEL);
    }
    #endregion

    public void OnClickStatueObj()
    {
        UIManager.inst.OpenDlg("BuildingStatue/BuildingStatueDlg", null, true, true, true);
        StatueBubleEnd();
    }
    /// <summary>
    /// Hides the bubble and passes its type to the manager. If the type is None, nothing happens.
    /// </summary>
    public void StatueBubleEnd()
    {
        if (StatueBubbleType.None != _bubbleType)//第一次只显示一次
        {
            NGUITools.SetActive(statueObj, false);
            BuildingStatueManager.Instance.SetFirstStatueBubbleType(_bubbleType);
        }
    }

    void OnOpenCollectionUI(Transform parent, CityCircleBtnPara param, CollectionUI.CollectionType collectionType)
    {
        // Only a collection UI whose parent is this building's transform stops the bubble.
        if (this.transform == parent)
        {
            _isShowStatueBubble = false;
            NGUITools.SetActive(statueObj, false);
        }
    }

    void OnCloseCollectionUI(Transform parent, CityCircleBtnPara param, CollectionUI.CollectionType collectionType)
    {
        if (this.transform == parent)
        {
            _isShowStatueBubble = true;
        }
    }

    void OnReponseLearn(long obj)
    {
        // Calling OnSecond here re-checks the bubble at once instead of waiting for the next tick.
        OnSecond(0);
        if (_bubbleType == StatueBubbleType.FirstStatueHandbookCanActivate)
            StatueBubleEnd();
    }

    void OnReponseCraft(long obj)
    {
        OnSecond(0);
        if (_bubbleType == StatueBubbleType.FirstStatueHandbookCanCraft)
            StatueBubleEnd();
    }

    void OnResponseEmbedOrRemove(long itemID, long buildingID, long embedOrRemove)
    {
        OnSecond(0);
        // Only an embed (value 1) ends the slot bubble. A removal only re-checks.
        if (embedOrRemove == 1 && _bubbleType == StatueBubbleType.FirstStatueSlotCanInlaim)
            StatueBubleEnd();
    }
}
