/*
 * Protocol Buffers message for an outgoing chat line: a ChatType enum in field 7 and a Msg string
 * in field 8, with the same wire layout as PushChatMsgRequest. Serialisation leaves out any field
 * at its default, which is ChatType.None or an empty Msg. CalculateSize predicts exactly the bytes
 * that WriteTo emits. MergeFrom(SendChatMsgRequest) copies only the fields set in the source, and
 * unknown tags read while parsing are kept in _unknownFields and appended after the known fields
 * on output.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Wrpc {

  #region Messages
  /// <summary>
  /// Sends a chat message
  /// </summary>
  public class SendChatMsgRequest : pb::IMessage<SendChatMsgRequest>
      , global::System.IEquatable<SendChatMsgRequest>
      , pb::IDeepCloneable<SendChatMsgRequest>
  {
    /// <summary>
    /// Null until an unknown tag is parsed or merged in; every use checks for null first.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<SendChatMsgRequest> _parser = new pb::MessageParser<SendChatMsgRequest>(() => new SendChatMsgRequest());

    public static pb::MessageParser<SendChatMsgRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[16]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SendChatMsgRequest() {
    }

    /// <summary>
    /// Both fields are immutable values (an enum and a string), so plain assignment is enough for
    /// the copy.
    /// </summary>
    public SendChatMsgRequest(SendChatMsgRequest other) : this() {
      ChatType_ = other.ChatType_;
      Msg_ = other.Msg_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public SendChatMsgRequest Clone() {
      return new SendChatMsgRequest(this);
    }

    /// <summary>Field number for the "ChatType" field.</summary>
    public const int ChatTypeFieldNumber = 7;
    /// <summary>
    /// ChatType.None is the default, and every method below treats it as unset.
    /// </summary>
    private global::Wrpc.ChatType ChatType_ = global::Wrpc.ChatType.None;
    public global::Wrpc.ChatType ChatType {
      get { return ChatType_; }
      set {
        ChatType_ = value;
      }
    }

    /// <summary>Field number for the "Msg" field.</summary>
    public const int MsgFieldNumber = 8;
    private string Msg_ = "";
    public string Msg {
      get { return Msg_; }
      set {
        Msg_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SendChatMsgRequest);
    }

    public bool Equals(SendChatMsgRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ChatType != other.ChatType) return false;
      // Ordinal, case-sensitive comparison through string ==.
      if (Msg != other.Msg) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (ChatType != global::Wrpc.ChatType.None) hash ^= ChatType.GetHashCode();
      if (Msg.Length != 0) hash ^= Msg.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (ChatType != global::Wrpc.ChatType.None) {
        // Tag 56 is (7 << 3) | 0 for the varint enum; tag 66 is (8 << 3) | 2 for the string.
        output.WriteRawTag(56);
        output.WriteEnum((int) ChatType);
      }
      if (Msg.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(Msg);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (ChatType != global::Wrpc.ChatType.None) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ChatType);
      }
      if (Msg.Length != 0) {
        // Example: Msg "hi" adds 1 tag byte, 1 length byte and 2 UTF-8 bytes, 4 in all.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Msg);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(SendChatMsgRequest other) {
      if (other == null) {
        return;
      }
      // None and "" in other count as unset and do not overwrite.
      if (other.ChatType != global::Wrpc.ChatType.None) {
        ChatType = other.ChatType;
      }
      if (other.Msg.Length != 0) {
        Msg = other.Msg;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are kept so they survive a re-send.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 56: {
            // There is no range check on the cast: a number that ChatType does not name stays
            // stored as that raw value and is written back as it is.
            ChatType = (global::Wrpc.ChatType) input.ReadEnum();
            break;
          }
          case 66: {
            Msg = input.ReadString();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
