/*
 * Moves the player to a building, a named on-screen element or a building title. Each public entry
 * point first closes every popup and dialog. Unless it goes straight to the UI element, it then
 * switches to city mode if the game is elsewhere, inside the callback handed to the cloud cover.
 * The private helper looks up a quest-link HUD entry and passes its Param string to
 * LinkerHub.Distribute. When there is no entry, it builds a JSON payload itself. A single shared
 * instance is created on first access.
 */
using UnityEngine;

public class GoToManager
{
    private static GoToManager _instance;

    public GoToManager()
    {
    }

    /// <summary>
    /// Lazily created on the first read and reused by every later caller.
    /// </summary>
    public static GoToManager Instance
    {
        get
        {
            if (_instance == null) _instance = new GoToManager();
            return _instance;
        }
    }

    /// <summary>
    /// Subscribes to OnGameModeReady; pair each Init with one Dispose, since the handler body is
    /// empty and a double subscription would only go unnoticed.
    /// </summary>
    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    private void OnGameModeReady()
    {
    }

    /// <summary>
    /// Passing null to both calls is how every popup and the current dialog are closed before
    /// navigating.
    /// </summary>
    public void CloseAllDialogAndPopup()
    {
        UI.UIManager.inst.CloseAllPopup(null);
        UI.UIManager.inst.CloseDlg(null);
    }

    public void GoToBuilding(string buildingType)
    {
        CloseAllDialogAndPopup();
        // Outside city mode, the mode change and the navigation both run in the callback given to
        // CoverCloud, so navigation follows the mode switch rather than racing it.
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
        {
            UI.UIManager.inst.Cloud.CoverCloud(() =>
            {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
                GoToBuildingByBuildingByType(buildingType);
            });
        }
        else
        {
            GoToBuildingByBuildingByType(buildingType);
        }
    }

    private void GoToBuildingByBuildingByType(string buildingType)
    {
        string param;
        var config = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfoFocusBuildingByBuildingType(buildingType);
        if (config != null)
        {
            D.Log("Have go to Config :" + config.internalId);
            param = config.Param;
        }
        else
        {
            // The doubled braces become literal braces, and the escaped quotes nest a JSON string
            // inside "content". For "tavern" this yields
            // {"classname":"LPFocusBuilding","content":"{\"buildingType\":\"tavern\"}"}.
            param = string.Format("{{\"classname\":\"LPFocusBuilding\",\"content\":\"{{\\\"buildingType\\\":\\\"{0}\\\"}}\"}}", buildingType);
        }
        LinkerHub.Instance.Distribute(param);
    }

    /// <summary>
    /// Target names accepted by GoToGeneric; SeasonTicketHUD keeps the "(Clone)" suffix Unity gives
    /// instantiated objects.
    /// </summary>
    public struct Generic
    {
        public const string tavern = "tavern";
        public const string treasury = "treasury";
        public const string blackMarket = "blackMarket";
        public const string post = "post";
        public const string reception = "reception";
        public const string merlin_tower = "merlin_tower";
        public const string MagicLadder = "MagicLadder_Hint";
        public const string ItemsBtn = "ItemsBtn";
        public const string AllianceBtn = "AllianceBtn";
        public const string SeasonTicketHUD = "SeasonTicketHUD(Clone)";
    }

    public void GoToGeneric(string name)
    {
        CloseAllDialogAndPopup();
        // These three targets are dispatched in whatever game mode is current, with no switch to
        // city mode.
        if (name == Generic.ItemsBtn || name == Generic.AllianceBtn || name == Generic.SeasonTicketHUD)
        {
            GoToGenericByName(name);
        }
        else
        {
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            {
                UI.UIManager.inst.Cloud.CoverCloud(() =>
                {
                    GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
                    GoToGenericByName(name);
                });
            }
            else
            {
                GoToGenericByName(name);
            }
        }
    }

    private void GoToGenericByName(string name)
    {
        string param;
        var config = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfoFocusGenericByName(name);
        if (config != null)
        {
            D.Log("Have go to Config :" + config.internalId);
            param = config.Param;
        }
        else
        {
            // Same nesting as the building fallback, with the element name under "targetName",
            // e.g. "post" gives
            // {"classname":"LPFocusGeneric","content":"{\"targetName\":\"post\"}"}.
            param = string.Format("{{\"classname\":\"LPFocusGeneric\",\"content\":\"{{\\\"targetName\\\":\\\"{0}\\\"}}\"}}", name);
        }
        LinkerHub.Instance.Distribute(param);
    }

    public void GoToBuildingTittle(string buildingType, string tittleId)
    {
        CloseAllDialogAndPopup();
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
        {
            UI.UIManager.inst.Cloud.CoverCloud(() =>
            {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
                GoToBuildingTittleByBuidlingType(buildingType, tittleId);
            });
        }
        else
        {
            GoToBuildingTittleByBuidlingType(buildingType, tittleId);
        }
    }

    private void GoToBuildingTittleByBuidlingType(string buildingType, string tittleId)
    {
        string param;
        var config = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfoFocusBuildingTittle(buildingType, tittleId);
        if (config != null)
        {
            D.Log("Have go to Config :" + config.internalId);
            param = config.Param;
        }
        else
        {
            // Adds "titleId" beside "buildingType" inside the nested content string, reusing the
            // LPFocusBuilding class name.
            param = string.Format("{{\"classname\":\"LPFocusBuilding\",\"content\":\"{{\\\"buildingType\\\":\\\"{0}\\\",\\\"titleId\\\":\\\"{1}\\\"}}\"}}", buildingType, tittleId);
        }
        LinkerHub.Instance.Distribute(param);
    }
}
