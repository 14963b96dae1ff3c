using System.Collections.Generic;

/// <summary>
/// The icons an IconListComponent lists, in order.
/// </summary>
public class IconListComponentData : IComponentData
{
    public List<IconData> data;

    public IconListComponentData(List<IconData> data)
    {
        this.data = data;
    }
}
