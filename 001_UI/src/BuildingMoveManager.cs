/*
 * Tracks at most one building being moved and the circle marking it; Init ends any earlier move
 * before taking the selected controller, and Cancel destroys the circle and clears the building.
 */
using UnityEngine;

/// <summary>
/// Moving a building: Init takes the selected building, ShowMovableCircle marks it with the
/// movable circle ("Prefab/City/MovableCircle") until Cancel.
/// </summary>
public class BuildingMoveManager
{
    const string CIRCLE_PATH = "Prefab/City/MovableCircle";

    private static BuildingMoveManager _instance;

    public static BuildingMoveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildingMoveManager();
            }
            return _instance;
        }
    }

    public BuildingController MovingBuilding { get; private set; }

    private GameObject _circle;

    public bool IsMoving
    {
        get { return MovingBuilding != null; }
    }

    public void Init()
    {
        Cancel();
        // Null when nothing is selected, so IsMoving stays false.
        MovingBuilding = BuildingController.mSelectedBuildingController;
    }

    public void ShowMovableCircle()
    {
        if (MovingBuilding == null)
            return;
        GameObject prefab = AssetManager.Instance.HandyLoad(CIRCLE_PATH, typeof(GameObject)) as GameObject;
        // Without the prefab an empty GameObject is made instead, so Cancel still has an object to
        // destroy.
        _circle = prefab == null ? new GameObject("MovableCircle") : Object.Instantiate(prefab);
        _circle.transform.parent = MovingBuilding.transform;
        _circle.transform.localPosition = Vector3.zero;
        _circle.transform.localScale = Vector3.one;
    }

    public void Cancel()
    {
        if (_circle != null)
            Object.Destroy(_circle);
        _circle = null;
        MovingBuilding = null;
    }
}
