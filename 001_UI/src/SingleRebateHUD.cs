/*
 * HUD entrance icon that shows the rebate countdown and adds an effect while the activity is open.
 * Init and Dispose must be paired to add and remove the per-second handler. Each tick hides the
 * whole object in Alliance1v1Mode, otherwise refreshes the label, the root node and the effect.
 * Clicking opens the rebate dialog.
 */
using UnityEngine;
using UI;

[HUDDetail("SingleRebateHUD", "Prefab/UI/Huds/PublicHudEntrance/SingleRebateHUD", ENUM_HUDAnchor.E_TOPRIGHT_SENCOND)]
public class SingleRebateHUD : MonoBehaviour,SimpleContainer.IElement
{
	public GameObject rootNode;
	public UILabel remainTime;

	public GameObject Go {
		get
		{
			return gameObject;
		}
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
			return rootNode.activeInHierarchy;
		}
	}

	private GameObject vfxObj;
	private const string vfxPath = "Prefab/IAP/";
	/// <summary>
	/// Name of the loaded effect; empty means none, which lets SetVFX skip reloading on every tick.
	/// </summary>
	private string vfxName = string.Empty;

	private void OnSecondEvent(int time)
	{
		if(GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive (true);
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (remainTime != null) 
		{
			var mgr = SingleRebateManager.Instance;
			long remainingT = mgr.EndTime - NetServerTime.inst.ServerTimestamp;
			remainTime.text = Utils.FormatTime(remainingT,true,false,true);
		}

		if (SingleRebateManager.Instance.IsActivityOpen) 
		{
			NGUITools.SetActive (rootNode, true);
			SetVFX("icon_single_rebate");
		}
		else
		{
			// Deactivates only when currently active, avoiding repeated calls each second.
			if(rootNode.activeInHierarchy)
				NGUITools.SetActive (rootNode, false);
			DeleteVFX();
		}
	}

	private void SetVFX(string vfxUsedName)
	{
		// Repeated calls with the same name do nothing, so the effect is loaded once per open
		// period.
		if (vfxName != vfxUsedName) {
			DeleteVFX ();
			vfxName = vfxUsedName;
			// Builds a path such as "Prefab/IAP/icon_single_rebate".
			vfxObj = AssetManager.Instance.HandyLoad (vfxPath + vfxName, typeof(GameObject)) as GameObject;
			if (vfxObj != null) {
				// The loaded asset is cloned, parented under rootNode and reset to zero position
				// and unit scale so it sits on the icon.
				vfxObj = Instantiate (vfxObj);
				vfxObj.transform.parent = rootNode.transform;
				vfxObj.transform.localPosition = Vector3.zero;
				vfxObj.transform.localScale = Vector3.one;
			}
		}	
	}
	
	private void DeleteVFX()
	{
		// Clearing the name first makes the next SetVFX load a fresh effect.
		vfxName = string.Empty;
		if (vfxObj != null) {
			Destroy (vfxObj);
			vfxObj = null;
		}	
	}

	public void OnEntranceClicked()
	{
		UIManager.inst.OpenDlg("SingleRebate/SingleRebateDlg", null, true, true, true);
	}

}
