using UI;
using UnityEngine;

/// <summary>
/// What the tests share: the game's singletons and the engine stand-in's objects live on from one
/// test to the next, so a test that needs them starts from here rather than from what the test
/// before it left behind.
/// </summary>
internal static class TestGame
{
    /// <summary>
    /// No game engine of an earlier test, no screen open, no toast, and a request layer with
    /// nothing in flight (an earlier test's request to its stopped server would otherwise hold the
    /// serial queue behind its retry prompt).
    /// </summary>
    public static void Reset()
    {
        if (GameEngine.Instance != null)
        {
            Object.DestroyImmediate(GameEngine.Instance.gameObject);
        }
        GameObject loader = GameObject.Find("LoaderManager");
        if (loader != null)
        {
            Object.DestroyImmediate(loader);
        }
        RequestManager.inst = new RequestManager();
        // the city's building objects of an earlier login
        foreach (GameObject building in CitadelSystem.inst.GobBuildings)
        {
            building.GetComponent<BuildingControllerNew>()?.Dispose();
            Object.DestroyImmediate(building);
        }
        CitadelSystem.inst.GobBuildings.Clear();
        FreshAssets();
        UIManager.inst.priorityPopupQueue.Clear();
        UIManager.inst.CloseAllPopup();
        while (UIManager.inst.GetTopController() is Dialog)
        {
            UIManager.inst.CloseDlg();
        }
        UIManager.inst.HideSystemBlocker("FullScreenWait");
        // a reward animation left playing by an earlier test keeps its blocker over the screen
        RewardsCollectionAnimator.Instance.blocker.SetActive(false);
        if (UIManager.inst.toast != null)
        {
            UIManager.inst.toast.Hide();
        }
        PlayerLoop.Tick(0.02f);
    }

    /// <summary>
    /// Drops the assets loaded so far, so that the next loads read the data folder as it is now.
    /// </summary>
    public static void FreshAssets()
    {
        GameObject assets = GameObject.Find("AssetManager");
        if (assets != null)
        {
            Object.DestroyImmediate(assets);
        }
    }

    /// <summary>
    /// For a test that built config tables of its own: the tables load again from the data folder
    /// on their next use, as the tests after it expect.
    /// </summary>
    public static void FreshConfig()
    {
        typeof(ConfigManager).GetField("_inst", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        FreshAssets();
    }

    /// <summary>
    /// A game engine that holds the game mode but doesn't start loading, for the screens that read
    /// GameEngine.Instance as they would in the game.
    /// </summary>
    public static GameEngine IdleEngine(GameEngine.GameMode mode = GameEngine.GameMode.None)
    {
        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        engine.enabled = false;
        engine.CurrentGameMode = mode;
        return engine;
    }
}
