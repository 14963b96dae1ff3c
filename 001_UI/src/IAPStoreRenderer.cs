using UnityEngine;

/// <summary>
/// A tile of the store's package lists; UpdateUI redraws it after a purchase, Dispose lets it go
/// when its list closes.
/// </summary>
public abstract class IAPStoreRenderer : MonoBehaviour
{
    public abstract void UpdateUI();

    public virtual void Dispose()
    {
    }
}
