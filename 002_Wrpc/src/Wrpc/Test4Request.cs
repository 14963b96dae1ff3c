/*
 * Carries a list of int32 values as field 7 and converts it to and from the protobuf wire format.
 * Every list operation (copy, compare, size, write, merge, read) goes through
 * Lanroren.ProtoExtension, and the sizing, writing and reading helpers get a static codec tied to
 * tag 58. Reading accepts field 7 as tag 58 (packed) or tag 56 (single varint) into the same list.
 * Any other tag is kept in _unknownFields and written after the list.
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
  /// Request of Test4
  /// </summary>
  public class Test4Request : pb::IMessage<Test4Request>
      , global::System.IEquatable<Test4Request>
      , pb::IDeepCloneable<Test4Request>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Test4Request> _parser = new pb::MessageParser<Test4Request>(() => new Test4Request());

    public static pb::MessageParser<Test4Request> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 6 selects this message's descriptor in wrpcReflection's message list and has to stay
      // in step with that list.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[6]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Test4Request() {
    }

    public Test4Request(Test4Request other) : this() {
      // The new list is obtained from Lanroren.ProtoExtension.Clone applied to the source list.
      Array_ = global::Lanroren.ProtoExtension.Clone(other.Array_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Test4Request Clone() {
      return new Test4Request(this);
    }

    /// <summary>Field number for the "Array" field.</summary>
    public const int ArrayFieldNumber = 7;
    /// <summary>
    /// The codec's tag 58 is (7 &lt;&lt; 3) | 2, the packed form; the int32 values inside are
    /// varints, so 5 costs one byte, 1000 costs two, and any negative value costs ten.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_Array_codec
        = pb::FieldCodec.ForInt32(58);
    /// <summary>
    /// Empty at construction, so reading or appending can start immediately.
    /// </summary>
    private scg::List<int> Array_ = new scg::List<int>();
    public scg::List<int> Array {
      get { return Array_; }
      set {
        Array_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Test4Request);
    }

    public bool Equals(Test4Request other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Lists are equal here only if ProtoExtension.ListEquals says so; the list references
      // themselves are not compared.
      if(!global::Lanroren.ProtoExtension.ListEquals(Array, other.Array)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= Array.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Passed to the helper even when empty; unknown fields are written after it.
      global::Lanroren.ProtoExtension.WriteTo(Array_, output, _repeated_Array_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += global::Lanroren.ProtoExtension.CalculateSize(Array_, _repeated_Array_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Test4Request other) {
      if (other == null) {
        return;
      }
      // No check for an empty list: both lists are always handed to ProtoExtension.Add.
      global::Lanroren.ProtoExtension.Add(Array_, other.Array_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag gives 0 once the input is exhausted, and that ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // 58 is the packed encoding and 56 is (7 << 3) | 0, one unpacked varint; protobuf
          // readers must accept either, so they share one branch.
          case 58:
          case 56: {
            global::Lanroren.ProtoExtension.AddEntriesFrom(Array_, input, _repeated_Array_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
