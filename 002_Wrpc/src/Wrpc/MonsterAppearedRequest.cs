/*
 * Protocol Buffers message carrying a repeated list of MonsterInfo entries as field 7, with the
 * usual copy, equality, size, write and parse members. CalculateSize predicts the exact byte count
 * that WriteTo emits, and both cover the list first and then any preserved unknown fields. Parsing
 * through Parser or MergeFrom(CodedInputStream) appends list entries rather than replacing them.
 * It also keeps unrecognised tags in _unknownFields, so they are written back out unchanged.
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
  /// Server push: monsters that appeared
  /// </summary>
  public class MonsterAppearedRequest : pb::IMessage<MonsterAppearedRequest>
      , global::System.IEquatable<MonsterAppearedRequest>
      , pb::IDeepCloneable<MonsterAppearedRequest>
  {
    /// <summary>
    /// Stays null until a tag this type does not know is read or merged in; every member checks for
    /// null before using it.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// One parser is shared by all callers; its factory gives each parse a fresh, empty instance to
    /// merge into.
    /// </summary>
    private static readonly pb::MessageParser<MonsterAppearedRequest> _parser = new pb::MessageParser<MonsterAppearedRequest>(() => new MonsterAppearedRequest());

    public static pb::MessageParser<MonsterAppearedRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[15]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MonsterAppearedRequest() {
    }

    public MonsterAppearedRequest(MonsterAppearedRequest other) : this() {
      MonsterInfos_ = global::Lanroren.ProtoExtension.Clone(other.MonsterInfos_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MonsterAppearedRequest Clone() {
      return new MonsterAppearedRequest(this);
    }

    /// <summary>Field number for the "MonsterInfos" field.</summary>
    public const int MonsterInfosFieldNumber = 7;
    /// <summary>
    /// Tag 58 is (7 &lt;&lt; 3) | 2: field 7 with the length-delimited wire type, which each
    /// embedded MonsterInfo uses.
    /// </summary>
    private static readonly pb::FieldCodec<global::Wrpc.MonsterInfo> _repeated_MonsterInfos_codec
        = pb::FieldCodec.ForMessage(58, global::Wrpc.MonsterInfo.Parser);
    private scg::List<global::Wrpc.MonsterInfo> MonsterInfos_ = new scg::List<global::Wrpc.MonsterInfo>();
    public scg::List<global::Wrpc.MonsterInfo> MonsterInfos {
      get { return MonsterInfos_; }
      set {
        MonsterInfos_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as MonsterAppearedRequest);
    }

    public bool Equals(MonsterAppearedRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!global::Lanroren.ProtoExtension.ListEquals(MonsterInfos, other.MonsterInfos)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      hash ^= MonsterInfos.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // The list is written through the ProtoExtension helper with the codec above; unknown fields
      // follow the known ones.
      global::Lanroren.ProtoExtension.WriteTo(MonsterInfos_, output, _repeated_MonsterInfos_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += global::Lanroren.ProtoExtension.CalculateSize(MonsterInfos_, _repeated_MonsterInfos_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MonsterAppearedRequest other) {
      if (other == null) {
        return;
      }
      // Appends the entries of other to this list rather than replacing it.
      global::Lanroren.ProtoExtension.Add(MonsterInfos_, other.MonsterInfos_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are kept, not dropped, so a re-serialised message still carries
            // them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 58: {
            // Each run of tag 58 adds entries, so a list split across several runs of the field
            // ends up concatenated.
            global::Lanroren.ProtoExtension.AddEntriesFrom(MonsterInfos_, input, _repeated_MonsterInfos_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
