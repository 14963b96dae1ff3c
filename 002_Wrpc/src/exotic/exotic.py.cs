/*
 * Generated protobuf code for one proto3 file. The reflection holder decodes embedded descriptor
 * bytes once and binds them to the MobType enum and the Vector3 message. Vector3 has three fields:
 * X as uint32 (field 1), and Y and Z as sint32 (fields 2 and 3), so negative Y and Z use ZigZag
 * encoding and stay short. Zero fields are left out of writing, sizing, hashing and merging, and
 * unrecognized fields read from the wire are kept and written back.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
namespace exotic {
  
  /// <summary>Holder for reflection information generated from exotic/exotic.proto</summary>
  public static class exoticReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before Descriptor is first read; the listed types are matched by position to the
    /// enum and message in the descriptor.
    /// </summary>
    static exoticReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNleG90aWMvZXhvdGljLnByb3RvEgZleG90aWMiMwoHVmVjdG9yMxIMCgFY",
            "GAEgASgNUgFYEgwKAVkYAiABKBFSAVkSDAoBWhgDIAEoEVIBWiouCgdNb2JU",
            "eXBlEgkKB0ludmFsaWQSDQoJQmFyYmFyaWFuEAESCQoFUm9ndWUQAmIGcHJv",
            "dG8z"));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::exotic.MobType), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::exotic.Vector3), global::exotic.Vector3.Parser, new[]{ "X", "Y", "Z" }, null, null, null)
          }));
    }
    #endregion
  }
  #region Messages
  public class Vector3 : pb::IMessage<Vector3>
  {
    private pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Vector3> _parser = new pb::MessageParser<Vector3>(() => new Vector3());
    public static pb::MessageParser<Vector3> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 relies on Vector3 being the only message type registered in the static
      // constructor.
      get { return global::exotic.exoticReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Vector3() {
    }

    /// <summary>
    /// All three fields are value types, so plain assignment copies them; the unknown fields are
    /// cloned, not shared.
    /// </summary>
    public Vector3(Vector3 other) : this() {
      X_ = other.X_;
      Y_ = other.Y_;
      Z_ = other.Z_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Vector3 Clone() {
      return new Vector3(this);
    }

    /// <summary>Field number for the "X" field.</summary>
    public const int XFieldNumber = 1;
    private uint X_;
    public uint X {
      get { return X_; }
      set {
        X_ = value;
      }
    }

    /// <summary>Field number for the "Y" field.</summary>
    public const int YFieldNumber = 2;
    private int Y_;
    public int Y {
      get { return Y_; }
      set {
        Y_ = value;
      }
    }

    /// <summary>Field number for the "Z" field.</summary>
    public const int ZFieldNumber = 3;
    private int Z_;
    public int Z {
      get { return Z_; }
      set {
        Z_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Vector3);
    }

    public bool Equals(Vector3 other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared one by one and then the unknown-field sets, so two messages that
      // differ only in unknown fields are unequal.
      if (X != other.X) return false;
      if (Y != other.Y) return false;
      if (Z != other.Z) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero fields are skipped, so a default Vector3 hashes to 1 unless it carries unknown
      // fields.
      if (X != 0) hash ^= X.GetHashCode();
      if (Y != 0) hash ^= Y.GetHashCode();
      if (Z != 0) hash ^= Z.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (X != 0) {
        // Varint tags are (field << 3) | 0, giving 8, 16 and 24 for fields 1, 2 and 3.
        output.WriteRawTag(8);
        output.WriteUInt32(X);
      }
      if (Y != 0) {
        output.WriteRawTag(16);
        // WriteSInt32 ZigZag-encodes its value, so -1 becomes 1 and 1 becomes 2. This makes -1
        // take one byte instead of the ten a plain int32 varint would need.
        output.WriteSInt32(Y);
      }
      if (Z != 0) {
        output.WriteRawTag(24);
        output.WriteSInt32(Z);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      // Each present field costs one tag byte plus its varint, so X = 300, Y = -1 and Z = 0 give
      // (1 + 2) + (1 + 1) + 0 = 5.
      if (X != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(X);
      }
      if (Y != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Y);
      }
      if (Z != 0) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Z);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Vector3 other) {
      if (other == null) {
        return;
      }
      // In a proto3 merge only the non-zero fields of other overwrite, so a zero in other cannot
      // reset a field here.
      if (other.X != 0) {
        X = other.X;
      }
      if (other.Y != 0) {
        Y = other.Y;
      }
      if (other.Z != 0) {
        Z = other.Z;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the limit. Tags 8, 16 and 24 are read with
      // the same encodings WriteTo uses, and anything else goes into _unknownFields.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            X = input.ReadUInt32();
            break;
          }
          case 16: {
            Y = input.ReadSInt32();
            break;
          }
          case 24: {
            Z = input.ReadSInt32();
            break;
          }
        }
      }
    }

  }
  #endregion

}
#endregion Messages
#endregion Designer generated code
