/*
 * Reads and writes a message header in one of two binary layouts, chosen by bit 29 of the first
 * word. When the bit is clear, the 32-byte routing layout also carries N64, N32, Flags and
 * MulticastN; when it is set, the layout is 18 bytes. Packed properties split the first word into
 * a flag byte over a 24-bit message id, and the second word into a codec byte over a 24-bit
 * payload size. Serialize, Deserialize and GetHeaderSize must test the same bit to agree on the
 * size.
 */
using System;
using System.IO;
using System.Text;

namespace WatcherSDK
{
    public class WatcherHeader
    {
        /// <summary>
        /// Size of the short layout, 4+4+4+2+4 bytes, as written when bit 29 is set.
        /// </summary>
        public readonly static int MinSize = 18;
        // offset: 0
        public uint ComFlagsAndMsgId;
        /// <summary>
        /// Low 24 bits of the first word; the setter keeps the flag byte and drops higher bits, so
        /// 0x12345678 is stored as 0x345678.
        /// </summary>
        public uint MsgId
        {
            get { return (ComFlagsAndMsgId & 0x00FFFFFF); }
            set { ComFlagsAndMsgId &= 0xFF000000; ComFlagsAndMsgId |= (value & 0x00FFFFFF); }
        }
        /// <summary>
        /// Returned unshifted, so flag tests use bit positions 24 to 31 of the full word, such as
        /// 1U &lt;&lt; 29 here and 1 &lt;&lt; 26 for encryption.
        /// </summary>
        public uint ComFlag
        {
            get { return (ComFlagsAndMsgId & 0xFF000000); }
            set { ComFlagsAndMsgId &= 0x00FFFFFF; ComFlagsAndMsgId |= (value & 0xFF000000); }
        }
        // offset: 4
        public uint CodecAndSize = 0x02 << 24;
        /// <summary>
        /// Size is limited to 24 bits; 0x1000000 is stored as 0 and does not spill into the codec
        /// byte.
        /// </summary>
        public int PayloadSize
        {
            get { return (int)(CodecAndSize & 0x00FFFFFF); }
            set { CodecAndSize &= 0xFF000000; CodecAndSize |= (uint)(value & 0x00FFFFFF); }
        }
        public byte Codec
        {
            get { return (byte)(CodecAndSize >> 24); }
            set { CodecAndSize &= 0x00FFFFFF; CodecAndSize |= ((uint)value) << 24; }
        }
        // offset: 8
        public ulong N64;
        // offset: 16
        public uint N32;
        // offset: 20
        public uint ReqId;
        // offset: 24
        private byte Flags;
        // offset: 25
        public byte MulticastN;
        // offset: 26
        public ushort Warden = 0xB873;
        // offset: 28
        public uint Chksum;

        public static void Serialize(Stream s, WatcherHeader h)
        {
            BinaryWriter wr = new BinaryWriter(s);
            // A clear bit 29 selects the 32-byte routing layout; this test must match
            // GetHeaderSize and Deserialize.
            bool isRoutingMsg = (h.ComFlag & (1U << 29)) == 0;
            wr.Write(h.ComFlagsAndMsgId);
            wr.Write(h.CodecAndSize);
            if (isRoutingMsg)
            {
                wr.Write(h.N64);
                wr.Write(h.N32);
            }
            wr.Write(h.ReqId);
            if (isRoutingMsg)
            {
                wr.Write(h.Flags);
                wr.Write(h.MulticastN);
            }
            wr.Write(h.Warden);
            wr.Write(h.Chksum);
            // The writer is flushed but not disposed, so the caller's stream stays open and
            // positioned just past the header.
            wr.Flush();
        }

        public static WatcherHeader Deserialize(Stream s)
        {
            BinaryReader rd = new BinaryReader(s);
            WatcherHeader h = new WatcherHeader();
            h.ComFlagsAndMsgId = (uint)rd.ReadInt32();
            uint comflag = h.ComFlag;
            // For a short header the routing fields are not read and keep their default of 0.
            bool isRoutingMsg = (comflag & (1U << 29)) == 0;
            h.CodecAndSize = (uint)rd.ReadInt32();
            if (isRoutingMsg)
            {
                h.N64 = (ulong)rd.ReadInt64();
                h.N32 = (uint)rd.ReadInt32();
            }
            h.ReqId = (uint)rd.ReadInt32();
            if (isRoutingMsg)
            {
                h.Flags = rd.ReadByte();
                h.MulticastN = rd.ReadByte();
            }
            h.Warden = (ushort)rd.ReadInt16();
            h.Chksum = (uint)rd.ReadInt32();

            return h;
        }

        /// <summary>
        /// Seed that WatcherMessage.Serialize passes to XXH32 when computing Chksum over the
        /// payload bytes.
        /// </summary>
        public static readonly uint HashSeed = 0x06B80873;
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("--------header--begin----------");
            stringBuilder.Append("CMF: \t\t").AppendLine(ComFlag.ToString());
            stringBuilder.Append("MsgID: \t\t").AppendLine(MsgId.ToString());
            stringBuilder.Append("codec: \t\t").AppendLine((CodecAndSize >> 24).ToString());
            stringBuilder.Append("Size: \t\t").AppendLine((CodecAndSize & 0x00FFFFFF).ToString());
            stringBuilder.Append("N64: \t\t0x").AppendLine(N64.ToString("X8"));
            stringBuilder.Append("N32: \t\t0x").AppendLine(N32.ToString("X4"));
            stringBuilder.Append("ReqID: \t\t").AppendLine(ReqId.ToString());
            stringBuilder.Append("Flags: \t\t").AppendLine(Flags.ToString());
            stringBuilder.Append("MulticastN: \t").AppendLine(MulticastN.ToString());
            stringBuilder.Append("Warden: \t\t0x").AppendLine(Warden.ToString("X4"));
            stringBuilder.Append("Chksum: \t\t0x").AppendLine(Chksum.ToString("X4"));
            stringBuilder.AppendLine("--------header--end------------");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Takes only the raw first word, so a header can be sized before the rest is read; bit 29
        /// clear gives 32, set gives 18.
        /// </summary>
        public static uint GetHeaderSize(uint comFlagsAndMsgID)
        {
            return (comFlagsAndMsgID & 0x20000000) == 0 ? 32U : 18U;
        }
    }
}
