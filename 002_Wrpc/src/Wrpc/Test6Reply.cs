/*
 * Holds the Test6 reply, an int at field 7 and a string at field 8, and converts it to and from
 * protobuf wire bytes. CalculateSize and WriteTo skip the same default-valued fields, so the size
 * from one matches the bytes of the other. MergeFrom(CodedInputStream) reads back what WriteTo
 * wrote and keeps unrecognised tags in _unknownFields, so they survive a round trip.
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
  /// Reply of Test6
  /// </summary>
  public class Test6Reply : pb::IMessage<Test6Reply>
      , global::System.IEquatable<Test6Reply>
      , pb::IDeepCloneable<Test6Reply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Test6Reply> _parser = new pb::MessageParser<Test6Reply>(() => new Test6Reply());

    public static pb::MessageParser<Test6Reply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Found by position among the wrpc file's message types, so the index must track the message
      // order there.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[11]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Test6Reply() {
    }

    public Test6Reply(Test6Reply other) : this() {
      A_ = other.A_;
      B_ = other.B_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Test6Reply Clone() {
      return new Test6Reply(this);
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
    private string B_ = "";
    public string B {
      get { return B_; }
      set {
        // Null throws ArgumentNullException, so B is never null and the Length checks below cannot
        // throw on it.
        B_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Test6Reply);
    }

    public bool Equals(Test6Reply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (A != other.A) return false;
      if (B != other.B) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (A != 0) hash ^= A.GetHashCode();
      if (B.Length != 0) hash ^= B.GetHashCode();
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
        // 56 is field 7 as a varint, (7 << 3) | 0; as in proto3, an A of 0 is not written at all.
        output.WriteRawTag(56);
        output.WriteInt32(A);
      }
      if (B.Length != 0) {
        // 66 is field 8 length-delimited, (8 << 3) | 2; WriteString puts the UTF-8 byte length
        // before the text.
        output.WriteRawTag(66);
        output.WriteString(B);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (A != 0) {
        // The 1 counts the tag, which is under 128 and so takes one byte.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(A);
      }
      if (B.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(B);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Test6Reply other) {
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can never reset A to 0 or B to empty.
      if (other.A != 0) {
        A = other.A;
      }
      if (other.B.Length != 0) {
        B = other.B;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag gives 0 at the end of the input; a tag that appears again overwrites the earlier
      // value.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are kept here and written back by WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 56: {
            A = input.ReadInt32();
            break;
          }
          case 66: {
            B = input.ReadString();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
