using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// The city view: its background and map objects, the effect templates of the resource
/// buildings, and the building objects (GobBuildings, each with a BuildingController for one of
/// CityManager's buildings). Moves the city camera to a building and back.
/// </summary>
public class CitadelSystem : MonoBehaviour
{
    private static CitadelSystem _inst;

    public static CitadelSystem inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("CitadelSystem");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<CitadelSystem>();
            }
            return _inst;
        }
    }

    public GameObject citybggo;
    public CityMapPrefabs CMP;
    public GameObject idleEffectGOB;
    public GameObject foodCollectionGOB;
    public GameObject woodCollectionGOB;
    public GameObject oreCollectionGOB;
    public GameObject silverCollectionGOB;

    public List<GameObject> GobBuildings = new List<GameObject>();

    private Vector3 _normalCameraPosition;
    private bool _cameraMoved;

    /// <summary>The building objects' parent: the city map when loaded, else this object.</summary>
    public Transform BuildingRoot
    {
        get { return CMP != null ? CMP.transform : transform; }
    }

    public BuildingController MStronghold
    {
        get { return FindController("stronghold"); }
    }

    public BuildingController GetUniversity()
    {
        return FindController("university");
    }

    public BuildingController GetBuildControllerFromBuildingItem(CityManager.BuildingItem item)
    {
        if (item == null)
            return null;
        foreach (GameObject go in GobBuildings)
        {
            BuildingController controller = go == null ? null : go.GetComponent<BuildingController>();
            if (controller != null && controller.mBuildingItem != null && controller.mBuildingItem.mID == item.mID)
                return controller;
        }
        return null;
    }

    private BuildingController FindController(string type)
    {
        foreach (GameObject go in GobBuildings)
        {
            BuildingController controller = go == null ? null : go.GetComponent<BuildingController>();
            if (controller != null && controller.mBuildingItem != null && controller.mBuildingItem.mType == type)
                return controller;
        }
        return null;
    }

    /// <summary>Moves the city camera onto the building until MoveCameraBackToNormal.</summary>
    public void FocusConstructionBuilding(GameObject building, UIWidget icon, float zoom)
    {
        Component cityCamera = UIManager.inst.cityCamera;
        if (building == null || cityCamera == null)
            return;
        if (!_cameraMoved)
        {
            _normalCameraPosition = cityCamera.transform.position;
            _cameraMoved = true;
        }
        Vector3 target = building.transform.position;
        cityCamera.transform.position = new Vector3(target.x, target.y, cityCamera.transform.position.z);
    }

    public void MoveCameraBackToNormal()
    {
        Component cityCamera = UIManager.inst.cityCamera;
        if (!_cameraMoved || cityCamera == null)
            return;
        cityCamera.transform.position = _normalCameraPosition;
        _cameraMoved = false;
    }

    /// <summary>Shows the city view (entering the city) with an object for each of the city's buildings
    /// not placed yet: the building prefab ("Prefab/City/&lt;type&gt;") with its controller, started.</summary>
    public void ShowCity()
    {
        if (citybggo != null)
            citybggo.SetActive(true);
        if (CMP != null)
            CMP.gameObject.SetActive(true);
        foreach (CityManager.BuildingItem item in CityManager.inst.GetBuildings())
        {
            if (item.mType == string.Empty || GetBuildControllerFromBuildingItem(item) != null)
                continue;
            GameObject go = Instantiate(AssetManager.Instance.HandyLoad("Prefab/City/" + item.mType, typeof(GameObject)) as GameObject);
            go.name = item.mType;
            go.transform.parent = BuildingRoot;
            BuildingControllerNew controller = go.GetComponent<BuildingControllerNew>();
            if (controller == null)
                controller = go.AddComponent<BuildingControllerNew>();
            controller.mBuildingItem = item;
            GobBuildings.Add(go);
            controller.InitBuilding();
        }
    }

    /// <summary>Hides the city view (leaving the city for the map).</summary>
    public void ForceHide()
    {
        if (citybggo != null)
            citybggo.SetActive(false);
        if (CMP != null)
            CMP.gameObject.SetActive(false);
    }

    /// <summary>Starts the tutorial where the player left it.</summary>
    public void CheckTutorial()
    {
        NewTutorial.Instance.CheckTutorial();
    }

    public void OnWallDefensePressed()
    {
        UIManager.inst.OpenDlg("City/WallDefenseDlg");
    }

    /// <summary>The daily sign-in popup, after the other popups of the start.</summary>
    public void OpenSignInPopUp()
    {
        UIManager.inst.priorityPopupQueue.OpenPopup("Sign/SignPopup", null, 2);
    }
}
