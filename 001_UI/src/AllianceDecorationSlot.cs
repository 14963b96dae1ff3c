/*
 * One entry in the decoration list. With no group info it stands for the default decoration: it
 * shows a permanent marker and a small fortress model, and its active marker is lit when no
 * decoration record is active. With a group it shows the group image, an active marker and a
 * countdown to the decoration's end time. The countdown is refreshed every second through the
 * Oscillator's second event, and an expired or missing time greys out the image and frame.
 * Clicking the slot clears the highlight on the other slots, highlights this one and reports its
 * group id and index to the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;
using I2.Loc;

public class AllianceDecorationSlot : MonoBehaviour
{
    [SerializeField]
    public GameObject _objActive;
    [SerializeField]
    private GameObject _objPermanent;
    [SerializeField]
    private UILabel _labelValidTime;
    [SerializeField]
    private UILabel _labelLevel;
    [SerializeField]
    private GameObject _objRedPoint;
    [SerializeField]
    private GameObject _objHighlight;
    [SerializeField]
    private UITexture _textureItem;
    [SerializeField]
    private UITexture _textureFrame;

    [SerializeField]
    private GameObject _kingdomTarget;
    private AllianceTempleSkillVFX _cityDecorationVFX;
    private GameObject _vfx;
    /// <summary>
    /// Model built for the default slot; ClearData destroys it so a pooled slot does not carry it
    /// into its next use.
    /// </summary>
    private AllianceFortressController allianceFortressController;

    private AllianceDisplayGroupInfo _groupInfo;
    /// <summary>
    /// Seconds until the decoration ends, measured against server time; zero or less means expired.
    /// </summary>
    private long _leftTime;
    /// <summary>
    /// This slot's key in the list view's dictionary, reported back on click.
    /// </summary>
    private int _index;

    /// <summary>
    /// 城堡装饰：选中装饰设计状态改变
    /// </summary>
    public Action<long, int> OnGroupItemClick;

    public AllianceDisplayGroupInfo CurGroupInfo
    {
        get 
        {
            return _groupInfo;
        } 
    }

    /// <summary>
    /// 城堡装饰：赋值数据
    /// </summary>
    /// <param name="groupInfo"></param>
    public void SetData(AllianceDisplayGroupInfo groupInfo, int index)
    {
        _index = index;
        NGUITools.SetActive(_objRedPoint, false);
        if (groupInfo == null)
        {
            this._groupInfo = null;
            NGUITools.SetActive(_objActive, false);
            NGUITools.SetActive(_objPermanent, true);
            NGUITools.SetActive(_objRedPoint, false);
            NGUITools.SetActive(_objHighlight, false);
            NGUITools.SetActive(_labelValidTime.gameObject, false);
            // Overrides the hide a few lines above: the default slot's active marker is lit only
            // when no decoration record is active.
            NGUITools.SetActive(_objActive, AllianceDecorationPayload.Instance.IsDefaultDecorationActive());
            Utils.SetItemNormalBackground(_textureFrame, 0);
            // Only the default path builds a model, and it returns before subscribing to the
            // timer.
            ShowMiniStronghold();
            return;
        }
        NGUITools.SetActive(_objHighlight, false);
        this._groupInfo = groupInfo;
        // Example: end time 1000 and server time 940 give 60, so the timer label shows and the
        // image stays in colour; a missing record gives 0 minus the current time, a negative
        // value, so the slot is greyed out.
        _leftTime = AllianceDecorationPayload.Instance.GetDecorationFinishTime(_groupInfo.internalId) - NetServerTime.inst.ServerTimestamp;
        UpdateUI();
        // Fills the timer label at once instead of waiting for the first tick.
        OnSecond(0);
        // Removing before adding keeps a reused slot subscribed only once.
        RemoveEventHandler();
        AddEventHandler();
    }

    public void Refresh()
    {
        if (_groupInfo == null)
        {
            // For the default slot only the active marker depends on data, so nothing else is
            // redrawn.
            NGUITools.SetActive(_objActive, AllianceDecorationPayload.Instance.IsDefaultDecorationActive());
            return;
        }
        // Uses _leftTime as it stood after the last tick; it is not recomputed here.
        UpdateUI();
    }
    /// <summary>
    /// 城堡装饰：清楚本地数据
    /// </summary>
    public void ClearData()
    {
        RemoveEventHandler();
        if (allianceFortressController)
        {
            GameObject.Destroy(allianceFortressController.gameObject);
        }
    }
    /// <summary>
    /// 城堡装饰：隐藏选中框
    /// </summary>
    public void HideHighlight()
    {
        NGUITools.SetActive(_objHighlight, false);
    }
    /// <summary>
    /// 城堡装饰：外围调用事件响应
    /// </summary>
    public void OnSlotClick()
    {
        // Collects this slot and its siblings under the same parent; GetComponentsInChildren
        // without arguments skips inactive objects. Their highlight is cleared before this slot's
        // is set, so only one slot stays highlighted.
        AllianceDecorationSlot[] slots = transform.parent.GetComponentsInChildren<AllianceDecorationSlot>();
        if (slots != null)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].HideHighlight();
            }
        }
        NGUITools.SetActive(_objHighlight, true);
        if (OnGroupItemClick != null)
        {
            // The default slot reports -1 as its id.
            OnGroupItemClick(_groupInfo == null ? -1 : _groupInfo.internalId, _index);
        }
    }

    private void UpdateUI()
    {
        if (_groupInfo == null)
        {
            return;
        }
        NGUITools.SetActive(_objActive, AllianceDecorationPayload.Instance.IsDecorationActive(_groupInfo.internalId));
        // The timer label and the grey or colour choice both follow _leftTime as it was at the
        // last SetData or tick.
        NGUITools.SetActive(_labelValidTime.gameObject, _leftTime > 0);
        BuilderFactory.Instance.HandyBuild((UITexture)_textureItem, _groupInfo.ImagePath, (System.Action<bool>)null);

       
        Utils.SetItemNormalBackground(_textureFrame, 0);

        if (_leftTime > 0)
        {
            GreyUtility.Normal(_textureItem.gameObject);
            GreyUtility.Normal(_textureFrame.gameObject);
        }
        else
        {
            GreyUtility.Grey(_textureItem.gameObject);
            GreyUtility.Grey(_textureFrame.gameObject);
        }
    }

    private void UpdateLevelRequirement(ItemStaticInfo itemInfo)
    {
        // The level hint is only considered for a decoration with no running decoration job; it
        // shows the current stronghold level when that level is below the item's required level.
        if (!AllianceDecorationPayload.Instance.IsDecorationUsed(_groupInfo.id))
        {
            if (PlayerData.inst.CityData.mStronghold.mLevel >= itemInfo.RequireLev)
            {
                _labelLevel.gameObject.SetActive(false);
            }
            else
            {
                _labelLevel.gameObject.SetActive(true);
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("0", PlayerData.inst.CityData.mStronghold.mLevel.ToString());
                _labelLevel.text = ScriptLocalization.GetWithPara("stronghold_level_num", para);
            }
        }
    }

    private void OnSecond(int time)
    {
        if (_groupInfo == null)
        {
            return;
        }
        // Recomputed from the record on each tick, so a changed end time shows within a second;
        // once it reaches zero the label is emptied.
        _leftTime = AllianceDecorationPayload.Instance.GetDecorationFinishTime(_groupInfo.internalId) - NetServerTime.inst.ServerTimestamp;
        if (_leftTime > 0)
        {
            _labelValidTime.text = Utils.FormatTime(_leftTime, true, false, true);
        }
        else
        {
            _labelValidTime.text = string.Empty;
        }
    }


    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    /// <summary>
    /// 展示小据点模型（碉堡没有模型暂无展示）
	/// 
	/// 小据点统一替换为同盟堡垒
    /// </summary>
    private void ShowMiniStronghold()
    {
		string path = string.Empty;

		CityData mCityData = PlayerData.inst.playerCityData;
        {
			// Every default slot shows the standard alliance fortress model.
			path = "Prefab/Tiles/tiles_alliance_fortress";
        } 

        GameObject go = AssetManager.Instance.HandyLoad(path, (System.Type)null) as GameObject;
        if (go)
        {
            GameObject mInstancePrefab = Utils.DuplicateGOB(go, _kingdomTarget.transform);

            allianceFortressController = mInstancePrefab.GetComponent<AllianceFortressController>();

			allianceFortressController.m_Scaffold.gameObject.SetActive (false);
			allianceFortressController.m_Workers.gameObject.SetActive (false);

            Vector3 tmp = this._kingdomTarget.transform.localScale;

            // Only x and y of the anchor become 0.7; z is left unchanged.
            tmp.x = 0.7f;
            tmp.y = 0.7f;

            this._kingdomTarget.transform.localScale = tmp;

            // Stops the model's particle effects inside the list.
            Utils.StopParticles(allianceFortressController.gameObject);

        }
    }
}
