/*
 * Pairs a WatcherHeader with a typed payload: one constructor decodes the body from a stream using
 * the header's size and codec, and the other wraps an existing value for sending. Serialize leaves
 * a gap the size of the header and writes the body after it, then sets PayloadSize, optionally
 * encrypts the body in place, and computes Chksum over the result. It then rewinds and writes the
 * finished header into the gap.
 */
using System;
using System.IO;
using Extensions.Data;
using Network;
using Newtonsoft.Json.Linq;
using QuickType;

namespace WatcherSDK
{
    public abstract class WatcherMessageBase : IMessage
    {
        public bool IgnoreCallback { get; set; }

        public abstract WatcherHeader Header { get; }

        public abstract void Serialize(Stream s, IMessageSerializer serializer);
    }

    public class WatcherMessage<T> : WatcherMessageBase
            where T : class
    {
        private readonly WatcherHeader _WatcherHeader;
        private MemoryStream _emptyStream = new MemoryStream();

        public WatcherMessage(WatcherHeader WatcherHeader, Stream s)
        {
            _WatcherHeader = WatcherHeader;
            // With no stream, Payload stays null.
            if (s == null)
            {
                return;
            }
            // string and byte[] payloads skip the codec; any other T is decoded with the header's
            // codec, given PayloadSize as the length.
            if (WatcherHeader.PayloadSize > 0)
            {
                if (typeof(T) == typeof(string))
                {
                    Payload = (T)Convert.ChangeType(MessageSerializer.GetStringMessageBody(WatcherHeader, s), typeof(T));
                }
                else if (typeof(T) == typeof(byte[]))
                {
                    BinaryReader r = new BinaryReader(s);
                    Payload = (T)Convert.ChangeType(r.ReadBytes(WatcherHeader.PayloadSize), typeof(T));
                }
                else
                {
                    Payload = MessageSerializer.Deserialize<T>((int)WatcherHeader.Codec, s, WatcherHeader.PayloadSize);
                }
            }
            else if (typeof(T) == typeof(byte[]))
            {
                Payload = null;
            }
            else
            {
                Payload = MessageSerializer.Deserialize<T>((int)WatcherHeader.Codec, _emptyStream, 0);
            }
        }

        public WatcherMessage(WatcherHeader WatcherHeader, T payload)
        {
            _WatcherHeader = WatcherHeader;
            Payload = payload;
        }

        public override WatcherHeader Header
        {
            get
            {
                return _WatcherHeader;
            }
        }

        public T Payload { get; private set; }

        public override void Serialize(Stream s, IMessageSerializer serializer)
        {
            // The body is encrypted and hashed in place through GetBuffer, so only a MemoryStream
            // is accepted.
            MemoryStream ms = s as MemoryStream;
            if (ms == null)
            {
                throw new ArgumentNullException("s");
            }
            // With a null Payload no space is reserved, and the header is written at the current
            // position with its existing size and checksum.
            if (Payload != null)
            {
                s.Seek(WatcherHeader.GetHeaderSize(Header.ComFlagsAndMsgId), SeekOrigin.Current);
                long body_start = s.Position;
                if (typeof(T) == typeof(byte[]))
                {
                    byte[] body = (byte[])Convert.ChangeType(Payload, typeof(byte[]));
                    s.Write(body, 0, body.Length);
                }
                else
                {
                    MessageSerializer.Serialize(s, (int)Header.Codec, Payload);
                }
                long body_length = s.Position - body_start;
                Header.PayloadSize = (int)body_length;
                // Bit 26 of the flag byte requests in-place encryption of the body only; it runs
                // before hashing, so Chksum covers the encrypted bytes.
                if ((Header.ComFlag & (1 << 26)) != 0)
                {
                    serializer.Encrypt(ms.GetBuffer(), (int)body_start, (int)body_length);
                }
                // Seeking from the end assumes the body is the last data in the stream. Example: a
                // 32-byte header at position 0 and a 100-byte body ending at 132; this moves to
                // 32, the hash covers 100 bytes, and the next two seeks go to 132 and then back to
                // 0.
                s.Seek(-body_length, SeekOrigin.End);
                Header.Chksum = XXHash.XXH32(ms.GetBuffer(), (int)ms.Position, (int)(ms.Length - ms.Position), WatcherHeader.HashSeed);
                s.Seek(body_length, SeekOrigin.Current);
                s.Seek(-(body_length + WatcherHeader.GetHeaderSize(Header.ComFlagsAndMsgId)), SeekOrigin.Current);
            }
            // Written last so the header carries the final PayloadSize and Chksum.
            WatcherHeader.Serialize(s, Header);
            // Leaves the stream at its end, past the body.
            s.Seek(0, SeekOrigin.End);
        }

        public override string ToString()
        {
            return this.Header + Environment.NewLine
                + Newtonsoft.Json.JsonConvert.SerializeObject(Payload, Converter.Settings) + Environment.NewLine
                + Environment.NewLine;
        }
    }
}
