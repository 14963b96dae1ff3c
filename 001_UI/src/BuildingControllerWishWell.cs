/*
 * Wish well controller that floats a wish button above the building while the shared wish well
 * payload reports gems above zero. InitBuilding loads the button prefab, subscribes to payload
 * updates and requests data. OnChanged sends a new request only when the highest wish well level
 * changes, and Dispose unsubscribes. Server replies are decoded into the payload in
 * OnHandlePayload, and the payload's update event drives OnWishWellDataUpdated.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingControllerWishWell : BuildingControllerNew 
{
	const string WISH_WELL_PATH = "Prefab/City/CollectionWishUI";
	UnityEngine.GameObject m_Template;
	UnityEngine.GameObject m_WishButton;
	int m_CurrentLevel;

	public override void InitBuilding ()
	{
		base.InitBuilding ();
		m_Template = AssetManager.Instance.HandyLoad(WISH_WELL_PATH, null) as GameObject;
		// The payload is a singleton, so this handler must be removed in Dispose, or the event
		// keeps referencing the controller after disposal.
		WishWellPayload.Instance.onWishWellDataUpdated += OnWishWellDataUpdated;
		m_CurrentLevel = CityManager.inst.GetHighestBuildingLevelFor("wish_well");

		RequestWishWellData ();
	}

	public override void Dispose(){
		base.Dispose ();
		WishWellPayload.Instance.onWishWellDataUpdated -= OnWishWellDataUpdated;
	}	

	public override void AddActionButton(ref List<CityCircleBtnPara> ftl)
	{
		base.AddActionButton(ref ftl);
		ftl.Add(CCBPair["wish"]);		
	}

	/// <summary>
	/// The button is created once and left alone by later updates that still report gems. When gems
	/// drop to zero or below, it is detached, destroyed and the field cleared, so the next positive
	/// count builds a fresh button.
	/// </summary>
	void OnWishWellDataUpdated()
	{
		if (WishWellPayload.Instance.gems > 0) 
		{
			if (!m_WishButton) 
			{
				m_WishButton = GameObject.Instantiate(m_Template);
				m_WishButton.transform.parent = transform;
				m_WishButton.transform.localPosition = new Vector3(0, 50, -10);
				m_WishButton.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
			}
		}
		else
		{
			if (m_WishButton)
			{
				m_WishButton.SetActive(false);
				m_WishButton.transform.parent = null;
				GameObject.Destroy(m_WishButton);
				m_WishButton = null;
			}
		}
	}

	void OnHandlePayload(bool ret, object data){
		if (ret)
			WishWellPayload.Instance.Decode (data);
	}

	void RequestWishWellData()
	{
		int wishLevel = CityManager.inst.GetHighestBuildingLevelFor("wish_well");
		// No request is sent unless some wish well is above level 0.
		if (wishLevel > 0)
			MessageHub.inst.GetPortByAction ("Wishing:loadData").SendLoader(null, OnHandlePayload, true, false);
	}

	public override void OnChanged()
	{
		base.OnChanged ();

		int nextLevel = CityManager.inst.GetHighestBuildingLevelFor("wish_well");
		// For example, a change from level 2 to 3 sends a new request, while changes that leave
		// the level the same send nothing.
		if (m_CurrentLevel != nextLevel)
		{
			m_CurrentLevel = nextLevel;
			RequestWishWellData();
		}
	}
}
