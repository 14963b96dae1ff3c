/*
 * Runs one attack show: it loads a board prefab, adds terrain and the target city under it, starts
 * the troops and closes the top popup after the board's battle time. A lazily created, persistent
 * singleton holds the running flag, the parameters and the loaded objects. Startup must come
 * first; Terminate tears everything down, restores city music and fires onAttackShowTerminate,
 * while onAttackShowBegin fires once the board exists.
 */
using UnityEngine;

public class MagicLadderAttackManager : MonoBehaviour 
{
	private static MagicLadderAttackManager _instance;
	/// <summary>
	/// Cleared by Terminate; the asynchronous board load checks it, so a show terminated before
	/// loading finishes never instantiates its board.
	/// </summary>
	private bool isRunning = false;
    private AttackShowPara _para;
    private Coroutine _attackShowCoroutine;

    private const string boardpath = "Prefab/MagicLadder/MagicLadderAttackShowBaseboard";
    private const string terrainpath = "Prefab/MagicLadder/MagicLadderTerrain";
    private const string citypath = "Prefab/MagicLadder/MagicLadderCity";

    public MagicLadderAttackController board;
    private GameObject skipBtn;
    private AttackShowTargetCity _attackShowTargetCity;

    public System.Action onAttackShowTerminate;
    public System.Action onAttackShowBegin;
	
	public static MagicLadderAttackManager Instance
	{
		get 
		{
			// The first access creates a GameObject named AttackShowManager carrying this
			// component and a DontDestroy component; later accesses reuse it.
			if (_instance == null)
			{
				GameObject empty = new GameObject();
				_instance = empty.AddComponent<MagicLadderAttackManager>();
				empty.AddComponent<DontDestroy>();
                empty.name = "AttackShowManager";
                
				if (null == _instance)
				{
					throw new System.ArgumentException("MagicLadderAttackManager hasn't been created yet.");
				}
			}
			return _instance;
		}
	}

	public bool IsRunning { get { return isRunning; } }
    public AttackShowPara Param { get { return _para; } }

    public void Startup(AttackShowPara para)
    {
        // A null parameter is ignored, leaving the manager idle and IsRunning unchanged.
        if (para == null) return;

        _para = para;

        D.Log("Startup Opening Cinematic manager~~");

        isRunning = true;
        PlayAttackShow();
    }

    public void Terminate()
    {
        D.Log("Terminate opening cinematic manager~~");
        isRunning = false;
        AudioManager.Instance.PlayBGM("bgm_city2");

        if(null != _attackShowTargetCity)
        {
            _attackShowTargetCity.Dispose();
        }
        if (null != board)
        {
            board.Dispose();
            Destroy(board.gameObject);    
        }
        if(null != skipBtn)
        {
            skipBtn.transform.parent = null;
            Destroy(skipBtn);
        }
        if (null != onAttackShowTerminate)
        {
            onAttackShowTerminate();
        }
    }

    public void PlayAttackShow()
    {
        D.Log("Cinematic played~~ ");
        // Everything after this point runs in the load callback, so the board, timer and further
        // loads only start once the board prefab arrives.
        AssetManager.Instance.LoadAsync(boardpath, (Object obj, bool ret) =>
        {
            if (!isRunning)
            {
                AssetManager.Instance.UnLoadAsset(boardpath);
                return;
            }
            GameObject go = Instantiate(obj) as GameObject;
            // The prefab asset is released right after being instantiated, while the instance
            // stays.
            AssetManager.Instance.UnLoadAsset(boardpath);
            board = go.GetComponent<MagicLadderAttackController>();
            // After the board's battletime seconds the top popup is closed, which is how the show
            // normally ends; StopAttackShowCoroutine cancels this timer.
            _attackShowCoroutine = Utils.ExecuteInSecs(board.battletime, () =>
            {
                UI.UIManager.inst.CloseTopPopup();
            });

            // Terrain is loaded only when environment display is not switched off; the city is
            // loaded either way.
            if (!SettingManager.Instance.IsEnvironmentOff)
            {
                AssetManager.Instance.LoadAsync(terrainpath, (Object objterrain, bool retterrain) =>
                {
                    // Both nested callbacks attach to the board only while it still exists, so
                    // loads that finish after Terminate destroyed the board are skipped.
                    if (go != null)
                    {
                        GameObject temp = Utils.DuplicateGOB(objterrain as GameObject, go.transform, true);
                        temp.transform.localScale = Vector3.one;
                        AssetManager.Instance.UnLoadAsset(terrainpath);
                    }
                });
            }

            AssetManager.Instance.LoadAsync(citypath, (Object objcity, bool retcity) =>
            {
                if (go != null)
                {
                    GameObject city = Utils.DuplicateGOB(objcity as GameObject, go.transform, true);
                    city.transform.localScale = Vector3.one;
                    _attackShowTargetCity = city.GetComponentInChildren<AttackShowTargetCity>();
                    // The city gets the show parameters without loading its stronghold, and the
                    // troops start moving only once it is in place.
                    _attackShowTargetCity.LoadStrongHold = false;
                    _attackShowTargetCity.FeedData(_para);
                    board.PlayAction(1);
                    
                    AssetManager.Instance.UnLoadAsset(citypath);
                }
            });

            // This fires without waiting for the terrain and city loads.
            if (null != onAttackShowBegin)
            {
                onAttackShowBegin();
            }
        });
    }

    public void StopAttackShowCoroutine()
    {
        if(null != _attackShowCoroutine)
        {
            Utils.StopCoroutine(_attackShowCoroutine);
            _attackShowCoroutine = null;
        }
    }
}
