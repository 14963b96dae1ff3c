/*
 * MonsterInfo holds a monster's internal id, type, instance id, map position, hit points and a
 * ulong-to-long dictionary, and converts them to and from the protobuf binary wire format. WriteTo
 * and CalculateSize skip the same zero-valued fields, so the computed size matches the bytes
 * written. MergeFrom(CodedInputStream) reads back the same tags that WriteTo emits. Tags this
 * class does not handle are kept in _unknownFields and written out again, so they survive a
 * parse-and-write round trip.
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
  /// Monster Information
  /// </summary>
  public class MonsterInfo : pb::IMessage<MonsterInfo>
      , global::System.IEquatable<MonsterInfo>
      , pb::IDeepCloneable<MonsterInfo>
  {
    /// <summary>
    /// Stays null until an unhandled tag is read or merged in, which is why every use below checks
    /// for null first.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// The factory gives each parse a fresh, empty instance, so parsed data never lands in an
    /// object shared with other callers.
    /// </summary>
    private static readonly pb::MessageParser<MonsterInfo> _parser = new pb::MessageParser<MonsterInfo>(() => new MonsterInfo());

    public static pb::MessageParser<MonsterInfo> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects this message from the reflection descriptor's type list and must match its
      // position there; otherwise reflection-based code such as the JSON formatter behind ToString
      // would see the wrong field layout.
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[1]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MonsterInfo() {
    }

    /// <summary>
    /// Scalar fields are copied by value; only the dictionary and the unknown-field set need their
    /// own clone calls.
    /// </summary>
    public MonsterInfo(MonsterInfo other) : this() {
      internalId_ = other.internalId_;
      type_ = other.type_;
      monsterInstanceId_ = other.monsterInstanceId_;
      mapX_ = other.mapX_;
      mapY_ = other.mapY_;
      hp_ = other.hp_;
      // The map is stored as a plain Dictionary, so cloning, equality, size, writing and merging
      // of damageRecords all go through Lanroren.ProtoExtension.
      damageRecords_ = global::Lanroren.ProtoExtension.Clone(other.damageRecords_);
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MonsterInfo Clone() {
      return new MonsterInfo(this);
    }

    /// <summary>Field number for the "internalId" field.</summary>
    public const int internalIdFieldNumber = 1;
    private int internalId_;
    public int internalId {
      get { return internalId_; }
      set {
        internalId_ = value;
      }
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int typeFieldNumber = 2;
    private int type_;
    public int type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    /// <summary>Field number for the "monsterInstanceId" field.</summary>
    public const int monsterInstanceIdFieldNumber = 3;
    private ulong monsterInstanceId_;
    public ulong monsterInstanceId {
      get { return monsterInstanceId_; }
      set {
        monsterInstanceId_ = value;
      }
    }

    /// <summary>Field number for the "mapX" field.</summary>
    public const int mapXFieldNumber = 4;
    private int mapX_;
    public int mapX {
      get { return mapX_; }
      set {
        mapX_ = value;
      }
    }

    /// <summary>Field number for the "mapY" field.</summary>
    public const int mapYFieldNumber = 5;
    private int mapY_;
    public int mapY {
      get { return mapY_; }
      set {
        mapY_ = value;
      }
    }

    /// <summary>Field number for the "hp" field.</summary>
    public const int hpFieldNumber = 6;
    private long hp_;
    public long hp {
      get { return hp_; }
      set {
        hp_ = value;
      }
    }

    /// <summary>Field number for the "damageRecords" field.</summary>
    public const int damageRecordsFieldNumber = 7;
    /// <summary>
    /// Each dictionary entry goes on the wire as a nested record under tag 58 (field 7, wire type
    /// 2, length-delimited); inside it the key uses tag 8 (field 1, varint) and the value uses tag
    /// 16 (field 2, varint).
    /// </summary>
    private static readonly pbc::MapField<ulong, long>.Codec _map_damageRecords_codec
        = new pbc::MapField<ulong, long>.Codec(pb::FieldCodec.ForUInt64(8), pb::FieldCodec.ForInt64(16), 58);
    private scg::Dictionary<ulong, long> damageRecords_ = new scg::Dictionary<ulong, long>();
    public scg::Dictionary<ulong, long> damageRecords {
      get { return damageRecords_; }
      set {
        damageRecords_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as MonsterInfo);
    }

    public bool Equals(MonsterInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared in declaration order, and the first mismatch returns false.
      if (internalId != other.internalId) return false;
      if (type != other.type) return false;
      if (monsterInstanceId != other.monsterInstanceId) return false;
      if (mapX != other.mapX) return false;
      if (mapY != other.mapY) return false;
      if (hp != other.hp) return false;
      if(!global::Lanroren.ProtoExtension.DictionaryEquals(damageRecords, other.damageRecords)) return false;
      // The static object.Equals treats two null unknown-field sets as equal, so two messages
      // without unknown data can still compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Zero-valued fields are skipped here, as they are in WriteTo, so a default field does not
      // change the hash.
      int hash = 1;
      if (internalId != 0) hash ^= internalId.GetHashCode();
      if (type != 0) hash ^= type.GetHashCode();
      if (monsterInstanceId != 0UL) hash ^= monsterInstanceId.GetHashCode();
      if (mapX != 0) hash ^= mapX.GetHashCode();
      if (mapY != 0) hash ^= mapY.GetHashCode();
      if (hp != 0L) hash ^= hp.GetHashCode();
      // Each entry is folded as key*31+value, and XOR is order-independent, so equal dictionaries
      // give equal hashes whatever order they enumerate in.
      foreach (var entry in damageRecords) hash ^= entry.Key.GetHashCode() * 31 + entry.Value.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Proto3 style: a zero value is not written, and on reading an absent field stays at its
      // default zero, so the value still round-trips.
      if (internalId != 0) {
        // A raw tag is (field number << 3) | wire type; 8 is field 1 as a varint, and fields 2 to
        // 6 follow as 16, 24, 32, 40 and 48.
        output.WriteRawTag(8);
        output.WriteInt32(internalId);
      }
      if (type != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(type);
      }
      if (monsterInstanceId != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(monsterInstanceId);
      }
      if (mapX != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(mapX);
      }
      if (mapY != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(mapY);
      }
      if (hp != 0L) {
        output.WriteRawTag(48);
        output.WriteInt64(hp);
      }
      global::Lanroren.ProtoExtension.WriteTo(damageRecords_, output, _map_damageRecords_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (internalId != 0) {
        // Field numbers below 16 fit in a one-byte tag, hence the 1. For example, internalId = 300
        // needs a 2-byte varint, so 3 bytes in all. A negative int32 is sign-extended to a 10-byte
        // varint, so mapX = -1 costs 11 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(internalId);
      }
      if (type != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(type);
      }
      if (monsterInstanceId != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(monsterInstanceId);
      }
      if (mapX != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(mapX);
      }
      if (mapY != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(mapY);
      }
      if (hp != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(hp);
      }
      // This must account for exactly the entries that WriteTo emits, or a buffer sized from this
      // result will not fit the output.
      size += global::Lanroren.ProtoExtension.CalculateSize(damageRecords_, _map_damageRecords_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MonsterInfo other) {
      // A null source merges nothing and leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // A zero in the source counts as unset, so a merge can never overwrite a nonzero value here
      // with zero.
      if (other.internalId != 0) {
        internalId = other.internalId;
      }
      if (other.type != 0) {
        type = other.type;
      }
      if (other.monsterInstanceId != 0UL) {
        monsterInstanceId = other.monsterInstanceId;
      }
      if (other.mapX != 0) {
        mapX = other.mapX;
      }
      if (other.mapY != 0) {
        mapY = other.mapY;
      }
      if (other.hp != 0L) {
        hp = other.hp;
      }
      global::Lanroren.ProtoExtension.Add(damageRecords_, other.damageRecords_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. If a scalar tag appears more
      // than once, the last value read wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // This also catches a known field number sent with a different wire type, since its
            // tag value differs; for example, field 1 sent length-delimited arrives as tag 10.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            internalId = input.ReadInt32();
            break;
          }
          case 16: {
            type = input.ReadInt32();
            break;
          }
          case 24: {
            monsterInstanceId = input.ReadUInt64();
            break;
          }
          case 32: {
            mapX = input.ReadInt32();
            break;
          }
          case 40: {
            mapY = input.ReadInt32();
            break;
          }
          case 48: {
            hp = input.ReadInt64();
            break;
          }
          case 58: {
            // Each tag-58 record carries one key/value entry and is added to the existing
            // dictionary instead of replacing it.
            global::Lanroren.ProtoExtension.AddEntriesFrom(damageRecords_, input, _map_damageRecords_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
