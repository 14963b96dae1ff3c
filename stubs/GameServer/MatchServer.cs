// Stand-in for the Alliance 1v1 match server: the real-time server that the game reaches through
// WatcherSDK (TCP, WatcherHeader framing) and the Wrpc client service. It listens on 127.0.0.1,
// answers the Handshake with a connection id and a fingerprint, checks VerifyUser against the users
// of its data file (and the fingerprint it handed out), answers the other requests from the file's
// "replies" (JSON of each reply message, by ClientMsgId name), and once a user is verified pushes the
// file's "pushes" in order: a Wrpc push ({"msg": "CNotice", "payload": {...}}) or an entity sync
// ({"msg": "CNotifySyncEntity", "records": [...]}, or "CNotifySyncEntityBundle" with "entities":
// [[records], ...]), or any message id with a text payload ({"msg": 999, "text": "..."}). A record
// is {"op" (1 add, 2 update, 3 remove), "type" (component class), "id", "fields": [[number, value]]},
// a value being an integer or an object (a map of integers; in an update, null removes a key).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using Lanroren;
using Newtonsoft.Json.Linq;
using WatcherSDK;
using Wrpc;

namespace GameServer
{
    public static class MatchServer
    {
        private static readonly Dictionary<ClientMsgId, Google.Protobuf.Reflection.MessageDescriptor> ReplyTypes = new Dictionary<ClientMsgId, Google.Protobuf.Reflection.MessageDescriptor>
        {
            { ClientMsgId.CFunc2Request, Func2Reply.Descriptor },
            { ClientMsgId.CTest2Request, Test2Reply.Descriptor },
            { ClientMsgId.CTest3Request, Test3Reply.Descriptor },
            { ClientMsgId.CTest4Request, Test4Reply.Descriptor },
            { ClientMsgId.CTest5Request, Test5Reply.Descriptor },
            { ClientMsgId.CTest6Request, Test6Reply.Descriptor },
            { ClientMsgId.CGetHistoryChatMsg, GetHistoryChatMsgReply.Descriptor },
        };

        private static readonly Dictionary<ClientMsgId, Google.Protobuf.Reflection.MessageDescriptor> PushTypes = new Dictionary<ClientMsgId, Google.Protobuf.Reflection.MessageDescriptor>
        {
            { ClientMsgId.CNotice, NoticeRequest.Descriptor },
            { ClientMsgId.CMonsterAppeared, MonsterAppearedRequest.Descriptor },
            { ClientMsgId.CPushChatMsg, PushChatMsgRequest.Descriptor },
            { ClientMsgId.CPushData, PushDataRequest.Descriptor },
            { ClientMsgId.CSendMatchResult, SendMatchResultRequest.Descriptor },
        };

        private static TcpListener _listener;
        private static JObject _data;
        private static long _lastConnId;
        private static readonly List<TcpClient> _clients = new List<TcpClient>();

        /// <summary>
        /// Starts listening on 127.0.0.1 (port 0 takes a free port) and returns the port.
        /// </summary>
        public static int Start(int port, string dataFile)
        {
            Stop();
            _data = JObject.Parse(File.ReadAllText(dataFile));
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            var listener = _listener;
            new Thread(() => Accept(listener)) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public static void Stop()
        {
            if (_listener != null)
            {
                _listener.Stop();
                _listener = null;
            }
            lock (_clients)
            {
                foreach (var client in _clients)
                    client.Close();
                _clients.Clear();
            }
        }

        private static void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (_clients)
                    _clients.Add(client);
                new Thread(() => Serve(client, _data)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, JObject data)
        {
            var serializer = new MessageSerializer();
            serializer.RegisterMessage<VerifyUserRequest>((uint)ClientMsgId.CVerifyUserRequest);
            ulong connId = (ulong)Interlocked.Increment(ref _lastConnId);
            string fingerprint = ((ulong)Random.Shared.NextInt64(1, long.MaxValue)).ToString();
            var stream = client.GetStream();
            var received = new MemoryStream();
            var buffer = new byte[8192];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    received.Seek(0, SeekOrigin.End);
                    received.Write(buffer, 0, n);
                    received.Position = 0;
                    while (serializer.ReadyToDeserialize(received))
                    {
                        var message = (WatcherMessageBase)serializer.Deserialize(received);
                        Answer(stream, serializer, message, data, connId, fingerprint);
                    }
                    var rest = received.ToArray()[(int)received.Position..];
                    received.SetLength(0);
                    received.Write(rest, 0, rest.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            client.Close();
        }

        private static void Answer(NetworkStream stream, MessageSerializer serializer, WatcherMessageBase message,
            JObject data, ulong connId, string fingerprint)
        {
            uint msgId = message.Header.MsgId;
            if (msgId == (uint)WatcherMessageId.Handshake)
            {
                var header = new WatcherHeader { MsgId = msgId, N64 = connId };
                Send(stream, serializer, new WatcherMessage<string>(header, fingerprint));
                return;
            }
            if ((message.Header.ComFlag & (uint)WatcherComFlag.RetIndetify) == 0)
            {
                return;
            }
            var reply = new WatcherHeader { MsgId = msgId, ComFlag = (uint)WatcherComFlag.RetIndetify, ReqId = message.Header.ReqId };
            var name = ((ClientMsgId)msgId).ToString();
            if (msgId == (uint)ClientMsgId.CVerifyUserRequest)
            {
                bool verified = Verify(((WatcherMessage<VerifyUserRequest>)message).Payload, data, fingerprint);
                Send(stream, serializer, new WatcherMessage<VerifyUserReply>(reply, new VerifyUserReply { Result = verified }));
                if (verified)
                    Push(stream, serializer, data);
            }
            else if (ReplyTypes.ContainsKey((ClientMsgId)msgId) && data["replies"]?[name] != null)
            {
                var payload = JsonParser.Default.Parse(data["replies"][name].ToString(), ReplyTypes[(ClientMsgId)msgId]);
                Send(stream, serializer, new WatcherMessage<IMessage>(reply, payload));
            }
            else
            {
                reply.MsgId = (uint)WatcherMessageId.ErrorReply;
                Send(stream, serializer, new WatcherMessage<string>(reply, "no reply for " + name));
            }
        }

        private static bool Verify(VerifyUserRequest request, JObject data, string fingerprint)
        {
            if (request.Fingerprint.ToString() != fingerprint)
                return false;
            foreach (var user in data["users"] ?? new JArray())
            {
                if ((ulong)user["uid"] == request.UnsafeUID && (uint)user["roomId"] == request.UnsafeRoomID
                    && (string)user["password"] == request.Password)
                    return true;
            }
            return false;
        }

        private static void Push(NetworkStream stream, MessageSerializer serializer, JObject data)
        {
            foreach (var push in data["pushes"] ?? new JArray())
            {
                var id = push["msg"].Type == JTokenType.Integer ? (ClientMsgId)(uint)push["msg"] : Enum.Parse<ClientMsgId>((string)push["msg"]);
                var header = new WatcherHeader { MsgId = (uint)id };
                if (push["text"] != null)
                {
                    Send(stream, serializer, new WatcherMessage<string>(header, (string)push["text"]));
                }
                else if (id == ClientMsgId.CNotifySyncEntity)
                {
                    Send(stream, serializer, new WatcherMessage<byte[]>(header, EntityMessage((JArray)push["records"])));
                }
                else if (id == ClientMsgId.CNotifySyncEntityBundle)
                {
                    var bundle = new MemoryStream();
                    var output = new CodedOutputStream(bundle);
                    foreach (JArray records in push["entities"])
                    {
                        // Each block goes under tag 8 with its length, as EntityManager.ApplyBundle reads it.
                        output.WriteTag(8);
                        output.WriteBytes(ByteString.CopyFrom(EntityMessage(records)));
                    }
                    output.Flush();
                    Send(stream, serializer, new WatcherMessage<byte[]>(header, bundle.ToArray()));
                }
                else
                {
                    var payload = JsonParser.Default.Parse(push["payload"].ToString(), PushTypes[id]);
                    Send(stream, serializer, new WatcherMessage<IMessage>(header, payload));
                }
            }
        }

        /// <summary>
        /// One entity message: per record, 1 the opcode, 2 the type hash (fixed32), 3 the id and, but
        /// for a removal, 4 the component's payload (1 the id, then the record's fields).
        /// </summary>
        private static byte[] EntityMessage(JArray records)
        {
            var bytes = new MemoryStream();
            var output = new CodedOutputStream(bytes);
            foreach (var record in records)
            {
                uint op = (uint)record["op"];
                var type = typeof(ComponentFactory).Assembly.GetType((string)record["type"], true);
                ulong id = (ulong)record["id"];
                output.WriteTag(1, WireFormat.WireType.Varint);
                output.WriteUInt32(op);
                output.WriteTag(2, WireFormat.WireType.Fixed32);
                output.WriteFixed32((uint)ComponentFactory.GetTypeHash(type));
                output.WriteTag(3, WireFormat.WireType.Varint);
                output.WriteUInt64(id);
                if (op == 3)
                    continue;
                output.WriteTag(4, WireFormat.WireType.LengthDelimited);
                output.WriteBytes(ByteString.CopyFrom(ComponentPayload(op, id, (JArray)record["fields"])));
            }
            output.Flush();
            return bytes.ToArray();
        }

        /// <summary>
        /// 1 the id, then each field: an integer as a varint; a map as its entries (1 key, 2 value)
        /// or, in an update (op 2), as a change log of them (3 each entry, a null value marking the
        /// key removed with 3 Del).
        /// </summary>
        private static byte[] ComponentPayload(uint op, ulong id, JArray fields)
        {
            var bytes = new MemoryStream();
            var output = new CodedOutputStream(bytes);
            output.WriteTag(1, WireFormat.WireType.Varint);
            output.WriteUInt64(id);
            foreach (JArray field in fields ?? new JArray())
            {
                int number = (int)field[0];
                if (field[1] is JObject map)
                {
                    var log = new MemoryStream();
                    var logOutput = new CodedOutputStream(log);
                    foreach (var entry in map)
                    {
                        var entryBytes = new MemoryStream();
                        var entryOutput = new CodedOutputStream(entryBytes);
                        entryOutput.WriteTag(1, WireFormat.WireType.Varint);
                        entryOutput.WriteUInt64(ulong.Parse(entry.Key));
                        if (entry.Value.Type == JTokenType.Null)
                        {
                            entryOutput.WriteTag(3, WireFormat.WireType.Varint);
                            entryOutput.WriteBool(true);
                        }
                        else
                        {
                            entryOutput.WriteTag(2, WireFormat.WireType.Varint);
                            entryOutput.WriteInt64((long)entry.Value);
                        }
                        entryOutput.Flush();
                        var target = op == 2 ? logOutput : output;
                        target.WriteTag(op == 2 ? 3 : number, WireFormat.WireType.LengthDelimited);
                        target.WriteBytes(ByteString.CopyFrom(entryBytes.ToArray()));
                    }
                    logOutput.Flush();
                    if (op == 2)
                    {
                        output.WriteTag(number, WireFormat.WireType.LengthDelimited);
                        output.WriteBytes(ByteString.CopyFrom(log.ToArray()));
                    }
                }
                else
                {
                    output.WriteTag(number, WireFormat.WireType.Varint);
                    output.WriteInt64((long)field[1]);
                }
            }
            output.Flush();
            return bytes.ToArray();
        }

        private static void Send(NetworkStream stream, MessageSerializer serializer, WatcherMessageBase message)
        {
            var bytes = new MemoryStream();
            serializer.Serialize(bytes, message);
            lock (stream)
                stream.Write(bytes.GetBuffer(), 0, (int)bytes.Length);
        }
    }
}
