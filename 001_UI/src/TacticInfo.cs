/*
 * Tactic row arrows: an up arrow when the value is higher, a down arrow when it is not, and
 * neither unless isShow is set. Missing arrow children are skipped.
 */
using UnityEngine;

public class TacticInfo : MonoBehaviour {
    public Icon name;

    public void SetHigherArrow(bool isHigher, bool isShow)
    {
        Transform arrowTrans = this.transform.Find("arrow");
        if(arrowTrans)
        {
            NGUITools.SetActive(arrowTrans.gameObject, isHigher && isShow);
        }
        arrowTrans = this.transform.Find("arrow_down");
        if(arrowTrans)
        {
            NGUITools.SetActive(arrowTrans.gameObject, !isHigher && isShow);
        }    
    }
}
