using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Extensions.Data;
using Network;

namespace WatcherSDK
{
    /// <summary>
    /// Frames WatcherMessages: a WatcherHeader, then the payload in the header's codec (2, the
    /// default, is protobuf; string payloads travel as UTF-8 text). Incoming message ids are
    /// decoded into the payload type registered for them, any other id as a string payload.
    /// </summary>
    public class MessageSerializer : IMessageSerializer
    {
        public const int ProtobufCodec = 2;

        private readonly Dictionary<uint, Func<WatcherHeader, Stream, IMessage>> _factories =
            new Dictionary<uint, Func<WatcherHeader, Stream, IMessage>>();

        public void RegisterMessage<T>(uint msgId) where T : class
        {
            _factories[msgId] = (header, s) => new WatcherMessage<T>(header, s);
        }

        public void Serialize(Stream s, IMessage msg)
        {
            ((WatcherMessageBase)msg).Serialize(s, this);
        }

        public bool ReadyToDeserialize(Stream s)
        {
            long left = s.Length - s.Position;
            if (left < 8)
            {
                return false;
            }
            long start = s.Position;
            var reader = new BinaryReader(s, Encoding.UTF8, true);
            uint comFlagsAndMsgId = reader.ReadUInt32();
            uint codecAndSize = reader.ReadUInt32();
            s.Position = start;
            return left >= WatcherHeader.GetHeaderSize(comFlagsAndMsgId) + (codecAndSize & 0x00FFFFFF);
        }

        /// <summary>
        /// Reads one whole message; a payload whose checksum does not match throws once the
        /// message has been consumed, so the next one can still be read.
        /// </summary>
        public IMessage Deserialize(Stream s)
        {
            WatcherHeader header = WatcherHeader.Deserialize(s);
            long bodyStart = s.Position;
            if (header.PayloadSize > 0)
            {
                byte[] body = ReadBytes(s, header.PayloadSize);
                if (XXHash.XXH32(body, 0, body.Length, WatcherHeader.HashSeed) != header.Chksum)
                {
                    throw new InvalidDataException("Checksum mismatch in message " + header.MsgId);
                }
                s.Position = bodyStart;
            }

            Func<WatcherHeader, Stream, IMessage> factory;
            if (!_factories.TryGetValue(header.MsgId, out factory))
            {
                factory = (h, st) => new WatcherMessage<string>(h, st);
            }
            try
            {
                return factory(header, s);
            }
            finally
            {
                s.Position = bodyStart + header.PayloadSize;
            }
        }

        public void Encrypt(byte[] buffer, int offset, int length)
        {
            throw new NotSupportedException("No cipher is set up for Watcher payloads.");
        }

        public static void Serialize(Stream s, int codec, object payload)
        {
            var text = payload as string;
            if (text != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                s.Write(bytes, 0, bytes.Length);
                return;
            }
            var message = payload as Google.Protobuf.IMessage;
            if (codec != ProtobufCodec || message == null)
            {
                throw new NotSupportedException("Codec " + codec + " cannot write " + payload.GetType());
            }
            Google.Protobuf.MessageExtensions.WriteTo(message, s);
        }

        public static T Deserialize<T>(int codec, Stream s, int size) where T : class
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)Encoding.UTF8.GetString(ReadBytes(s, size));
            }
            if (codec != ProtobufCodec || !typeof(Google.Protobuf.IMessage).IsAssignableFrom(typeof(T)))
            {
                throw new NotSupportedException("Codec " + codec + " cannot read " + typeof(T));
            }
            var message = (Google.Protobuf.IMessage)Activator.CreateInstance(typeof(T));
            Google.Protobuf.MessageExtensions.MergeFrom(message, ReadBytes(s, size));
            return (T)message;
        }

        public static string GetStringMessageBody(WatcherHeader header, Stream s)
        {
            return Encoding.UTF8.GetString(ReadBytes(s, header.PayloadSize));
        }

        private static byte[] ReadBytes(Stream s, int size)
        {
            var bytes = new byte[size];
            int read = 0;
            while (read < size)
            {
                int n = s.Read(bytes, read, size - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return bytes;
        }
    }
}
