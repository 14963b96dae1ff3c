/*
 * Draws the special-offer list. It shows the currency icon and owned count only when an item is
 * given, sets the title and content, then fills one pooled IAPSpecialItem per offer in list order
 * and lays them out in the grid. The scroll position resets only on the first SetData call, so
 * later refreshes keep the player's place.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPSpecialMainView : MonoBehaviour
{
    public GameObject currencyObj;
    public UITexture currentcyIconTexture;
    public UILabel currencyLabel;
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;
    private bool _isFirst = true;

    public void SetData (string title, string content, ItemStaticInfo itemInfo, List<IapSpecialInfo> iapSpecialInfoList, bool isShowUse)
    {
        NGUITools.SetActive (currencyObj, null != itemInfo);
        if (itemInfo != null) {
            BuilderFactory.Instance.HandyBuild (currentcyIconTexture, itemInfo.ImagePath, null, true, true);
            currencyLabel.text = Utils.FormatThousands (ItemBag.Instance.GetItemCount (itemInfo.internalId).ToString ());
        }
        titleLabel.text = string.IsNullOrEmpty (title) ? string.Empty : title;
        contentLabel.text = string.IsNullOrEmpty (content) ? string.Empty : content;

        // iapSpecialInfoList must not be null. The pool is asked for exactly count items, and item
        // i shows offer i.
        int count = iapSpecialInfoList.Count;
        List<IAPSpecialItem> listItems = null;
        prefabPool.GetSpawnCount<IAPSpecialItem> (count, ref listItems, true);
        for (int i = 0; i < count; i++) {
            listItems [i].SetData (iapSpecialInfoList [i], isShowUse);
        }
        grid.Reposition ();
        // Only the first fill resets the scroll. Redraws caused by item changes keep the current
        // scroll position.
        if (_isFirst) {
            scrollView.ResetPosition ();
            _isFirst = false;
        }
    }
}
