/*
 * Asynchronously loads a prefab, from a path made of a per-type folder prefix plus a configured
 * name, when the object wakes, and attaches the loaded instance as a child. The callback logs
 * failed loads, ignores a loader destroyed meanwhile, and replaces any earlier instance.
 */
using UnityEngine;

public class AutoLoader : MonoBehaviour {

    public enum TYPE
    {
        HUD,
        VFX,
    }


    [SerializeField]
    private TYPE _type;

    [SerializeField]
    private string _targetName;


    private GameObject _target;


	void Awake ()
    {
        Load();
	}


    private void Load()
    {
        string path = GetPath(_type) + _targetName;

        AssetManager.Instance.LoadAsync(path, (obj, ret) =>
        {
            if (!ret || !obj)
            {
                D.Error("Can't load path=" + path);
                return;
            }

            // The load completes later, so this object may already be destroyed; Unity's
            // overloaded null check detects that.
            if (this == null || gameObject == null)
                return;

            // Already created
            if (_target != null)
                Destroy(_target);

            _target = NGUITools.AddChild(gameObject, obj as GameObject);
        }, null);
    }


    public void Unload()
    {
        if (_target != null)
        {
            // Removes every child of this object, not only the loaded instance.
            while (transform.childCount > 0)
            {
                GameObject go = transform.GetChild(0).gameObject;
                NGUITools.Destroy(go);
            }
        }
    }


    public static GameObject Create(string vfxName, GameObject parent)
    {
        GameObject go = new GameObject(vfxName);
        // Kept inactive so AddComponent does not run Awake before the type and name are set;
        // activating afterwards triggers Load.
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        AutoLoader loader = go.AddComponent<AutoLoader>();
        loader._type = TYPE.VFX;
        loader._targetName = vfxName;
        go.SetActive(true);
        return go;
    }

    string GetPath(TYPE type)
    {
        switch(type)
        {
            case TYPE.HUD:
                return "Prefab/UI/Huds/";
            case TYPE.VFX:
                return "Prefab/VFX/";
        }


        // Unmatched types yield an empty prefix, leaving the bare target name as the path.
        return "";
    }

    /// <summary>
    /// Same folders as GetPath, rooted under the project's Assets tree.
    /// </summary>
    string GetEditorPath(TYPE type)
    {
        switch(type)
        {
            case TYPE.HUD:
                return "Assets/__UIData/_Resources/Prefab/UI/Huds/";
            case TYPE.VFX:
                return "Assets/__ArtData/_Resources/Prefab/VFX/";
        }


        return "";
    }

}
