/*
 * Protocol Buffers message holding a notice Key string as field 7 and a repeated Param string list
 * as field 8. Under proto3 rules an empty Key counts as unset. It is left out of WriteTo,
 * CalculateSize and GetHashCode, and MergeFrom(NoticeRequest) never lets it overwrite a Key that
 * is already set. Param is appended to on both merge and parse. Tags the type does not recognise
 * are held in _unknownFields and written back after the known fields.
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
  /// Server push: a notice by localization key with its parameters
  /// </summary>
  public class NoticeRequest : pb::IMessage<NoticeRequest>
      , global::System.IEquatable<NoticeRequest>
      , pb::IDeepCloneable<NoticeRequest>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<NoticeRequest> _parser = new pb::MessageParser<NoticeRequest>(() => new NoticeRequest());

    public static pb::MessageParser<NoticeRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[14]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public NoticeRequest() {
    }

    public NoticeRequest(NoticeRequest other) : this() {
      Key_ = other.Key_;
      Param_ = global::Lanroren.ProtoExtension.Clone(other.Param_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public NoticeRequest Clone() {
      return new NoticeRequest(this);
    }

    /// <summary>Field number for the "Key" field.</summary>
    public const int KeyFieldNumber = 7;
    /// <summary>
    /// Starts as "" and the setter rejects null, so the Key.Length checks below never meet a null.
    /// </summary>
    private string Key_ = "";
    public string Key {
      get { return Key_; }
      set {
        Key_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Param" field.</summary>
    public const int ParamFieldNumber = 8;
    /// <summary>
    /// Tag 66 is (8 &lt;&lt; 3) | 2; strings always go length-delimited, with one tag per element.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_Param_codec
        = pb::FieldCodec.ForString(66);
    private scg::List<string> Param_ = new scg::List<string>();
    public scg::List<string> Param {
      get { return Param_; }
      set {
        Param_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as NoticeRequest);
    }

    public bool Equals(NoticeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compared with string ==, which is ordinal and case-sensitive.
      if (Key != other.Key) return false;
      if(!global::Lanroren.ProtoExtension.ListEquals(Param, other.Param)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (Key.Length != 0) hash ^= Key.GetHashCode();
      hash ^= Param.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 58 is (7 << 3) | 2: field 7 as a length-delimited string.
      if (Key.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(Key);
      }
      global::Lanroren.ProtoExtension.WriteTo(Param_, output, _repeated_Param_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Key.Length != 0) {
        // Example: Key "abc" costs 1 tag byte, plus 1 length byte and 3 UTF-8 bytes from
        // ComputeStringSize, for 5 in all.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Key);
      }
      size += global::Lanroren.ProtoExtension.CalculateSize(Param_, _repeated_Param_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(NoticeRequest other) {
      if (other == null) {
        return;
      }
      // An empty Key in other counts as unset, so it never clears this one.
      if (other.Key.Length != 0) {
        Key = other.Key;
      }
      global::Lanroren.ProtoExtension.Add(Param_, other.Param_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 58: {
            // If the input repeats the Key tag, each read overwrites the last, so the final
            // occurrence wins.
            Key = input.ReadString();
            break;
          }
          case 66: {
            // Every tag-66 element is appended to the existing list.
            global::Lanroren.ProtoExtension.AddEntriesFrom(Param_, input, _repeated_Param_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
