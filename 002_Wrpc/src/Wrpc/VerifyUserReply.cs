/*
 * Holds the VerifyUser reply, a single bool Result at field 7, and converts it to and from
 * protobuf wire bytes. False is the proto3 default, so a false reply is written as no bytes at
 * all, apart from any unknown fields.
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
  /// Reply of VerifyUser: whether the user is verified
  /// </summary>
  public class VerifyUserReply : pb::IMessage<VerifyUserReply>
      , global::System.IEquatable<VerifyUserReply>
      , pb::IDeepCloneable<VerifyUserReply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<VerifyUserReply> _parser = new pb::MessageParser<VerifyUserReply>(() => new VerifyUserReply());

    public static pb::MessageParser<VerifyUserReply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 13 among the wrpc file's message types; it must follow the message order there.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[13]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public VerifyUserReply() {
    }

    public VerifyUserReply(VerifyUserReply other) : this() {
      Result_ = other.Result_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public VerifyUserReply Clone() {
      return new VerifyUserReply(this);
    }

    /// <summary>Field number for the "Result" field.</summary>
    public const int ResultFieldNumber = 7;
    private bool Result_;
    public bool Result {
      get { return Result_; }
      set {
        Result_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as VerifyUserReply);
    }

    public bool Equals(VerifyUserReply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Result != other.Result) return false;
      // Unknown fields are compared as well, so equal Results alone do not make two replies equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // A false Result adds nothing, so a fresh reply with no unknown fields hashes to 1.
      if (Result != false) hash ^= Result.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (Result != false) {
        // 56 is field 7 as a varint, (7 << 3) | 0; WriteBool writes true as the single byte 1.
        output.WriteRawTag(56);
        output.WriteBool(Result);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Result != false) {
        // One byte of tag plus one byte for the bool makes 2 in all, matching what WriteTo emits.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(VerifyUserReply other) {
      if (other == null) {
        return;
      }
      // Merging a false reply leaves Result as it was; a merge can set Result to true but never
      // back to false.
      if (other.Result != false) {
        Result = other.Result;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag's 0 at the end of the input stops the loop; any tag but 56 falls to the default
      // branch and is kept in _unknownFields.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 56: {
            Result = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
