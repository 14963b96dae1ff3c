/*
 * Carries a single int32 A as field 7 and converts it to and from the protobuf wire format under
 * tag 56, (7 << 3) | 0, the varint wire type. An A of 0 counts as unset: it is not written, adds
 * nothing to the size, is left out of the hash and does not overwrite A in a message-to-message
 * merge. Unknown tags are kept in _unknownFields and written after A.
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
  /// Reply of Test5
  /// </summary>
  public class Test5Reply : pb::IMessage<Test5Reply>
      , global::System.IEquatable<Test5Reply>
      , pb::IDeepCloneable<Test5Reply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Test5Reply> _parser = new pb::MessageParser<Test5Reply>(() => new Test5Reply());

    public static pb::MessageParser<Test5Reply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 9 selects this message's descriptor in wrpcReflection's message list and has to stay
      // in step with that list.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[9]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Test5Reply() {
    }

    public Test5Reply(Test5Reply other) : this() {
      // A is a value type, so assignment copies it.
      A_ = other.A_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Test5Reply Clone() {
      return new Test5Reply(this);
    }

    /// <summary>Field number for the "A" field.</summary>
    public const int AFieldNumber = 7;
    private int A_;
    public int A {
      get { return A_; }
      set {
        A_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Test5Reply);
    }

    public bool Equals(Test5Reply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (A != other.A) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Skipping 0 keeps the hash of an empty message at 1 when there are no unknown fields.
      if (A != 0) hash ^= A.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (A != 0) {
        output.WriteRawTag(56);
        // A negative A is sign-extended to 64 bits and takes ten varint bytes.
        output.WriteInt32(A);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (A != 0) {
        // For A = 1 this adds 1 + 1 = 2 bytes; for A = -1 it adds 1 + 10 = 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(A);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Test5Reply other) {
      if (other == null) {
        return;
      }
      // An A of 0 in other counts as unset and leaves this A unchanged.
      if (other.A != 0) {
        A = other.A;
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
            // If field 7 occurs more than once, the last value wins.
            A = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
