/*
 * Carries one float result as field 7 and converts it to and from the protobuf wire format under
 * tag 61, (7 << 3) | 5, the fixed32 wire type. A result that equals 0F counts as unset: it is not
 * written, adds nothing to the size and does not overwrite anything in a message-to-message merge.
 * Equality and hashing use the float's bit pattern, so NaN and signed zero behave differently from
 * ordinary float comparison. Unknown tags are kept in _unknownFields and written after the result.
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
  /// Reply of Test3
  /// </summary>
  public class Test3Reply : pb::IMessage<Test3Reply>
      , global::System.IEquatable<Test3Reply>
      , pb::IDeepCloneable<Test3Reply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Test3Reply> _parser = new pb::MessageParser<Test3Reply>(() => new Test3Reply());

    public static pb::MessageParser<Test3Reply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[5]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Test3Reply() {
    }

    public Test3Reply(Test3Reply other) : this() {
      // A float is a value type, so plain assignment copies it.
      Result_ = other.Result_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Test3Reply Clone() {
      return new Test3Reply(this);
    }

    /// <summary>Field number for the "Result" field.</summary>
    public const int ResultFieldNumber = 7;
    private float Result_;
    public float Result {
      get { return Result_; }
      set {
        Result_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Test3Reply);
    }

    public bool Equals(Test3Reply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // A bitwise comparison treats two NaNs with the same bits as equal, and treats 0 and -0 as
      // different.
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(Result, other.Result)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Skipped for -0 as well, because -0F != 0F is false; -0 and 0 therefore hash alike even
      // though Equals tells them apart.
      if (Result != 0F) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(Result);
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // -0 fails this test too and is not written, so it reads back as 0.
      if (Result != 0F) {
        output.WriteRawTag(61);
        output.WriteFloat(Result);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Result != 0F) {
        // One tag byte plus a fixed four-byte float, so any result that is written costs exactly 5
        // bytes.
        size += 1 + 4;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Test3Reply other) {
      if (other == null) {
        return;
      }
      // A result equal to 0F in other is treated as unset and does not overwrite this one.
      if (other.Result != 0F) {
        Result = other.Result;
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
          case 61: {
            // ReadFloat reads four little-endian bytes; if the field occurs more than once, the
            // last value wins.
            Result = input.ReadFloat();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
