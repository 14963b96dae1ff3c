/*
 * Lazily created singleton holding one flag, SwithEquipment, which the polish dialog sets true on
 * each equipment click and false when the polish result popup closes.
 */
using UnityEngine;

public class EquipmentPolishManager  {

    #region Singleton
    
    private static EquipmentPolishManager _instance;
    public static EquipmentPolishManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EquipmentPolishManager();
            }
            return _instance;
        }
    }

    #endregion

    #region Member-Variable

    private bool _swithEquipment;           // 切换装备
    public bool SwithEquipment
    {
        get { return _swithEquipment; }
        set { _swithEquipment = value; }
    }

    #endregion

}
