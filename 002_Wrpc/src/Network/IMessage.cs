namespace Network
{
    /// <summary>
    /// A message that a connection carries; its serializer knows how to frame it.
    /// </summary>
    public interface IMessage
    {
    }
}
