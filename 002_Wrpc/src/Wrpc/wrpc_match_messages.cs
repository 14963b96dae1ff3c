/*
 * Two protobuf messages for match statistics live here: AllianceStats holds two int-keyed
 * BuildingStats maps, an int-keyed MonsterStats map, a score and a player count, and MatchResult
 * maps ulong keys to AllianceStats and adds a winner id and two long values. The maps are plain
 * Dictionary objects rather than protobuf MapField, so their serialization, sizing, merging,
 * comparison and cloning go through Lanroren.ProtoExtension helpers fed with static MapField
 * codecs. Reading goes through Parser, which builds an empty instance and fills it with
 * MergeFrom(CodedInputStream). MatchResult reads each nested value with AllianceStats.Parser, and
 * CalculateSize must count exactly what WriteTo emits.
 */
namespace Wrpc {

  #region Messages
  /// <summary>
  /// 联盟的战斗统计
  /// </summary>
  public class AllianceStats : Google.Protobuf.IMessage<Wrpc.AllianceStats> {
    /// <summary>
    /// Holds fields read with tags this class does not recognise, so they survive a parse and
    /// re-serialize round trip; it stays null until such a field appears, and WriteTo,
    /// CalculateSize and GetHashCode check for null before using it.
    /// </summary>
    private Google.Protobuf.UnknownFieldSet _unknownFields;

    public AllianceStats() {
    }

    /// <summary>
    /// Copy constructor: the three maps go through Lanroren.ProtoExtension.Clone and unknown fields
    /// through UnknownFieldSet.Clone, so this object holds its own containers and edits to them
    /// leave other untouched.
    /// </summary>
    public AllianceStats(Wrpc.AllianceStats other) : this() {
      buildingStats_ = Lanroren.ProtoExtension.Clone(other.buildingStats_);
      monsterStats_ = Lanroren.ProtoExtension.Clone(other.monsterStats_);
      score_ = other.score_;
      playerNum_ = other.playerNum_;
      currentBuildings_ = Lanroren.ProtoExtension.Clone(other.currentBuildings_);
      _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// The parser's factory makes an empty AllianceStats and then fills it through
    /// MergeFrom(CodedInputStream), so a new instance has to start with empty maps and zero
    /// scalars, which the field initializers provide.
    /// </summary>
    private static readonly Google.Protobuf.MessageParser<Wrpc.AllianceStats> _parser = new Google.Protobuf.MessageParser<Wrpc.AllianceStats>(() => new AllianceStats());
    public static Google.Protobuf.MessageParser<Wrpc.AllianceStats> Parser { get { return _parser; } }

    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Index 5 picks this message's descriptor from the generated file descriptor's message list
      // by position, so it has to match where AllianceStats sits among that file's messages.
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[5]; }
    }

    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Wrpc.AllianceStats Clone() {
      return new Wrpc.AllianceStats(this);
    }

    /// <summary>Field number for the "buildingStats" field.</summary>
    public const int buildingStatsFieldNumber = 1;
    /// <summary>
    /// The codec describes one map entry: the key is an int32 with tag 8 (entry field 1, varint)
    /// and the value is a length-delimited BuildingStats with tag 18 (entry field 2). The last
    /// argument, 10, is the outer tag (1 &lt;&lt; 3) | 2 for field 1 as length-delimited, and each
    /// entry is written as its own tag-10 record.
    /// </summary>
    private static readonly Google.Protobuf.Collections.MapField<int, Wrpc.BuildingStats>.Codec _map_buildingStats_codec
        = new Google.Protobuf.Collections.MapField<int, Wrpc.BuildingStats>.Codec(Google.Protobuf.FieldCodec.ForInt32(8), Google.Protobuf.FieldCodec.ForMessage(18, Wrpc.BuildingStats.Parser), 10);
    private System.Collections.Generic.Dictionary<int, Wrpc.BuildingStats> buildingStats_ = new System.Collections.Generic.Dictionary<int, Wrpc.BuildingStats>();
    public System.Collections.Generic.Dictionary<int, Wrpc.BuildingStats> buildingStats {
      get { return buildingStats_; }
      // The setter stores whatever dictionary it is given, including null, and does not copy it,
      // so the caller and this message then share one dictionary and edits on either side show in
      // both.
      set { buildingStats_ = value; }
    }

    /// <summary>Field number for the "monsterStats" field.</summary>
    public const int monsterStatsFieldNumber = 2;
    /// <summary>
    /// Same entry layout as buildingStats, with outer tag 18 = (2 &lt;&lt; 3) | 2 for field 2.
    /// </summary>
    private static readonly Google.Protobuf.Collections.MapField<int, Wrpc.MonsterStats>.Codec _map_monsterStats_codec
        = new Google.Protobuf.Collections.MapField<int, Wrpc.MonsterStats>.Codec(Google.Protobuf.FieldCodec.ForInt32(8), Google.Protobuf.FieldCodec.ForMessage(18, Wrpc.MonsterStats.Parser), 18);
    private System.Collections.Generic.Dictionary<int, Wrpc.MonsterStats> monsterStats_ = new System.Collections.Generic.Dictionary<int, Wrpc.MonsterStats>();
    public System.Collections.Generic.Dictionary<int, Wrpc.MonsterStats> monsterStats {
      get { return monsterStats_; }
      set { monsterStats_ = value; }
    }

    /// <summary>Field number for the "score" field.</summary>
    public const int scoreFieldNumber = 3;
    /// <summary>
    /// Zero is the proto3 default: it is not written, hashed or merged from another message, so a
    /// zero score cannot be told apart from one never set.
    /// </summary>
    private uint score_;
    public uint score {
      get { return score_; }
      set {
        score_ = value;
      }
    }

    /// <summary>Field number for the "playerNum" field.</summary>
    public const int playerNumFieldNumber = 4;
    private uint playerNum_;
    public uint playerNum {
      get { return playerNum_; }
      set {
        playerNum_ = value;
      }
    }

    /// <summary>Field number for the "currentBuildings" field.</summary>
    public const int currentBuildingsFieldNumber = 5;
    /// <summary>
    /// Same entry layout again, with outer tag 42 = (5 &lt;&lt; 3) | 2 for field 5.
    /// </summary>
    private static readonly Google.Protobuf.Collections.MapField<int, Wrpc.BuildingStats>.Codec _map_currentBuildings_codec
        = new Google.Protobuf.Collections.MapField<int, Wrpc.BuildingStats>.Codec(Google.Protobuf.FieldCodec.ForInt32(8), Google.Protobuf.FieldCodec.ForMessage(18, Wrpc.BuildingStats.Parser), 42);
    private System.Collections.Generic.Dictionary<int, Wrpc.BuildingStats> currentBuildings_ = new System.Collections.Generic.Dictionary<int, Wrpc.BuildingStats>();
    public System.Collections.Generic.Dictionary<int, Wrpc.BuildingStats> currentBuildings {
      get { return currentBuildings_; }
      set { currentBuildings_ = value; }
    }
    #region Equals
    public override bool Equals(object other) {
      return Equals(other as Wrpc.AllianceStats);
    }

    /// <summary>
    /// Compares field by field and stops at the first difference; maps go through DictionaryEquals,
    /// and unknown fields go through the static object.Equals, which treats two nulls as equal.
    /// </summary>
    public bool Equals(Wrpc.AllianceStats other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!Lanroren.ProtoExtension.DictionaryEquals(buildingStats, other.buildingStats))
        return false;
      if (!Lanroren.ProtoExtension.DictionaryEquals(monsterStats, other.monsterStats))
        return false;
      if (score != other.score)
        return false;
      if (playerNum != other.playerNum)
        return false;
      if (!Lanroren.ProtoExtension.DictionaryEquals(currentBuildings, other.currentBuildings))
        return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Scalars are XORed in only when nonzero, as they are skipped on the wire, so equal messages
    /// hash alike whether a zero was set explicitly or never touched.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      // The maps are XORed in through a hash of their entries, independent of entry order.
      hash ^= MapHashCode(buildingStats);
      hash ^= MapHashCode(monsterStats);
      if (score != 0)
        hash ^= score.GetHashCode();
      if (playerNum != 0)
        hash ^= playerNum.GetHashCode();
      hash ^= MapHashCode(currentBuildings);
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Each entry adds keyHash * 31 + valueHash, and these are XORed together; for example an int
    /// key 2 whose value hashes to 5 adds 2 * 31 + 5 = 67. A null map yields 0, the same as an
    /// empty one, and message values hash through their own GetHashCode via
    /// EqualityComparer.Default.
    /// </summary>
    private static int MapHashCode<TKey, TValue>(System.Collections.Generic.Dictionary<TKey, TValue> map) {
      int hash = 0;
      if (map == null) {
        return hash;
      }
      foreach (var entry in map) {
        hash ^= System.Collections.Generic.EqualityComparer<TKey>.Default.GetHashCode(entry.Key) * 31
            + System.Collections.Generic.EqualityComparer<TValue>.Default.GetHashCode(entry.Value);
      }
      return hash;
    }

    public override string ToString() {
      return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }
    #endregion

    #region IMessage

    /// <summary>
    /// Fields go out in field-number order: the maps through ProtoExtension.WriteTo with their
    /// codecs, then score with tag 24 ((3 &lt;&lt; 3) | 0, varint) and playerNum with tag 32, each
    /// only when nonzero. Next comes currentBuildings, and last any unknown fields kept from
    /// parsing.
    /// </summary>
    public void WriteTo(Google.Protobuf.CodedOutputStream output) {
      Lanroren.ProtoExtension.WriteTo(buildingStats_, output, _map_buildingStats_codec);
      Lanroren.ProtoExtension.WriteTo(monsterStats_, output, _map_monsterStats_codec);
      if (score != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(score);
      }
      if (playerNum != 0) {
        output.WriteRawTag(32);
        output.WriteUInt32(playerNum);
      }
      Lanroren.ProtoExtension.WriteTo(currentBuildings_, output, _map_currentBuildings_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// The byte count must match what WriteTo emits, because protobuf uses it to size output
    /// buffers and the length prefixes of enclosing messages; each scalar costs one tag byte plus
    /// its varint, so score 300 takes 1 + 2 = 3 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += Lanroren.ProtoExtension.CalculateSize(buildingStats_, _map_buildingStats_codec);
      size += Lanroren.ProtoExtension.CalculateSize(monsterStats_, _map_monsterStats_codec);
      if (score != 0) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeUInt32Size(score);
      }
      if (playerNum != 0) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeUInt32Size(playerNum);
      }
      size += Lanroren.ProtoExtension.CalculateSize(currentBuildings_, _map_currentBuildings_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Maps are merged entry by entry through Lanroren.ProtoExtension.Add; scalars are copied only
    /// when nonzero, so a zero in other never clears a value already set here. A null other is
    /// ignored.
    /// </summary>
    public void MergeFrom(Wrpc.AllianceStats other) {
      if (other == null) {
        return;
      }
      Lanroren.ProtoExtension.Add(buildingStats_, other.buildingStats_);
      Lanroren.ProtoExtension.Add(monsterStats_, other.monsterStats_);
      if (other.score != 0) {
        score = other.score;
      }
      if (other.playerNum != 0) {
        playerNum = other.playerNum;
      }
      Lanroren.ProtoExtension.Add(currentBuildings_, other.currentBuildings_);
      _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input or of the enclosing
    /// length-delimited block. A repeated scalar tag overwrites the earlier value, so the last one
    /// wins, and each tag-10, 18 or 42 record adds one map entry through AddEntriesFrom.
    /// </summary>
    public void MergeFrom(Google.Protobuf.CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not matched below lands here, including a known field number sent with a
            // different wire type, and keeping it lets WriteTo reproduce it.
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            Lanroren.ProtoExtension.AddEntriesFrom(buildingStats_, input, _map_buildingStats_codec);
            break;
          }
          case 18: {
            Lanroren.ProtoExtension.AddEntriesFrom(monsterStats_, input, _map_monsterStats_codec);
            break;
          }
          case 24: {
            score = input.ReadUInt32();
            break;
          }
          case 32: {
            playerNum = input.ReadUInt32();
            break;
          }
          case 42: {
            Lanroren.ProtoExtension.AddEntriesFrom(currentBuildings_, input, _map_currentBuildings_codec);
            break;
          }
        }
      }
    }
    #endregion

  }

  /// <summary>
  /// 对局数据汇总
  /// </summary>
  public class MatchResult : Google.Protobuf.IMessage<Wrpc.MatchResult> {
    private Google.Protobuf.UnknownFieldSet _unknownFields;

    public MatchResult() {
    }

    /// <summary>
    /// allianceStats_ is copied through ProtoExtension.Clone and unknown fields through
    /// UnknownFieldSet.Clone, so the new message does not share the source's dictionary object.
    /// </summary>
    public MatchResult(Wrpc.MatchResult other) : this() {
      allianceStats_ = Lanroren.ProtoExtension.Clone(other.allianceStats_);
      winnerId_ = other.winnerId_;
      endTime_ = other.endTime_;
      closeTime_ = other.closeTime_;
      _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    private static readonly Google.Protobuf.MessageParser<Wrpc.MatchResult> _parser = new Google.Protobuf.MessageParser<Wrpc.MatchResult>(() => new MatchResult());
    public static Google.Protobuf.MessageParser<Wrpc.MatchResult> Parser { get { return _parser; } }

    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Index 6 is the position of MatchResult in the same generated message list, right after
      // AllianceStats at 5.
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[6]; }
    }

    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Wrpc.MatchResult Clone() {
      return new Wrpc.MatchResult(this);
    }

    /// <summary>Field number for the "allianceStats" field.</summary>
    public const int allianceStatsFieldNumber = 1;
    /// <summary>
    /// Entry key is a uint64 with tag 8 and entry value an AllianceStats with tag 18, parsed
    /// through AllianceStats.Parser, so each nested value is read by
    /// AllianceStats.MergeFrom(CodedInputStream). The outer tag 10 is field 1 as length-delimited.
    /// </summary>
    private static readonly Google.Protobuf.Collections.MapField<ulong, Wrpc.AllianceStats>.Codec _map_allianceStats_codec
        = new Google.Protobuf.Collections.MapField<ulong, Wrpc.AllianceStats>.Codec(Google.Protobuf.FieldCodec.ForUInt64(8), Google.Protobuf.FieldCodec.ForMessage(18, Wrpc.AllianceStats.Parser), 10);
    private System.Collections.Generic.Dictionary<ulong, Wrpc.AllianceStats> allianceStats_ = new System.Collections.Generic.Dictionary<ulong, Wrpc.AllianceStats>();
    public System.Collections.Generic.Dictionary<ulong, Wrpc.AllianceStats> allianceStats {
      get { return allianceStats_; }
      // Like the AllianceStats maps, the setter shares the given dictionary, or null, without
      // copying it.
      set { allianceStats_ = value; }
    }

    /// <summary>Field number for the "winnerId" field.</summary>
    public const int winnerIdFieldNumber = 2;
    /// <summary>
    /// Zero is treated as unset: it is not written, not hashed and not merged over a value already
    /// present.
    /// </summary>
    private ulong winnerId_;
    public ulong winnerId {
      get { return winnerId_; }
      set {
        winnerId_ = value;
      }
    }

    /// <summary>Field number for the "endTime" field.</summary>
    public const int endTimeFieldNumber = 3;
    /// <summary>
    /// Signed int64 written as a plain varint rather than zigzag, so a negative value costs ten
    /// bytes on the wire.
    /// </summary>
    private long endTime_;
    public long endTime {
      get { return endTime_; }
      set {
        endTime_ = value;
      }
    }

    /// <summary>Field number for the "closeTime" field.</summary>
    public const int closeTimeFieldNumber = 4;
    private long closeTime_;
    public long closeTime {
      get { return closeTime_; }
      set {
        closeTime_ = value;
      }
    }
    #region Equals
    public override bool Equals(object other) {
      return Equals(other as Wrpc.MatchResult);
    }

    /// <summary>
    /// Same shape as AllianceStats.Equals: map first through DictionaryEquals, then each scalar,
    /// then unknown fields through the null-tolerant static Equals.
    /// </summary>
    public bool Equals(Wrpc.MatchResult other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!Lanroren.ProtoExtension.DictionaryEquals(allianceStats, other.allianceStats))
        return false;
      if (winnerId != other.winnerId)
        return false;
      if (endTime != other.endTime)
        return false;
      if (closeTime != other.closeTime)
        return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts from 1 and XORs in the map hash, each nonzero scalar and any unknown fields, so a
    /// default message with an empty map hashes to 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      hash ^= MapHashCode(allianceStats);
      if (winnerId != 0UL)
        hash ^= winnerId.GetHashCode();
      if (endTime != 0L)
        hash ^= endTime.GetHashCode();
      if (closeTime != 0L)
        hash ^= closeTime.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Same entry formula as the copy in AllianceStats; each class has its own, so a change to one
    /// does not reach the other.
    /// </summary>
    private static int MapHashCode<TKey, TValue>(System.Collections.Generic.Dictionary<TKey, TValue> map) {
      int hash = 0;
      if (map == null) {
        return hash;
      }
      foreach (var entry in map) {
        hash ^= System.Collections.Generic.EqualityComparer<TKey>.Default.GetHashCode(entry.Key) * 31
            + System.Collections.Generic.EqualityComparer<TValue>.Default.GetHashCode(entry.Value);
      }
      return hash;
    }

    public override string ToString() {
      return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }
    #endregion

    #region IMessage

    /// <summary>
    /// Tags 16, 24 and 32 are fields 2, 3 and 4 with wire type 0 (varint), written after the map
    /// and only when the value is nonzero.
    /// </summary>
    public void WriteTo(Google.Protobuf.CodedOutputStream output) {
      Lanroren.ProtoExtension.WriteTo(allianceStats_, output, _map_allianceStats_codec);
      if (winnerId != 0UL) {
        output.WriteRawTag(16);
        output.WriteUInt64(winnerId);
      }
      if (endTime != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(endTime);
      }
      if (closeTime != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(closeTime);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// Mirrors WriteTo: winnerId 1 costs 1 + 1 = 2 bytes, and endTime -1 costs 1 + 10 = 11 because
    /// of the sign-extended varint.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += Lanroren.ProtoExtension.CalculateSize(allianceStats_, _map_allianceStats_codec);
      if (winnerId != 0UL) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeUInt64Size(winnerId);
      }
      if (endTime != 0L) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(endTime);
      }
      if (closeTime != 0L) {
        size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(closeTime);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// allianceStats entries are added through ProtoExtension.Add and scalars are copied only when
    /// nonzero, so merging in a message whose endTime is 0 keeps the current endTime. A null other
    /// is ignored.
    /// </summary>
    public void MergeFrom(Wrpc.MatchResult other) {
      if (other == null) {
        return;
      }
      Lanroren.ProtoExtension.Add(allianceStats_, other.allianceStats_);
      if (other.winnerId != 0UL) {
        winnerId = other.winnerId;
      }
      if (other.endTime != 0L) {
        endTime = other.endTime;
      }
      if (other.closeTime != 0L) {
        closeTime = other.closeTime;
      }
      _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Each tag-10 record becomes one allianceStats entry through AddEntriesFrom, the scalar tags
    /// overwrite the last value read, and unrecognised tags go to _unknownFields.
    /// </summary>
    public void MergeFrom(Google.Protobuf.CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            Lanroren.ProtoExtension.AddEntriesFrom(allianceStats_, input, _map_allianceStats_codec);
            break;
          }
          case 16: {
            winnerId = input.ReadUInt64();
            break;
          }
          case 24: {
            endTime = input.ReadInt64();
            break;
          }
          case 32: {
            closeTime = input.ReadInt64();
            break;
          }
        }
      }
    }
    #endregion
  }

  #endregion
}
