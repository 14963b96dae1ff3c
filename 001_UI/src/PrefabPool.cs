/*
 * Keeps a growing list of instances cloned from game_Prefab under this object and shows exactly
 * the number a caller asks for. Extras are hidden instead of destroyed, so later requests can
 * reuse them. The single-item GetSpawnCount shares the same list and the spawnOneObject field with
 * the counted version, so an item made in single mode joins the pool on the next counted request.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PrefabPool : MonoBehaviour
{
    public GameObject game_Prefab = null;
    public List<GameObject> spawnObjects = null;
    public Vector3 scale = Vector3.one;

    GameObject spawnOneObject = null;

    public void GetSpawnCount<T>(int count, ref List<T> spawnList, bool useCurrent = true) where T : Component
    {
        // Only the list length is compared: a caller whose list already holds count entries gets
        // no change, not even to activation states.
        if(null != spawnList && count == spawnList.Count)
            return;

        if (null == spawnList)
            spawnList = new List<T>();
        else
            spawnList.Clear();
        
        if (null == spawnObjects)
            spawnObjects = new List<GameObject>();

        // With useCurrent the template itself is shown and, on an empty pool, becomes item 0;
        // otherwise it stays hidden and only clones are used.
        NGUITools.SetActive(game_Prefab, useCurrent);
        if (useCurrent && spawnObjects.Count <= 0)
            spawnObjects.Add(game_Prefab);

        if (null != spawnOneObject && !spawnObjects.Contains(spawnOneObject))
            spawnObjects.Add(spawnOneObject);

        int spawnCount = spawnObjects.Count;

        int addCount = spawnCount - count;

        // Number of clones still missing; it is zero or negative when the pool is large enough,
        // and then the loop below doesn't run. Example: a pool of 1 and a count of 4 give 3 new
        // clones named 1, 2 and 3.
        int addCountAbs = -addCount;

        for (int i = 0; i < addCountAbs; ++i)
        {
            spawnObjects.Add(SpawnOneObject(spawnCount + i));
        }

        int spawnTotalCount = spawnObjects.Count;

        for (int i = 0; i < spawnTotalCount; ++i)
        {
            GameObject spawnItem = spawnObjects[i];
            // The first count items are shown and returned; the rest stay in the pool, hidden.
            if (i < count) 
            {
                spawnList.Add(spawnItem.GetComponent<T>());
                NGUITools.SetActive(spawnItem,true);
            }
            else
            {
                NGUITools.SetActive(spawnItem, false);
            }
        }
    }
    private GameObject SpawnOneObject(int index)
    {
        GameObject gameObj = NGUITools.AddChild(gameObject, game_Prefab);
        gameObj.transform.localScale = scale;
        // Clones are named by their pool index.
        gameObj.name = index.ToString();
        return gameObj;
    }
    public T GetSpawnCount<T>() where T : Component
    {
        // No counted request has run yet, so a single clone named 0 is reused or created.
        if (null == spawnObjects)
        {
            if (null != spawnOneObject)
            {
                return spawnOneObject.GetComponent<T>();
            }

            spawnOneObject = SpawnOneObject(0);

            return spawnOneObject.GetComponent<T>();
        }

        int spawnCount = spawnObjects.Count;

        if (spawnCount == 0)
        {
            if (null == spawnOneObject)
                spawnOneObject = SpawnOneObject(0);

            return spawnOneObject.GetComponent<T>();
        }

        for (int i = 0; i < spawnCount; ++i)
        {
            GameObject spawnItem = spawnObjects[i];
            // Item 0 becomes the single item and is shown; every other pooled item is hidden.
            if (i < 1)
            {
                spawnOneObject = spawnItem;
                NGUITools.SetActive(spawnItem, true);
            }
            else
            {
                NGUITools.SetActive(spawnItem, false);
            }
        }

        return spawnOneObject.GetComponent<T>();
    }

    public void GetAllSpawnList<T>(ref List<T> allSpawnList) where T : Component
    {
        if (null == spawnObjects)
            return;

        if(null == allSpawnList)
            allSpawnList = new List<T>();

        int spawnCount = spawnObjects.Count;

        // As in GetSpawnCount, an equal count is taken to mean the list is already filled.
        if (spawnCount == allSpawnList.Count)
            return;

        allSpawnList.Clear();

        for (int i = 0; i < spawnCount; ++i)
        {
            allSpawnList.Add(spawnObjects[i].GetComponent<T>());
        }
    }
}
