using UnityEngine;

/// <summary>
/// The 3D preview of a map monster for its detail screen: InitializeCharacter puts the tile's monster
/// model under the preview, seen through cam.
/// </summary>
public class PVEMonsterPreview : MonoBehaviour
{
    private const string MODEL_PATH = "Prefab/PVE/Monster/";

    public Camera cam;
    public Transform modelRoot;

    private GameObject _model;

    public void InitializeCharacter(TileData tileData)
    {
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }
        if (tileData == null)
        {
            return;
        }
        GameObject prefab = AssetManager.Instance.Load(MODEL_PATH + tileData.ResourceId, typeof(GameObject)) as GameObject;
        if (prefab != null)
        {
            _model = Utils.DuplicateGOB(prefab, modelRoot != null ? modelRoot : transform, true);
        }
    }

    void OnDestroy()
    {
        if (_model != null)
        {
            Destroy(_model);
        }
    }
}
