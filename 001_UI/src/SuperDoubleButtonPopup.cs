using UnityEngine;
using UI;

/// <summary>
/// A yes/no question that also shows what saying yes costs: gold (showCoin, coinCount) and/or time.
/// </summary>
public class SuperDoubleButtonPopup : MessageBoxWith2Buttons
{
    public new class Parameter : MessageBoxWith2Buttons.Parameter
    {
        public bool showCoin;
        public bool showTime;
        public int coinCount;
    }

    public GameObject coinGroup;
    public UILabel coinLabel;
    public GameObject timeGroup;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter ?? new Parameter();
        coinGroup.SetActive(param.showCoin);
        timeGroup.SetActive(param.showTime);
        coinLabel.text = Utils.FormatThousands(param.coinCount.ToString());
    }
}
