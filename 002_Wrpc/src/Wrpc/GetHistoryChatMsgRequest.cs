#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Wrpc {

  #region Messages
  /// <summary>
  /// Asks for the chat history of a chat type
  /// </summary>
  public class GetHistoryChatMsgRequest : pb::IMessage<GetHistoryChatMsgRequest>
      , global::System.IEquatable<GetHistoryChatMsgRequest>
      , pb::IDeepCloneable<GetHistoryChatMsgRequest>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<GetHistoryChatMsgRequest> _parser = new pb::MessageParser<GetHistoryChatMsgRequest>(() => new GetHistoryChatMsgRequest());

    public static pb::MessageParser<GetHistoryChatMsgRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Position 18 among the message types of wrpcReflection's descriptor. Reordering the
      // schema's messages shifts this index.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[18]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetHistoryChatMsgRequest() {
    }

    public GetHistoryChatMsgRequest(GetHistoryChatMsgRequest other) : this() {
      ChatType_ = other.ChatType_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetHistoryChatMsgRequest Clone() {
      return new GetHistoryChatMsgRequest(this);
    }

    /// <summary>Field number for the "ChatType" field.</summary>
    public const int ChatTypeFieldNumber = 7;
    /// <summary>
    /// Starts at None, the zero value, which the writer omits and the reader falls back to.
    /// </summary>
    private global::Wrpc.ChatType ChatType_ = global::Wrpc.ChatType.None;
    public global::Wrpc.ChatType ChatType {
      get { return ChatType_; }
      set {
        ChatType_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetHistoryChatMsgRequest);
    }

    public bool Equals(GetHistoryChatMsgRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ChatType != other.ChatType) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // None is skipped, so a default message hashes to 1.
      if (ChatType != global::Wrpc.ChatType.None) hash ^= ChatType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // None is not written. The receiver then sees its own default, None.
      if (ChatType != global::Wrpc.ChatType.None) {
        // Tag 56 is field 7 as a varint. Enums travel as their int value.
        output.WriteRawTag(56);
        output.WriteEnum((int) ChatType);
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
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(GetHistoryChatMsgRequest other) {
      if (other == null) {
        return;
      }
      // Only a non-None value is copied, so merging never resets ChatType to None.
      if (other.ChatType != global::Wrpc.ChatType.None) {
        ChatType = other.ChatType;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 56: {
            // The int is cast without a range check. A value outside ChatType, such as 5, is kept
            // as that number.
            ChatType = (global::Wrpc.ChatType) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
