using System;
using UnityEngine;

/// <summary>
/// A monster on the map: CreateModel loads the model of its kind (Prefab/Monster/&lt;type&gt;)
/// under the tile and hands it to the callback with userData.
/// </summary>
public class PVEMonsterTile : MonoBehaviour
{
    public const string MODEL_PATH = "Prefab/Monster/";

    public GameObject Model { get; private set; }

    public void CreateModel(string type, Action<GameObject, object> onLoaded, object userData)
    {
        if (Model != null)
            Destroy(Model);
        PrefabManagerEx.Instance.SpawnAsync(MODEL_PATH + type, transform, (go, data) =>
        {
            Model = go;
            if (onLoaded != null)
                onLoaded(go, data);
        }, userData);
    }
}
