/*
 * Shows a 3D preview of the player's castle under a shared kingdomTarget, keeping one loaded
 * instance for each decoration item id. ShowCastleAppearance runs the one-time Init, then either
 * starts an async load for a new id or, for an id already loaded, just switches which instance is
 * active. The prefab is picked from the stronghold level, and the item only supplies the
 * decoration parameter passed to CityDecorationVFX. A decoration change sets a dirty flag, and
 * Update consumes it to force the target's effects closed again. Dispose clears and destroys every
 * instance and then the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastleAppearanceUseCamera : MonoBehaviour 
{
    public Transform kingdomTarget;
    /// <summary>
    /// Local position given to each spawned castle under kingdomTarget.
    /// </summary>
    public Vector3 appearancePosition = new Vector3(-3.5f, -0.3f, 100);

    public UILabel castleNameLabel;

    bool _init = false;
    /// <summary>
    /// Holds the most recently requested id, so a load that finishes late still shows the latest
    /// request.
    /// </summary>
    long _itemInternalId;
    bool _decorationDirty = false;
    /// <summary>
    /// Maps item id to its loaded castle instance, and is the cache checked before loading.
    /// </summary>
    Dictionary<long, CityDecorationVFX> _decorationDic = new Dictionary<long, CityDecorationVFX>();

    void Init()
    {
        if (!_init)
        {
            // Detaches the target and parks it far below the origin, away from other scene
            // content; _init keeps this from running again.
            kingdomTarget.parent = null;
            kingdomTarget.position = new Vector3(0, -10000, 0);
            kingdomTarget.localScale = Vector3.one;
            _init = true;
        }
    }

    public void ShowCastleAppearance(long itemInternalId)
    {
        Init();
        // On a cache miss, LoadCastleAppearance records the id and shows it only after the load
        // completes, so earlier instances keep their state until then.
        if (!_decorationDic.ContainsKey(itemInternalId))
        {
            LoadCastleAppearance(itemInternalId);
        }
        else
        {
            _itemInternalId = itemInternalId;
            ShowCurrent(itemInternalId);
        }

        // An id of 0 leaves the label unchanged; otherwise the name comes from the display group
        // of the item's display entry.
        if(itemInternalId != 0 && null != castleNameLabel)
        {
            CastleDisplayMainInfo display = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(itemInternalId);
            CastleDisplayGroupInfo group = ConfigManager.inst.DB_CastleDisplayGroup.Get(display.groupId);
            castleNameLabel.text = group.LocName;
        }
    }

    void ShowCurrent(long itemInternalId)
    {
        var dictionaryIterator = _decorationDic.GetEnumerator();
        while (dictionaryIterator.MoveNext())
        {
            // Only the entry whose key equals the id stays active; if no key matches, every
            // instance is hidden.
            NGUITools.SetActive(dictionaryIterator.Current.Value.gameObject, itemInternalId == dictionaryIterator.Current.Key);
        }
    }

    void LoadCastleAppearance(long itemInternalId)
    {
        _itemInternalId = itemInternalId;

        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemInternalId);
        string prefabPath = string.Empty;

        DB.CityData current = PlayerData.inst.playerCityData;
        // Clamps stronghold level minus one into the prefab array: level 1 gives index 0, level 0
        // also gives 0, and a level past the array picks the last prefab.
        long level = System.Math.Min(System.Math.Max(0, current.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);
        prefabPath = "Prefab/Tiles/" + MapUtils.CityPrefabNames[level];

        AssetManager.Instance.LoadAsync(prefabPath, (UnityEngine.Object obj, bool ret) =>
        {
            GameObject mapTemplatePrefab = obj as GameObject;
            if (mapTemplatePrefab)
            {
                GameObject castle = Utils.DuplicateGOB(mapTemplatePrefab, kingdomTarget.transform, true);
                castle.transform.localPosition = appearancePosition;
                castle.transform.localScale = new Vector3(0.01F, 0.01F, 0.01F);
                CityDecorationVFX comp = castle.GetComponent<CityDecorationVFX>();
                if (null != comp)
                {
                    // A missing item passes an empty string; the callback marks effects dirty so
                    // Update reapplies ForceClose after the decoration changes.
                    comp.UpdateUI(info != null ? info.Param1 : string.Empty, PlayerData.inst.playerCityData.level, () =>
                    {
                        _decorationDirty = true;
                    });
                    EffectSwitch.SetState(kingdomTarget.gameObject, EffectSwitch.State.ForceClose);
                    // Two loads for the same id can both start before either finishes; the later
                    // one to arrive destroys its own duplicate.
                    if (!_decorationDic.ContainsKey(itemInternalId))
                    {
                        _decorationDic.Add(itemInternalId, comp);
                    }
                    else
                    {
                        GameObject.Destroy(castle);
                    }
                    // Uses the field rather than the captured id, so the newest request decides
                    // what is visible.
                    ShowCurrent(_itemInternalId);
                }
            }
        }, null);
    }

    void Update()
    {
        if(_decorationDirty)
        {
            // The flag is cleared first, so each decoration change triggers one ForceClose.
            _decorationDirty = false;
            EffectSwitch.SetState(kingdomTarget.gameObject, EffectSwitch.State.ForceClose);
        }
    }

    public void Hide()
    {
        NGUITools.SetActive(kingdomTarget.gameObject, false);
    }

    public void Show()
    {
        NGUITools.SetActive(kingdomTarget.gameObject, true);
    }

    public bool IsActive
    {
        get
        {
            return kingdomTarget.gameObject.activeSelf;
        }
    }

    public void Dispose()
    {
        // Clears each decoration before destroying its object; _init stays true afterwards, so
        // Init does not run again.
        var dictionaryIterator = _decorationDic.GetEnumerator();
        while (dictionaryIterator.MoveNext())
        {
            CityDecorationVFX cdv = dictionaryIterator.Current.Value;
            cdv.Clear();
            GameObject.Destroy(cdv.gameObject);
            cdv = null;
        }
        _decorationDic.Clear();

        GameObject.Destroy(kingdomTarget.gameObject);
    }
}
