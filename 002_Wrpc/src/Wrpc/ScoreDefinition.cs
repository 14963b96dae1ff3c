/*
 * BuildingStats and MonsterStats are two small protobuf messages with unsigned counters: a
 * duration and a score, and a damage, a kill count and a score. Each converts to and from the
 * binary wire format the same way. Zero values are left off the wire. WriteTo and CalculateSize
 * apply the same skips, and MergeFrom reads the same tags back. Unrecognised tags are kept in
 * _unknownFields and written back out. The two types share nothing at run time; they differ only
 * in fields and tag numbers, and score is field 2 in one and field 3 in the other.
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
  /// Score Information
  /// </summary>
  public class BuildingStats : pb::IMessage<BuildingStats>
      , global::System.IEquatable<BuildingStats>
      , pb::IDeepCloneable<BuildingStats>
  {
    /// <summary>
    /// Null until an unrecognised tag is read or merged in; every use checks for null.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<BuildingStats> _parser = new pb::MessageParser<BuildingStats>(() => new BuildingStats());

    public static pb::MessageParser<BuildingStats> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 2 selects this message's entry in the reflection descriptor's type list and must
      // match its position there.
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public BuildingStats() {
    }

    /// <summary>
    /// Both fields are uint values, so copying them gives a fully independent clone apart from the
    /// unknown-field set.
    /// </summary>
    public BuildingStats(BuildingStats other) : this() {
      duration_ = other.duration_;
      score_ = other.score_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public BuildingStats Clone() {
      return new BuildingStats(this);
    }

    /// <summary>Field number for the "duration" field.</summary>
    public const int durationFieldNumber = 1;
    private uint duration_;
    public uint duration {
      get { return duration_; }
      set {
        duration_ = value;
      }
    }

    /// <summary>Field number for the "score" field.</summary>
    public const int scoreFieldNumber = 2;
    private uint score_;
    public uint score {
      get { return score_; }
      set {
        score_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as BuildingStats);
    }

    public bool Equals(BuildingStats other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Two instances are equal only if both counters match and their unknown fields are equal,
      // where two null sets count as equal.
      if (duration != other.duration) return false;
      if (score != other.score) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero counters are skipped, as in WriteTo, so a default field leaves the hash unchanged.
      if (duration != 0) hash ^= duration.GetHashCode();
      if (score != 0) hash ^= score.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (duration != 0) {
        // Tag 8 is field 1 as a varint; a zero duration is not written and reads back as the
        // default zero.
        output.WriteRawTag(8);
        output.WriteUInt32(duration);
      }
      if (score != 0) {
        // Tag 16 is field 2 as a varint; in MonsterStats, score is field 3 under tag 24, so the
        // two score fields are not interchangeable on the wire.
        output.WriteRawTag(16);
        output.WriteUInt32(score);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (duration != 0) {
        // A uint32 varint takes 1 to 5 bytes; duration = 200 needs 2 bytes, so with the tag byte
        // it costs 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(duration);
      }
      if (score != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(score);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(BuildingStats other) {
      if (other == null) {
        return;
      }
      // A zero in the source counts as unset, so a merge cannot reset a counter here to zero.
      if (other.duration != 0) {
        duration = other.duration;
      }
      if (other.score != 0) {
        score = other.score;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, ending the loop; if a tag repeats, its last value
      // wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // A known field number sent with another wire type gets a different tag value and also
            // lands here instead of in a field.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            duration = input.ReadUInt32();
            break;
          }
          case 16: {
            score = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Score Information
  /// </summary>
  public class MonsterStats : pb::IMessage<MonsterStats>
      , global::System.IEquatable<MonsterStats>
      , pb::IDeepCloneable<MonsterStats>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<MonsterStats> _parser = new pb::MessageParser<MonsterStats>(() => new MonsterStats());

    public static pb::MessageParser<MonsterStats> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 3 selects this message's entry in the reflection descriptor's type list and must
      // match its position there.
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MonsterStats() {
    }

    /// <summary>
    /// All three counters are copied by value; only the unknown-field set needs its own clone.
    /// </summary>
    public MonsterStats(MonsterStats other) : this() {
      damage_ = other.damage_;
      kill_ = other.kill_;
      score_ = other.score_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MonsterStats Clone() {
      return new MonsterStats(this);
    }

    /// <summary>Field number for the "damage" field.</summary>
    public const int damageFieldNumber = 1;
    private uint damage_;
    public uint damage {
      get { return damage_; }
      set {
        damage_ = value;
      }
    }

    /// <summary>Field number for the "kill" field.</summary>
    public const int killFieldNumber = 2;
    private uint kill_;
    public uint kill {
      get { return kill_; }
      set {
        kill_ = value;
      }
    }

    /// <summary>Field number for the "score" field.</summary>
    public const int scoreFieldNumber = 3;
    private uint score_;
    public uint score {
      get { return score_; }
      set {
        score_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as MonsterStats);
    }

    public bool Equals(MonsterStats other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Counters are compared in order damage, kill, score, and the first difference returns
      // false.
      if (damage != other.damage) return false;
      if (kill != other.kill) return false;
      if (score != other.score) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Combined by XOR, so, for example, damage = 5 and kill = 5 cancel each other out in the
      // hash, although Equals still tells such values apart.
      if (damage != 0) hash ^= damage.GetHashCode();
      if (kill != 0) hash ^= kill.GetHashCode();
      if (score != 0) hash ^= score.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (damage != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(damage);
      }
      if (kill != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(kill);
      }
      if (score != 0) {
        // Tag 24 is field 3 as a varint, the third of the consecutive tags 8, 16 and 24.
        output.WriteRawTag(24);
        output.WriteUInt32(score);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (damage != 0) {
        // At most 1 + 5 bytes per counter, since a uint32 never needs more than five varint bytes;
        // damage = 127 fits one byte, so it costs 2.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(damage);
      }
      if (kill != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(kill);
      }
      if (score != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(score);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MonsterStats other) {
      if (other == null) {
        return;
      }
      // Only nonzero counters from the source overwrite this instance's values; its zeros leave
      // existing values as they are.
      if (other.damage != 0) {
        damage = other.damage;
      }
      if (other.kill != 0) {
        kill = other.kill;
      }
      if (other.score != 0) {
        score = other.score;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // The loop runs until ReadTag returns 0 at the end of input; fields may arrive in any order.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            damage = input.ReadUInt32();
            break;
          }
          case 16: {
            kill = input.ReadUInt32();
            break;
          }
          case 24: {
            // Reads field 3; a score arriving under BuildingStats' tag 16 would instead set kill
            // here, since the tag numbers differ between the two types.
            score = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
