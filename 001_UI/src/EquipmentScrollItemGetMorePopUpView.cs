/*
 * Holds the toggle that the popup checks when it closes.
 */
using UnityEngine;
using UI;

public class EquipmentScrollItemGetMorePopUpView : MonoBehaviour {
    public UIToggle toggle;
}
