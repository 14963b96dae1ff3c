/*
 * Shows a diamond count with thousands separators; its get-more button logs and starts the
 * third-party pay call with "web_pay".
 */
using UnityEngine;

public class DiamondItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelCount;

    public void SetData(long diamondCount)
    {
        _labelCount.text = Utils.FormatThousands(diamondCount.ToString());
    }

    public void OnButtonGetMoreClicked()
    {
       D.Log("OnButtonGetMoreClicked");
       Ixnelix.IxnelixThirdPartyPayment.Instance.pay("web_pay","","");

    }
}
