namespace Lanroren
{
    /// <summary>
    /// Untyped lookup into a keyed component collection.
    /// </summary>
    public interface ITryGetValue
    {
        bool TryGetValue(object key, out object value);
    }
}
