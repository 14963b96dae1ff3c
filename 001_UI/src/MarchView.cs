using System;
using UnityEngine;

/// <summary>
/// A marching troop on the map. Init readies the view; Setup gives it its march and loads a model
/// per troop type (Prefab/March/&lt;type&gt;) under it, calling back once all are in. While shown
/// it moves from the march's start to its stop point between startTime and endTime (seconds on
/// the frame clock); Rotate turns the models to face a direction; Action plays an action (0: the
/// attack) at an offset from the target.
/// </summary>
public class MarchView : MonoBehaviour
{
    public const string MODEL_PATH = "Prefab/March/";

    public MarchViewControler.Data Data { get; private set; }
    public int CurrentAction = -1;

    private Transform _models;
    private int _loading;

    public void Init(Action onReady)
    {
        if (_models == null)
        {
            _models = new GameObject("Models").transform;
            _models.SetParent(transform, false);
        }
        gameObject.SetActive(false);
        if (onReady != null)
            onReady();
    }

    public void Setup(MarchViewControler.Data data, bool loadModels, Action onLoaded)
    {
        Data = data;
        _loading = 0;
        if (loadModels && data.troops != null)
        {
            foreach (Unit unit in data.troops.troops.Values)
            {
                _loading++;
                PrefabManagerEx.Instance.SpawnAsync(MODEL_PATH + unit.Type, _models, (go, userData) =>
                {
                    if (--_loading == 0 && onLoaded != null)
                        onLoaded();
                }, null);
            }
        }
        if (_loading == 0 && onLoaded != null)
            onLoaded();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>Models face right by default and are mirrored to face left.</summary>
    public void Rotate(Vector3 direction)
    {
        Vector2 facing = MarchViewControler.CalcVector3(direction);
        Vector3 scale = _models.localScale;
        scale.x = Mathf.Abs(scale.x) * (facing.x < 0 ? -1 : 1);
        _models.localScale = scale;
    }

    public void Action(int action, Vector3 deltaPos, float radius)
    {
        CurrentAction = action;
        transform.position = Data.endPosition - deltaPos;
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (Data == null || CurrentAction >= 0 || Data.endTime <= Data.startTime)
            return;
        float t = Mathf.Clamp01((Time.time - Data.startTime) / (Data.endTime - Data.startTime));
        transform.position = Vector3.Lerp(Data.startPosition, Data.moveTargetPosition, t);
    }
}
