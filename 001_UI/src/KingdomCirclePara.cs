using System.Collections.Generic;

/// <summary>
/// The ring of buttons that opens around a touched map tile: the buttons, in order.
/// </summary>
public class KingdomCirclePara
{
    public List<CityCircleBtnPara> tList = new List<CityCircleBtnPara>();
}
