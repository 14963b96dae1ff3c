namespace Wrpc
{
    /// <summary>
    /// Receives the error text of a failed request that has no error callback of its own, and of a
    /// message that no handler takes.
    /// </summary>
    public interface IErrorHandler
    {
        void OnError(string err);
    }
}
