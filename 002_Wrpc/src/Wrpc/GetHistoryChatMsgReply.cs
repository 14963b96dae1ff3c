#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Wrpc {

  #region Messages
  /// <summary>
  /// Reply of GetHistoryChatMsg: the chat history
  /// </summary>
  public class GetHistoryChatMsgReply : pb::IMessage<GetHistoryChatMsgReply>
      , global::System.IEquatable<GetHistoryChatMsgReply>
      , pb::IDeepCloneable<GetHistoryChatMsgReply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<GetHistoryChatMsgReply> _parser = new pb::MessageParser<GetHistoryChatMsgReply>(() => new GetHistoryChatMsgReply());

    public static pb::MessageParser<GetHistoryChatMsgReply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Position 19 among the message types of wrpcReflection's descriptor. Reordering the
      // schema's messages shifts this index.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[19]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetHistoryChatMsgReply() {
    }

    public GetHistoryChatMsgReply(GetHistoryChatMsgReply other) : this() {
      Result_ = global::Lanroren.ProtoExtension.Clone(other.Result_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public GetHistoryChatMsgReply Clone() {
      return new GetHistoryChatMsgReply(this);
    }

    /// <summary>Field number for the "Result" field.</summary>
    public const int ResultFieldNumber = 7;
    private static readonly pb::FieldCodec<string> _repeated_Result_codec
        = pb::FieldCodec.ForString(58);
    private scg::List<string> Result_ = new scg::List<string>();
    public scg::List<string> Result {
      get { return Result_; }
      // The setter keeps the given list object itself, so later changes to that list show in this
      // message.
      set {
        Result_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as GetHistoryChatMsgReply);
    }

    public bool Equals(GetHistoryChatMsgReply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Lists are compared entry by entry in order, so the same strings in another order are not
      // equal.
      if(!global::Lanroren.ProtoExtension.ListEquals(Result, other.Result)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= Result.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      global::Lanroren.ProtoExtension.WriteTo(Result_, output, _repeated_Result_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += global::Lanroren.ProtoExtension.CalculateSize(Result_, _repeated_Result_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(GetHistoryChatMsgReply other) {
      if (other == null) {
        return;
      }
      // Repeated entries from other are added to this list rather than replacing it. Scalar fields
      // elsewhere are overwritten instead.
      global::Lanroren.ProtoExtension.Add(Result_, other.Result_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 58: {
            // The list is not cleared first, so parsing into a filled message appends. Strings
            // keep their wire order, and duplicates are kept.
            global::Lanroren.ProtoExtension.AddEntriesFrom(Result_, input, _repeated_Result_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
