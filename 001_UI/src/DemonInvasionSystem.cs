using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The demon invasion map (Prefab/UI/Dialogs/Activity/DemonInvasionSystem), made when the game
/// enters AlliancePveMode: the portal, the five fortresses, the march timer HUD and the camera
/// focus on the player's troop or fortress.
/// </summary>
public class DemonInvasionSystem : MonoBehaviour
{
    public static DemonInvasionSystem Instance { get; private set; }

    public Transform PortalPos;
    public List<Transform> AllForTressPos = new List<Transform>();
    public List<DemonInvasionFortress> AllFortresses = new List<DemonInvasionFortress>();

    [SerializeField]
    private DemonInvasionHUD _hud;

    /// <summary>The position the map's camera looks at.</summary>
    public Vector3 FocusPosition { get; private set; }

    public void Setup()
    {
        Instance = this;
        _hud.gameObject.SetActive(false);
        DemonInvasionManager.Instance.SendEnterInvasionRequest((ret, data) =>
        {
            DemonInvasionManager.Instance.SyncUserMarches();
        });
    }

    public void Shutdown()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>The monsters walking on the map; one drops out when its object is destroyed.</summary>
    private readonly List<MonsterBehaviourController> _monsters = new List<MonsterBehaviourController>();

    public void RemoveDestoryedMonster(MonsterBehaviourController monster)
    {
        _monsters.Remove(monster);
    }

    public void UpdateHUD(DemonInvasionHUD.TimerHUDData data)
    {
        _hud.UpdateTimer(data);
    }

    public DemonInvasionFortress GetFortreesById(long fortressId)
    {
        return AllFortresses.Find(x => x.fortressId == fortressId);
    }

    /// <summary>
    /// Looks at the fortress the player's troop marches to, if it marches to one.
    /// </summary>
    public void FocusMyTroop()
    {
        UserFortressData troop = DemonInvasionManager.Instance.GetMyTroop();
        if (troop != null)
        {
            FocusMyCity(troop.toFortressID);
        }
    }

    public void FocusMyCity(long fortressId)
    {
        int index = (int)fortressId - 1;
        if (index >= 0 && index < AllForTressPos.Count)
        {
            FocusPosition = AllForTressPos[index].position;
        }
    }
}
