#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Wrpc {

  #region Messages
  /// <summary>
  /// Reply of Func2
  /// </summary>
  public class Func2Reply : pb::IMessage<Func2Reply>
      , global::System.IEquatable<Func2Reply>
      , pb::IDeepCloneable<Func2Reply>
  {
    /// <summary>
    /// Holds fields read from the wire that this type does not know. They are written back out and
    /// count in equality, hash and size.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Func2Reply> _parser = new pb::MessageParser<Func2Reply>(() => new Func2Reply());

    public static pb::MessageParser<Func2Reply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Position 1 among the message types of wrpcReflection's descriptor. Reordering the schema's
      // messages shifts this index.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Func2Reply() {
    }

    public Func2Reply(Func2Reply other) : this() {
      Result_ = other.Result_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Func2Reply Clone() {
      return new Func2Reply(this);
    }

    /// <summary>Field number for the "Result" field.</summary>
    public const int ResultFieldNumber = 7;
    private int Result_;
    public int Result {
      get { return Result_; }
      set {
        Result_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Func2Reply);
    }

    public bool Equals(Func2Reply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Result != other.Result) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // A zero Result is skipped, so a default message hashes to 1.
      if (Result != 0) hash ^= Result.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // A zero Result is not written. A reply of 0 arrives as an empty message and reads back as
      // 0.
      if (Result != 0) {
        // Tag 56 is field 7 with wire type 0 (varint): 7 << 3 | 0.
        output.WriteRawTag(56);
        output.WriteInt32(Result);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Result != 0) {
        // One tag byte plus the varint. A negative int32 takes 10 bytes, so -1 gives a size of 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Result);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Func2Reply other) {
      if (other == null) {
        return;
      }
      // Only a non-zero value is copied, so merging never resets Result to 0.
      if (other.Result != 0) {
        Result = other.Result;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are kept rather than dropped. This includes field 7 sent with another
            // wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 56: {
            Result = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
