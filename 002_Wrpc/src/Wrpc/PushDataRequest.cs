/*
 * Protocol Buffers message holding one Data string as field 7. An empty Data counts as unset.
 * WriteTo, CalculateSize and GetHashCode skip it, and MergeFrom(PushDataRequest) does not let it
 * overwrite a value that is set. Parsing keeps unrecognised tags in _unknownFields and writes them
 * back after Data. Fields this type does not know therefore survive being read and sent again.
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
  /// Server push: a data string
  /// </summary>
  public class PushDataRequest : pb::IMessage<PushDataRequest>
      , global::System.IEquatable<PushDataRequest>
      , pb::IDeepCloneable<PushDataRequest>
  {
    /// <summary>
    /// Null until an unknown tag is parsed or merged in.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<PushDataRequest> _parser = new pb::MessageParser<PushDataRequest>(() => new PushDataRequest());

    public static pb::MessageParser<PushDataRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[20]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PushDataRequest() {
    }

    public PushDataRequest(PushDataRequest other) : this() {
      Data_ = other.Data_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PushDataRequest Clone() {
      return new PushDataRequest(this);
    }

    /// <summary>Field number for the "Data" field.</summary>
    public const int DataFieldNumber = 7;
    /// <summary>
    /// Starts as "" and the setter rejects null, so Data.Length never meets a null.
    /// </summary>
    private string Data_ = "";
    public string Data {
      get { return Data_; }
      set {
        Data_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PushDataRequest);
    }

    public bool Equals(PushDataRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Ordinal, case-sensitive comparison through string ==.
      if (Data != other.Data) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (Data.Length != 0) hash ^= Data.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (Data.Length != 0) {
        // Tag 58 is (7 << 3) | 2: field 7, length-delimited.
        output.WriteRawTag(58);
        output.WriteString(Data);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Data.Length != 0) {
        // Example: a 200-byte UTF-8 string needs a two-byte length varint, so it adds 1 + 2 + 200
        // = 203.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Data);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(PushDataRequest other) {
      if (other == null) {
        return;
      }
      // An empty Data in other is treated as unset and leaves this one unchanged.
      if (other.Data.Length != 0) {
        Data = other.Data;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag gives 0 at the end of the input, which ends the loop; a second Data tag replaces
      // the first.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag other than 58 is stored rather than skipped, so it is written out again by
            // WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 58: {
            Data = input.ReadString();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
