/*
 * Binds back-flow kingdom buff entries to pooled renderers and gives each one the popup's callback
 * for a buff that finishes. Dispose removes that callback and clears each renderer. When no data
 * has been bound yet, Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using UI.Kingdom;

public class BackFlowLoginBenefit : UnityEngine.MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    private List<KingdomBuffSubItemRenderer> _componentList;

    public void SetData(List<KingdomBuffPayload.KingdomBuffData> buffDataList, Action onKingdomBuffFinished)
    {
        int count = buffDataList.Count;
        prefabPool.GetSpawnCount<KingdomBuffSubItemRenderer>(count, ref _componentList);
        for (int i = 0; i < count; i++)
        {
            // Assigned rather than added, so repeated SetData calls replace the callback instead
            // of stacking it.
            _componentList[i].onKingdomBuffFinished = onKingdomBuffFinished;
            _componentList[i].SetData(buffDataList[i]);
        }
        grid.Reposition();
        scrollView.ResetPosition();
    }

    public void Dispose(Action onKingdomBuffFinished)
    {
        if(_componentList == null)
        {
            return;
        }

        for (int i = 0, count = _componentList.Count; i < count; i++)
        {
            _componentList[i].onKingdomBuffFinished -= onKingdomBuffFinished;
            _componentList[i].ClearData();
        }
    }
}
