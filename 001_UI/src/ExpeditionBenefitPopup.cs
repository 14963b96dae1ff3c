/*
 * Lists the expedition benefits under a description from GroupInfo. OnShow subscribes to the
 * benefit reply before sending the request, and the handler stores the pairs and shows either the
 * list or an empty placeholder. OnHide unsubscribes and disposes the list.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ExpeditionBenefitPopup : Popup
{
    [SerializeField] private UILabel _labelDesc;
    [SerializeField] private UIComponentList _benefits;
    [SerializeField] private GameObject _goEmpty;

    private List<Benefits.BenefitValuePair> _benefitPairs;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _labelDesc.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.UIBenefitDescription);
        _benefits.Initialize(SetBenefit);

        // Subscribing first means a reply to the next line is always handled.
        ExpeditionManager.Instance.OnRequestGetBenefit += RequestGetBenefitHandler;
        ExpeditionManager.Instance.RequestGetBenefit();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ExpeditionManager.Instance.OnRequestGetBenefit -= RequestGetBenefitHandler;
        _benefits.Dispose();
    }

    public void OnCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void RequestGetBenefitHandler(Benefits benefits)
    {
        // A null reply keeps the previous pairs; on the first open they are null and the
        // placeholder shows.
        if (benefits != null)
        {
            _benefitPairs = benefits.GetBenefitsPairs(true);
        } 
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Null or zero pairs show the placeholder instead of the list.
        if (_benefitPairs != null && _benefitPairs.Count > 0)
        {
            _benefits.gameObject.SetActive(true);
            _goEmpty.SetActive(false);
            _benefits.SetData(_benefitPairs.Count);
        }
        else
        {
            _benefits.gameObject.SetActive(false);
            _goEmpty.SetActive(true);
        }
    }

    private void SetBenefit(int index, GameObject go)
    {
        Benefits.BenefitValuePair pair = _benefitPairs[index];
        EquipmentEffectDetailItem item = go.GetComponent<EquipmentEffectDetailItem>();
        // Each row shows the pair's text in green.
        item.SetData(pair.ToString(), ColorConstant.Green);
    }
}
