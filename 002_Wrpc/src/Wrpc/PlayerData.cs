/*
 * PlayerData holds a name and an age and converts them to and from the protobuf binary wire
 * format. Empty and zero values are left off the wire. Tags it does not recognise are kept and
 * written back out unchanged.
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
  /// Player data definition
  /// </summary>
  public class PlayerData : pb::IMessage<PlayerData>
      , global::System.IEquatable<PlayerData>
      , pb::IDeepCloneable<PlayerData>
  {
    /// <summary>
    /// Null until an unrecognised tag is read or merged in; every use checks for null.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<PlayerData> _parser = new pb::MessageParser<PlayerData>(() => new PlayerData());

    public static pb::MessageParser<PlayerData> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 selects this message's entry in the reflection descriptor's type list and must
      // match its position there.
      get { return global::Wrpc.PredefinedReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PlayerData() {
    }

    /// <summary>
    /// Strings are immutable, so copying the reference gives the clone an independent name.
    /// </summary>
    public PlayerData(PlayerData other) : this() {
      Name_ = other.Name_;
      Age_ = other.Age_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PlayerData Clone() {
      return new PlayerData(this);
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 1;
    /// <summary>
    /// Starts as an empty string and the setter rejects null, so Name is never null; the
    /// Name.Length checks below rely on this.
    /// </summary>
    private string Name_ = "";
    public string Name {
      get { return Name_; }
      set {
        // CheckNotNull throws on null, so assigning null fails instead of storing it.
        Name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "age" field.</summary>
    public const int AgeFieldNumber = 2;
    private int Age_;
    public int Age {
      get { return Age_; }
      set {
        Age_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PlayerData);
    }

    public bool Equals(PlayerData other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Uses ordinal string equality, so names differing only in case are not equal.
      if (Name != other.Name) return false;
      if (Age != other.Age) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // An empty name leaves the hash unchanged, matching WriteTo, which omits it.
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Age != 0) hash ^= Age.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (Name.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (length-delimited): a varint byte count followed by
        // the UTF-8 bytes.
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      if (Age != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(Age);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Name.Length != 0) {
        // The string size includes both the length prefix and the UTF-8 bytes; "Bob" costs 1 + 1 +
        // 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Age != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Age);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(PlayerData other) {
      if (other == null) {
        return;
      }
      // An empty name or a zero age in the source counts as unset and never clears a value already
      // present here.
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Age != 0) {
        Age = other.Age;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reading stops when ReadTag returns 0 at the end of input; a field seen twice keeps its
      // last value.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Age arrives under tag 16 (field 2, varint); any other tag falls to the default
            // branch and is kept as unknown data.
            Name = input.ReadString();
            break;
          }
          case 16: {
            Age = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
