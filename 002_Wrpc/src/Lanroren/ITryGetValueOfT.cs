namespace Lanroren
{
    /// <summary>
    /// Typed lookup into a keyed component collection.
    /// </summary>
    public interface ITryGetValue<TKey, TValue>
    {
        bool TryGetValue(TKey key, out TValue value);
    }
}
