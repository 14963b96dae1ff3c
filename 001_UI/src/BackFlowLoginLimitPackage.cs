/*
 * Shows limited packages for sale and advances each package row once per second through
 * Oscillator.secondEvent. The _init flag keeps the subscription single: SetData calls Init, so any
 * shown data is ticking, and Dispose clears the flag so the next SetData subscribes again.
 */
using System.Collections.Generic;
using UI.Kingdom;

public class BackFlowLoginLimitPackage : UnityEngine.MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    private List<IAPStoreWindowPackageComponent> _componentList;
    private bool _init;

    public void Init()
    {
        if (!_init)
        {
            Oscillator.Instance.secondEvent += OnSecondEvent;
            _init = true;
        }
    }

    public void SetData(List<IAPStorePackage> packageList)
    {
        Init();
        int count = packageList.Count;
        prefabPool.GetSpawnCount<IAPStoreWindowPackageComponent>(count, ref _componentList);
        for (int i = 0; i < count; i++)
        {
            _componentList[i].SetData(packageList[i], OnBuyPackage);
        }
        grid.Reposition();
        scrollView.ResetPosition();
    }

    void OnBuyPackage(IAPStorePackage packageData)
    {
        // Hands the package's product id, id and group id to the store payload; this class does
        // nothing further after a purchase.
        IAPStorePackagePayload.Instance.BuyProduct(packageData.package.productId, packageData.id, packageData.group_id); 
    }

    void OnSecondEvent(int second)
    {
        // A tick may arrive before any SetData, when the list is still null.
        if(_componentList != null)
        {
            for (int i = 0,count = _componentList.Count; i < count; i++)
            {
                _componentList[i].OnSecond();
            }
        }
    }

    public void Dispose()
    {
        // Unsubscribes only while the Oscillator is still available; _init is reset either way.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
        _init = false;
    }
}
