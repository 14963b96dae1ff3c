/*
 * Protocol Buffers message with two unsigned counters, num as field 1 and score as field 2, both
 * sent as varints; its descriptor comes from PredefinedReflection. A zero value means unset. It is
 * skipped by WriteTo, CalculateSize and GetHashCode, and MergeFrom(PVPStats) copies only non-zero
 * values, so merging never resets a counter to 0. Parsing keeps unknown tags in _unknownFields and
 * writes them back after the two counters.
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
  /// PVP statistics
  /// </summary>
  public class PVPStats : pb::IMessage<PVPStats>
      , global::System.IEquatable<PVPStats>
      , pb::IDeepCloneable<PVPStats>
  {
    /// <summary>
    /// Null until an unknown tag is read or merged in; each use checks for null first.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<PVPStats> _parser = new pb::MessageParser<PVPStats>(() => new PVPStats());

    public static pb::MessageParser<PVPStats> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[4]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PVPStats() {
    }

    public PVPStats(PVPStats other) : this() {
      num_ = other.num_;
      score_ = other.score_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PVPStats Clone() {
      return new PVPStats(this);
    }

    /// <summary>Field number for the "num" field.</summary>
    public const int numFieldNumber = 1;
    private uint num_;
    public uint num {
      get { return num_; }
      set {
        num_ = value;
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
      return Equals(other as PVPStats);
    }

    public bool Equals(PVPStats other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (num != other.num) return false;
      if (score != other.score) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (num != 0) hash ^= num.GetHashCode();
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
      // Tag 8 is (1 << 3) | 0: field 1 with the varint wire type. Tag 16 below is field 2 in the
      // same way.
      if (num != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(num);
      }
      if (score != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(score);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (num != 0) {
        // Example: num 300 needs a two-byte varint, so with its one tag byte it adds 3; num 5 adds
        // 2.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(num);
      }
      if (score != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(score);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(PVPStats other) {
      if (other == null) {
        return;
      }
      // A zero in other reads as unset and leaves this counter as it was.
      if (other.num != 0) {
        num = other.num;
      }
      if (other.score != 0) {
        score = other.score;
      }
      // Unknown fields from both messages are combined instead of being replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // When a field occurs more than once in the input, the last occurrence wins.
            num = input.ReadUInt32();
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

  #endregion

}

#endregion Designer generated code
