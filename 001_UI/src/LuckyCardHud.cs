/*
 * HUD entrance for the lucky card activity. After Init subscribes to the per-second tick, each
 * tick hides the whole object in Alliance1v1Mode; otherwise it shows the object, updates the
 * countdown and shows or hides the root node with its effect based on whether the activity is
 * open. Nothing is refreshed before the first tick. A click logs the click and opens the lucky
 * card dialog.
 */
using UnityEngine;
using DB;
using UI;

[HUDDetail("LuckyCardHud", "Prefab/UI/Huds/PublicHudEntrance/LuckyCardHud", ENUM_HUDAnchor.E_TOPRIGHT_SENCOND)]
public class LuckyCardHud: MonoBehaviour, SimpleContainer.IElement
{
    public GameObject rootNode;
    public UILabel remainTime;
    private GameObject vfxObj;
    private string vfxName = string.Empty;
    const string vfxPath = "Prefab/IAP/";
    public GameObject Go
    {
        get { return this.gameObject; }
    }
	
    public void Init()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }
	
    public bool Visible
    {
        get
        {
            // Reads the root's hierarchy state, so it is false while the whole HUD object is
            // inactive.
            return rootNode.activeInHierarchy;
        }
    }

    void OnSecondEvent( int time )
    {
        // The mode check runs every tick, so the HUD returns as soon as the mode changes.
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        UpdateUI();
    }

    void UpdateUI()
    {
        if(this.remainTime != null)
        {
            // Negative once EndTime has passed.
            long leftTime = LuckyCardManager.Instance.EndTime - NetServerTime.inst.ServerTimestamp;
            this.remainTime.text = Utils.FormatTime( leftTime, true, false,true );
        }

        if (LuckyCardManager.Instance.IsActivityOpen)
        {
            NGUITools.SetActive(rootNode, true);
            // SetVFX loads only when the name changes, so repeated ticks keep the same instance.
            SetVFX("icon_otsugeuranainandesu_01");
        }
        else
        {
            // Deactivates the root only while it is active.
            if(rootNode.activeInHierarchy)
            {
                NGUITools.SetActive(rootNode, false);
            }
            DeleteVFX();
        }
    }

    private void SetVFX(string vfxUsedName)
    {
        if (vfxName != vfxUsedName)
        {
            DeleteVFX();
            // The name is stored even if loading fails, so a missing prefab is not retried until
            // DeleteVFX clears it.
            vfxName = vfxUsedName;
          
            vfxObj = AssetManager.Instance.HandyLoad(vfxPath + vfxName, typeof(GameObject)) as GameObject;

            if (vfxObj != null)
            {
                vfxObj = Instantiate(vfxObj);
                // Parented to the root node, so the effect hides with it.
                vfxObj.transform.parent = rootNode.transform;
                vfxObj.transform.localPosition = Vector3.zero;
                vfxObj.transform.localScale = Vector3.one;
            }
        }
    }
    
    private void DeleteVFX()
    {
        // Clearing the name lets the next SetVFX call load again.
        vfxName = string.Empty;
        if (vfxObj != null)
        {
            Destroy (vfxObj);
            vfxObj = null;
        }
    }
	
    public void OnEntranceClicked()
    {
        OperationTrace.TraceClick(ClickArea.CardActivity);
        UIManager.inst.OpenDlg("LuckyCard/LuckyCardDlg", on_complete: null, group: true, open_top_popup: true, destroy_popups: true);
    }
}
