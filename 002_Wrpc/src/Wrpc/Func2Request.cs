#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Wrpc {

  #region Messages
  /// <summary>
  /// Request of Func2: two numbers
  /// </summary>
  public class Func2Request : pb::IMessage<Func2Request>
      , global::System.IEquatable<Func2Request>
      , pb::IDeepCloneable<Func2Request>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Func2Request> _parser = new pb::MessageParser<Func2Request>(() => new Func2Request());

    public static pb::MessageParser<Func2Request> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Position 0 among the message types of wrpcReflection's descriptor. Reordering the schema's
      // messages shifts this index.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Func2Request() {
    }

    public Func2Request(Func2Request other) : this() {
      A_ = other.A_;
      B_ = other.B_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Func2Request Clone() {
      return new Func2Request(this);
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

    /// <summary>Field number for the "B" field.</summary>
    public const int BFieldNumber = 8;
    private float B_;
    public float B {
      get { return B_; }
      set {
        B_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Func2Request);
    }

    public bool Equals(Func2Request other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (A != other.A) return false;
      // Floats are compared bit by bit, so NaN equals NaN and 0.0 differs from -0.0.
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(B, other.B)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (A != 0) hash ^= A.GetHashCode();
      // Uses the same bitwise comparer as Equals, so equal messages hash alike.
      if (B != 0F) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(B);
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
        // Tag 56 is field 7 as a varint: 7 << 3 | 0.
        output.WriteRawTag(56);
        output.WriteInt32(A);
      }
      // -0.0 compares equal to 0F and is not written, so it arrives as +0.0. NaN is written.
      if (B != 0F) {
        // Tag 69 is field 8 with wire type 5 (fixed 32-bit): 8 << 3 | 5.
        output.WriteRawTag(69);
        output.WriteFloat(B);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (A != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(A);
      }
      if (B != 0F) {
        // A float always takes 4 bytes after its one-byte tag, whatever its value.
        size += 1 + 4;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Func2Request other) {
      if (other == null) {
        return;
      }
      if (other.A != 0) {
        A = other.A;
      }
      // Zero in other never clears B here, but NaN and -0.0 handling follow the != test.
      if (other.B != 0F) {
        B = other.B;
      }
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
          case 56: {
            A = input.ReadInt32();
            break;
          }
          case 69: {
            B = input.ReadFloat();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
