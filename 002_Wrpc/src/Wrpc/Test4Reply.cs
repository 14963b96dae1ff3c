/*
 * Carries an int32 A as field 7 and a list of strings B as field 8, and converts them to and from
 * the protobuf wire format. A is handled inline under tag 56, while B's copying, comparison,
 * sizing, writing and merging go through Lanroren.ProtoExtension helpers, with the string codec
 * for tag 66 passed where the wire format is involved. An A of 0 counts as unset: it is not
 * written, adds nothing to the size and does not overwrite A in a message-to-message merge.
 * Unknown tags are kept in _unknownFields and written after B.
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
  /// Reply of Test4
  /// </summary>
  public class Test4Reply : pb::IMessage<Test4Reply>
      , global::System.IEquatable<Test4Reply>
      , pb::IDeepCloneable<Test4Reply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Test4Reply> _parser = new pb::MessageParser<Test4Reply>(() => new Test4Reply());

    public static pb::MessageParser<Test4Reply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 7 selects this message's descriptor in wrpcReflection's message list and has to stay
      // in step with that list.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[7]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Test4Reply() {
    }

    public Test4Reply(Test4Reply other) : this() {
      A_ = other.A_;
      // A is a value type and is copied by assignment, while B's new list is built by
      // Lanroren.ProtoExtension.Clone.
      B_ = global::Lanroren.ProtoExtension.Clone(other.B_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Test4Reply Clone() {
      return new Test4Reply(this);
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
    /// <summary>
    /// Tag 66 is (8 &lt;&lt; 3) | 2; protobuf never packs strings, so every element is its own
    /// tag-66 entry made of a length prefix and UTF-8 bytes.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_B_codec
        = pb::FieldCodec.ForString(66);
    /// <summary>
    /// Starts empty, so B can be read into or appended to on a new message.
    /// </summary>
    private scg::List<string> B_ = new scg::List<string>();
    public scg::List<string> B {
      get { return B_; }
      set {
        B_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Test4Reply);
    }

    public bool Equals(Test4Reply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (A != other.A) return false;
      // B is compared through ProtoExtension.ListEquals, after the cheaper check on A.
      if(!global::Lanroren.ProtoExtension.ListEquals(B, other.B)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (A != 0) hash ^= A.GetHashCode();
      hash ^= B.GetHashCode();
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
        // 56 is (7 << 3) | 0, a varint; a negative A is sign-extended and takes ten bytes.
        output.WriteRawTag(56);
        output.WriteInt32(A);
      }
      global::Lanroren.ProtoExtension.WriteTo(B_, output, _repeated_B_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (A != 0) {
        // For A = 150 this adds 1 tag byte + 2 varint bytes = 3.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(A);
      }
      size += global::Lanroren.ProtoExtension.CalculateSize(B_, _repeated_B_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Test4Reply other) {
      if (other == null) {
        return;
      }
      // An A of 0 in other counts as unset and leaves this A unchanged.
      if (other.A != 0) {
        A = other.A;
      }
      // There is no emptiness check for B: both lists are always passed to ProtoExtension.Add.
      global::Lanroren.ProtoExtension.Add(B_, other.B_);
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
          case 66: {
            // Each tag-66 entry carries one string and is passed to AddEntriesFrom with the string
            // codec.
            global::Lanroren.ProtoExtension.AddEntriesFrom(B_, input, _repeated_B_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
