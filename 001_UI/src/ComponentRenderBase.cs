using UnityEngine;

/// <summary>
/// A piece of UI that shows one IComponentData: FeedData keeps the data and runs Init, which the
/// piece overrides to fill itself; Dispose undoes what Init hooked up.
/// </summary>
public class ComponentRenderBase : MonoBehaviour
{
    public IComponentData data;

    public void FeedData(IComponentData data)
    {
        this.data = data;
        Init();
    }

    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }
}
