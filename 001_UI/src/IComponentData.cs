/// <summary>
/// The data that a ComponentRenderBase shows.
/// </summary>
public interface IComponentData
{
}
