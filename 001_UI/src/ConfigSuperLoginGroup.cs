/// <summary>
/// Super login groups by id.
/// </summary>
public class ConfigSuperLoginGroup : ConfigBase<SuperLoginGroupInfo>
{
    public SuperLoginGroupInfo Get(string id)
    {
        return GetData(id);
    }
}
