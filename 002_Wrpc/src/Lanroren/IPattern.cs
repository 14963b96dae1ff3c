namespace Lanroren
{
    /// <summary>
    /// A component path that EventSystem subscriptions match, e.g. "MatchEntity.Match".
    /// </summary>
    public interface IPattern
    {
        string Pattern { get; set; }
    }
}
