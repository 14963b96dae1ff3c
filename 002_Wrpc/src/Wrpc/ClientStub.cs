/*
 * Turns local method calls into outgoing WatcherMessage requests and routes incoming pushes and
 * replies back into an IClientImpl. The constructor wires id-based handlers into the dispatcher
 * for server-initiated messages and tells the connection which payload type goes with each id.
 * Each call method builds a message, optionally reserves a request id and registers a one-off
 * reply handler for it, passes the message to the OnSend hook, and sends it over the connection.
 * Reply handlers branch on an ErrorReply header to either an error callback or the success
 * callback, and the returned message lets the caller suppress that handler through IgnoreCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WatcherSDK;
using Network;
namespace Wrpc
{
/// <summary>
/// Client-side stub whose dispatcher, connection, serializer buffer and OnSend hook come from
/// ClientStubBase; the same IClientImpl receives pushed notifications and any reply error a call
/// gave no handler for.
/// </summary>
public class ClientStub : ClientStubBase
{
    /// <summary>
    /// Kept for reply handlers, which fall back to its OnError when the caller passed no onError.
    /// </summary>
    private IClientImpl _impl;

    /// <summary>
    /// The impl is handed to the base class and also stored locally; all registrations happen here,
    /// so the stub can dispatch as soon as construction ends.
    /// </summary>
    public ClientStub(WatcherSDK.WatcherConnection conn, ILogger logger, IClientImpl impl)
        : base(conn, impl, logger)
    {
        _impl = impl;

        // Push handlers: each casts the message to the payload type registered for its id below
        // and forwards the fields to the matching impl method; nothing is sent back.
        _dispatcher.RegisterFunction((uint)ClientMsgId.CNotifySyncEntity, (connection, message) =>
        {
            // Both entity sync messages carry raw bytes that are passed on without being decoded
            // here.
            var msg = message as WatcherMessage<byte[]>;
            impl.SyncEntity(msg.Payload);
        }
        );

        _dispatcher.RegisterFunction((uint)ClientMsgId.CNotifySyncEntityBundle, (connection, message) =>
        {
            var msg = message as WatcherMessage<byte[]>;
            impl.SyncEntityBundle(msg.Payload);
        }
        );

        // Payload fields are unpacked into separate arguments, e.g. Key and Param reach Notice as
        // two parameters.
        _dispatcher.RegisterFunction((uint)ClientMsgId.CNotice, (connection, message) =>
        {
            var msg = message as WatcherMessage<NoticeRequest>;
            impl.Notice(msg.Payload.Key, msg.Payload.Param);
        }
        );

        _dispatcher.RegisterFunction((uint)ClientMsgId.CMonsterAppeared, (connection, message) =>
        {
            var msg = message as WatcherMessage<MonsterAppearedRequest>;
            impl.MonsterAppeared(msg.Payload.MonsterInfos);
        }
        );

        _dispatcher.RegisterFunction((uint)ClientMsgId.CPushChatMsg, (connection, message) =>
        {
            var msg = message as WatcherMessage<PushChatMsgRequest>;
            impl.PushChatMsg(msg.Payload.ChatType, msg.Payload.Msg);
        }
        );

        // PushData and SendMatchResult follow the same pattern: cast to the request type
        // registered for the id, then spread its fields into the impl call.
        _dispatcher.RegisterFunction((uint)ClientMsgId.CPushData, (connection, message) =>
        {
            var msg = message as WatcherMessage<PushDataRequest>;
            impl.PushData(msg.Payload.Data);
        }
        );

        _dispatcher.RegisterFunction((uint)ClientMsgId.CSendMatchResult, (connection, message) =>
        {
            var msg = message as WatcherMessage<SendMatchResultRequest>;
            impl.SendMatchResult(msg.Payload.Result, msg.Payload.PlayerScore);
        }
        );

        // Tells the connection which payload type belongs to each message id. Reply types are
        // listed under their request ids, which is the id under which the reply handlers cast
        // them; push ids map to the request types their handlers cast to. No type is listed for
        // CTest1 or CSendChatMsg, whose calls register no reply.
        _connection.RegisterMessage<Func2Reply>((uint)ClientMsgId.CFunc2Request);
        _connection.RegisterMessage<Test2Reply>((uint)ClientMsgId.CTest2Request);
        _connection.RegisterMessage<Test3Reply>((uint)ClientMsgId.CTest3Request);
        _connection.RegisterMessage<Test4Reply>((uint)ClientMsgId.CTest4Request);
        _connection.RegisterMessage<Test5Reply>((uint)ClientMsgId.CTest5Request);
        _connection.RegisterMessage<Test6Reply>((uint)ClientMsgId.CTest6Request);
        _connection.RegisterMessage<byte[]>((uint)ClientMsgId.CNotifySyncEntity);
        _connection.RegisterMessage<byte[]>((uint)ClientMsgId.CNotifySyncEntityBundle);
        _connection.RegisterMessage<VerifyUserReply>((uint)ClientMsgId.CVerifyUserRequest);
        _connection.RegisterMessage<NoticeRequest>((uint)ClientMsgId.CNotice);
        _connection.RegisterMessage<MonsterAppearedRequest>((uint)ClientMsgId.CMonsterAppeared);
        _connection.RegisterMessage<PushChatMsgRequest>((uint)ClientMsgId.CPushChatMsg);
        _connection.RegisterMessage<GetHistoryChatMsgReply>((uint)ClientMsgId.CGetHistoryChatMsg);
        _connection.RegisterMessage<PushDataRequest>((uint)ClientMsgId.CPushData);
        _connection.RegisterMessage<SendMatchResultRequest>((uint)ClientMsgId.CSendMatchResult);
    }

    /// <summary>
    /// Sends A and B in a Func2Request and later calls callback with the reply's Result; here the
    /// request object itself is the payload rather than pre-serialized bytes.
    /// </summary>
    public WatcherMessageBase Func2(int a, float b, Action<int> callback, Action<string> onError = null)
    {            
        // Reserved before the message is built so one id both goes into the header and keys the
        // reply handler.
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new Func2Request();
        req.A = a;
        req.B = b;           

        // The RetIndetify flag together with ReqId marks the message as one whose reply is matched
        // back by that id.
        var __msg = new WatcherMessage<Func2Request>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CFunc2Request,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, req);



        // Registered before Send so the handler is already in place when the reply comes in.
        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            // The handler reads the flag from the very message object this method returns, so a
            // caller holding that object can have a late reply dropped without either callback
            // running.
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            // An ErrorReply carries a string payload; the caller's onError takes precedence,
            // otherwise the text goes to the impl so the error still surfaces.
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                // Any other reply is read as the Func2Reply type registered under this request id.
                var replyMsg = ((WatcherMessage<Func2Reply>)message).Payload;
                callback(replyMsg.Result);
            }
        });
        // The hook sees the finished message, header included, before it goes out.
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        // Returned so the caller can inspect the message or set IgnoreCallback on it.
        return __msg;
    }
    /// <summary>
    /// 2.
    /// 测试无参数
    /// </summary>
    public WatcherMessageBase Test1()
    {            
        // Fire-and-forget: no request id, no ComFlag and a null stream payload, since the call has
        // no arguments and registers no reply.
        var __msg = new WatcherMessage<object>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CTest1,
            Codec = _connection.Codec,
        }, (Stream)null);



        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }
    /// <summary>
    /// 3.
    /// 测试各种数据
    /// </summary>
    public WatcherMessageBase Test2(List< int > array, ulong n64, uint n32, Action< List<float> > callback, Action<string> onError = null)
    {            
        // Test2 follows the Func2 sequence, except that the body is serialized to bytes first and
        // two extra values ride in the header.
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new Test2Request();
        req.Array = array;           

        // The shared MemoryStream is emptied first so bytes from an earlier request cannot end up
        // in this payload; it is serialized with the connection's codec, the same value written
        // into the header.
        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        // The byte array is taken straight after serializing, before any later call clears and
        // reuses the stream.
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CTest2Request,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, MemoryStream.ToArray());

        // n64 and n32 are not part of Test2Request; only Array is serialized, and these two travel
        // in the header fields.
        __msg.Header.N64 = n64;
        __msg.Header.N32 = n32;

        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<Test2Reply>)message).Payload;
                // The reply's Result is passed on as the List<float> the callback expects.
                callback(replyMsg.Result);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }

    public WatcherMessageBase Test3(List< int > array, Action< float > callback, Action<string> onError = null)
    {            
        // Test3 through Test6 repeat the Test2 sequence without header extras; they differ only in
        // request type, message id and how reply fields map to the callback.
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new Test3Request();
        req.Array = array;           

        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CTest3Request,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, MemoryStream.ToArray());



        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<Test3Reply>)message).Payload;
                callback(replyMsg.Result);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }
    /// <summary>
    /// 5.
    /// 有多值的请求
    /// </summary>
    public WatcherMessageBase Test4(List< int > array, Action< int, List<string> > callback, Action<string> onError = null)
    {            
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new Test4Request();
        req.Array = array;           

        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CTest4Request,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, MemoryStream.ToArray());



        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<Test4Reply>)message).Payload;
                // Two reply fields become two callback arguments: A as the int and B as the string
                // list.
                callback(replyMsg.A, replyMsg.B);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }

    public WatcherMessageBase Test5(List< int > array, Action< int > callback, Action<string> onError = null)
    {            
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new Test5Request();
        req.Array = array;           

        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CTest5Request,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, MemoryStream.ToArray());



        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<Test5Reply>)message).Payload;
                // Only A is read from this reply.
                callback(replyMsg.A);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }

    public WatcherMessageBase Test6(List< int > array, Action< int, string > callback, Action<string> onError = null)
    {            
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new Test6Request();
        req.Array = array;           

        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CTest6Request,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, MemoryStream.ToArray());



        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<Test6Reply>)message).Payload;
                callback(replyMsg.A, replyMsg.B);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }
    /// <summary>
    /// 验证用户
    /// </summary>
    public WatcherMessageBase VerifyUser(ulong n64, ulong unsafeUID, uint unsafeRoomID, string password, ulong fingerprint, Action<bool> callback, Action<string> onError = null)
    {            
        // Four arguments go into the request body, while n64 goes only into the header.
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new VerifyUserRequest();
        req.UnsafeUID = unsafeUID;
        req.UnsafeRoomID = unsafeRoomID;
        req.Password = password;
        req.Fingerprint = fingerprint;           

        // As with Func2, the request object is the payload instead of serialized bytes.
        var __msg = new WatcherMessage<VerifyUserRequest>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CVerifyUserRequest,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, req);

        __msg.Header.N64 = n64;

        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<VerifyUserReply>)message).Payload;
                // The callback receives the boolean Result of the reply.
                callback(replyMsg.Result);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }

    /// <summary>
    /// One-way send: the body is serialized as in Test2, but the header has no ComFlag or ReqId and
    /// no reply handler is registered, so no success or error is reported back.
    /// </summary>
    public WatcherMessageBase SendChatMsg(ChatType chatType, string msg)
    {            
        var req = new SendChatMsgRequest();
        req.ChatType = chatType;
        req.Msg = msg;           

        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CSendChatMsg,
            Codec = _connection.Codec,
        }, MemoryStream.ToArray());



        if(OnSend != null)
        {
            OnSend(__msg);
        }
        _connection.Send(__msg);
        return __msg;
    }

    /// <summary>
    /// Requests the stored messages for one chat type; the reply's Result list goes to callback.
    /// </summary>
    public WatcherMessageBase GetHistoryChatMsg(ChatType chatType, Action< List<string> > callback, Action<string> onError = null)
    {            
        uint retRid = _dispatcher.GetNextRequestId();

        var req = new GetHistoryChatMsgRequest();
        req.ChatType = chatType;           

        MemoryStream.SetLength(0);
        MessageSerializer.Serialize(MemoryStream, (int)_connection.Codec, req);
        var __msg = new WatcherMessage<byte[]>(new WatcherHeader
        {
            MsgId = (uint)ClientMsgId.CGetHistoryChatMsg,
            Codec = _connection.Codec,
            ComFlag = (uint)WatcherComFlag.RetIndetify,
            ReqId = retRid,
        }, MemoryStream.ToArray());



        _dispatcher.RegisterReplyMessage(retRid, (connection, message) =>
        {
            if (__msg.IgnoreCallback)
            {
                return;
            }
            var msg = message as WatcherMessageBase;
            if (msg.Header.MsgId == (uint)WatcherMessageId.ErrorReply)
            {
                if (onError != null)
                {
                    onError(((WatcherMessage<string>)message).Payload);
                }
                else
                {
                    _impl.OnError(((WatcherMessage<string>)message).Payload);
                }
            }
            else
            {
                var replyMsg = ((WatcherMessage<GetHistoryChatMsgReply>)message).Payload;
                callback(replyMsg.Result);
            }
        });
        if(OnSend != null)
        {
            OnSend(__msg);
        }
        // As in every call method here, sending comes last, after the reply handler and the OnSend
        // hook.
        _connection.Send(__msg);
        return __msg;
    }

}
}
