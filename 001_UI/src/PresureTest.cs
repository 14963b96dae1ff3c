/*
 * Builds the pressure board scene and feeds it troops. PlayOpeningCinematic loads the board
 * prefab, creates an instance of it and keeps its PresureController in board. It then loads the
 * city prefab, puts a copy under the board, hides the splash screen and calls PlayAction to turn
 * on the camera. The AddTroops methods spawn one or ten troop groups through board, with both
 * dragon and troops, troops only, or dragon only.
 */
using System;
using UnityEngine;

public class PresureTest : MonoBehaviour
{
    static PresureTest _instance;
    // Get the instance of PresureTest.
    static public PresureTest Instance
    {
        get
        {
            // Found lazily on first access by searching the scene. If none exists, it throws
            // rather than returning null.
            if (_instance == null)
            {
                _instance = (PresureTest)FindObjectOfType(typeof(PresureTest));
                if (!_instance)
                    throw new ArgumentException("PresureTest hasn't been created yet.");
            }
            return _instance;
        }
    }

    private static string boardpath = "Prefab/OpeningCinematic/PresureBoard";
    private static string citypath = "Prefab/OpeningCinematic/PresureCity";

    public PresureController board;

    public void Startup()
    {
        PlayOpeningCinematic();
    }

    public void PlayOpeningCinematic()
    {
        AssetManager.Instance.LoadAsync(boardpath, (obj, ret) =>
        {
            GameObject go = Instantiate(obj) as GameObject;
            // Each asset is unloaded right after its instance or copy is made.
            AssetManager.Instance.UnLoadAsset(boardpath);
            board = go.GetComponent<PresureController>();
            // City loading is nested inside the board callback. That way the board exists to hold
            // the city, and board is set before PlayAction is called.
            AssetManager.Instance.LoadAsync(citypath, (objcity, retcity) =>
            {
                GameObject city = Utils.DuplicateGOB(objcity as GameObject,go.transform);
                city.transform.localScale = Vector3.one;
                UI.UIManager.inst.splashScreen.gameObject.SetActive(false);
                board.PlayAction(1);
                AssetManager.Instance.UnLoadAsset(citypath);
            });
        });
    }

    #region GenerateUnit

    /// <summary>
    /// Every AddTroops method relies on board, which is set only inside the asset-load callback of
    /// PlayOpeningCinematic.
    /// </summary>
    public void AddTroops1()
    {
        board.GenerateOneTroop();
    }

    public void AddTroops2()
    {
        for(int i=0;i<10;++i)
        {
            board.GenerateOneTroop();
        }
    }

    public void AddTroops3()
    {
        board.GenerateOneTroop(false,true);
    }

    public void AddTroops4()
    {
        for(int i=0;i<10;++i)
        {
            board.GenerateOneTroop(false, true);
        }
    }

    public void AddTroops5()
    {
        board.GenerateOneTroop(true, false);
    }

    public void AddTroops6()
    {
        for (int i = 0; i < 10; ++i)
        {
            board.GenerateOneTroop(true, false);
        }
    }
    #endregion
}
