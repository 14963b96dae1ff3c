using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows collected rewards flying in over the screen: the callers fill items, items2, itemsTL or
/// Ress (after Clear) and call the matching Collect; each entry shows as a cell made from its
/// template for the animation's time, then the cells go and the lists are emptied. With
/// showBlocker the blocker covers the screen meanwhile.
/// </summary>
public class RewardsCollectionAnimator : MonoBehaviour
{
    public const string PREFAB_PATH = "Prefab/UI/Common/RewardsCollectionAnimator";
    public const string CUP_IMAGE = "Texture/GUI_Textures/icon_magic_ladder_cup";

    private static RewardsCollectionAnimator _instance;
    public static RewardsCollectionAnimator Instance
    {
        get
        {
            if (_instance == null)
            {
                var prefab = AssetManager.Instance.Load(PREFAB_PATH) as GameObject;
                var go = NGUITools.AddChild(UI.UIManager.inst.ui2DOverlayCamera.gameObject, prefab);
                _instance = go.GetComponent<RewardsCollectionAnimator>();
            }
            return _instance;
        }
    }

    public float duration = 1.5f;
    public GameObject blocker;
    public GameObject cellRoot;
    public ItemRewardInfo itemTemplate;
    public Item2RewardInfo item2Template;
    public ResRewardsInfo resTemplate;

    /// <summary>
    /// While set (a screen that shows the power itself is open), no power gain is shown after a
    /// collection.
    /// </summary>
    public bool ForceHideCollectPower;

    public List<ItemRewardInfo.Data> items = new List<ItemRewardInfo.Data>();
    public List<Item2RewardInfo.Data> items2 = new List<Item2RewardInfo.Data>();
    public List<Item2RewardInfo.Data> itemsTL = new List<Item2RewardInfo.Data>();
    public List<ResRewardsInfo.Data> Ress = new List<ResRewardsInfo.Data>();

    private readonly List<GameObject> _cells = new List<GameObject>();
    private int _playing;

    void Awake()
    {
        _instance = this;
        itemTemplate.gameObject.SetActive(false);
        item2Template.gameObject.SetActive(false);
        resTemplate.gameObject.SetActive(false);
        blocker.SetActive(false);
    }

    public void Clear()
    {
        items.Clear();
        items2.Clear();
        itemsTL.Clear();
        Ress.Clear();
    }

    public void CollectItems(bool showBlocker = false)
    {
        foreach (var data in items)
            Cell(itemTemplate).SetData(data);
        Play(showBlocker);
    }

    public void CollectItems2(bool showBlocker = false)
    {
        foreach (var data in items2)
            Cell(item2Template).SetData(data);
        Play(showBlocker);
    }

    /// <summary>
    /// Items that fly from the top left.
    /// </summary>
    public void CollectItemsTL(bool showBlocker = false)
    {
        foreach (var data in itemsTL)
            Cell(item2Template).SetData(data);
        Play(showBlocker);
    }

    public void CollectResource(bool showBlocker = false)
    {
        foreach (var data in Ress)
            Cell(resTemplate).SetData(data);
        Play(showBlocker);
    }

    public void CollectReward(List<Reward.RewardsValuePair> rewards, bool showBlocker = false)
    {
        Clear();
        if (rewards != null)
        {
            foreach (var pair in rewards)
                items2.Add(new Item2RewardInfo.Data { itemid = pair.internalID, count = pair.value });
        }
        CollectItems2(showBlocker);
    }

    public void CollectMagicLadderCup(long count, bool showBlocker = false)
    {
        Cell(item2Template).SetData(new Item2RewardInfo.Data { image = CUP_IMAGE, count = count });
        Play(showBlocker);
    }

    T Cell<T>(T template) where T : Component
    {
        var go = NGUITools.AddChild(cellRoot, template.gameObject);
        go.SetActive(true);
        _cells.Add(go);
        return go.GetComponent<T>();
    }

    void Play(bool showBlocker)
    {
        Clear();
        if (showBlocker)
            blocker.SetActive(true);
        _playing++;
        StartCoroutine(Finish());
    }

    IEnumerator Finish()
    {
        yield return new WaitForSeconds(duration);
        if (--_playing > 0)
            yield break;
        foreach (var go in _cells)
        {
            if (go != null)
                Destroy(go);
        }
        _cells.Clear();
        blocker.SetActive(false);
    }
}
