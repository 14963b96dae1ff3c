using System.IO;

namespace Network
{
    /// <summary>
    /// Writes messages to a byte stream and reads them back, one framed message at a time.
    /// </summary>
    public interface IMessageSerializer
    {
        void Serialize(Stream s, IMessage msg);
        /// <summary>
        /// True when the stream holds a whole message from its current position on.
        /// </summary>
        bool ReadyToDeserialize(Stream s);
        IMessage Deserialize(Stream s);
        void Encrypt(byte[] buffer, int offset, int length);
    }
}
