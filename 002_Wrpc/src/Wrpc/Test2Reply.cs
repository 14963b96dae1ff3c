/*
 * Carries a list of floats as field 7 and converts it to and from the protobuf wire format.
 * Copying, comparing, sizing, writing and merging the list are all done through
 * Lanroren.ProtoExtension helpers, and the sizing, writing and reading helpers get the static
 * codec built for tag 58. The reader accepts field 7 under tag 58 or tag 61, so both the packed
 * form and single fixed32 floats go into the same list. Unknown tags are kept in _unknownFields
 * and written after the list.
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
  /// Reply of Test2
  /// </summary>
  public class Test2Reply : pb::IMessage<Test2Reply>
      , global::System.IEquatable<Test2Reply>
      , pb::IDeepCloneable<Test2Reply>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Test2Reply> _parser = new pb::MessageParser<Test2Reply>(() => new Test2Reply());

    public static pb::MessageParser<Test2Reply> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Test2Reply() {
    }

    public Test2Reply(Test2Reply other) : this() {
      // The copy's list is built by Lanroren.ProtoExtension.Clone from the source list, and the
      // unknown fields are cloned by the library.
      Result_ = global::Lanroren.ProtoExtension.Clone(other.Result_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Test2Reply Clone() {
      return new Test2Reply(this);
    }

    /// <summary>Field number for the "Result" field.</summary>
    public const int ResultFieldNumber = 7;
    /// <summary>
    /// The codec's tag 58 is (7 &lt;&lt; 3) | 2, the length-delimited tag of a packed repeated
    /// field; in protobuf each float takes a fixed four bytes.
    /// </summary>
    private static readonly pb::FieldCodec<float> _repeated_Result_codec
        = pb::FieldCodec.ForFloat(58);
    /// <summary>
    /// Starts as an empty list, so a new message can be read into or appended to at once; the
    /// setter can replace it with another list reference.
    /// </summary>
    private scg::List<float> Result_ = new scg::List<float>();
    public scg::List<float> Result {
      get { return Result_; }
      set {
        Result_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Test2Reply);
    }

    public bool Equals(Test2Reply other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The lists are compared with ProtoExtension.ListEquals rather than by reference.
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
      // The list is passed to the helper with no emptiness check; the helper decides what an empty
      // list produces on the wire.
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

    public void MergeFrom(Test2Reply other) {
      if (other == null) {
        return;
      }
      // There is no default-value check here: this list and other's list are always passed to
      // ProtoExtension.Add.
      global::Lanroren.ProtoExtension.Add(Result_, other.Result_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // 58 is field 7 in packed, length-delimited form, and 61 is (7 << 3) | 5, a single
          // fixed32 float; protobuf readers must accept either form, so both cases share one path.
          case 58:
          case 61: {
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
