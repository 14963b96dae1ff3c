/*
 * Holds the VerifyUser request, a user id, a room id, a password and a fingerprint at fields 7 to
 * 10, and converts it to and from protobuf wire bytes. A field that holds its default (0 or the
 * empty string) is left out of the bytes, the size and the hash. MergeFrom(CodedInputStream)
 * decodes the same four tags that WriteTo writes and keeps any others in _unknownFields, so
 * WriteTo passes them on.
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
  /// Verifies the user, the room and the password of a connection
  /// </summary>
  public class VerifyUserRequest : pb::IMessage<VerifyUserRequest>
      , global::System.IEquatable<VerifyUserRequest>
      , pb::IDeepCloneable<VerifyUserRequest>
  {
    pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<VerifyUserRequest> _parser = new pb::MessageParser<VerifyUserRequest>(() => new VerifyUserRequest());

    public static pb::MessageParser<VerifyUserRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 12 among the wrpc file's message types; it must follow the message order there.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[12]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public VerifyUserRequest() {
    }

    public VerifyUserRequest(VerifyUserRequest other) : this() {
      UnsafeUID_ = other.UnsafeUID_;
      UnsafeRoomID_ = other.UnsafeRoomID_;
      Password_ = other.Password_;
      Fingerprint_ = other.Fingerprint_;
      // All four fields are numbers or immutable strings, so copying them is enough; only the
      // unknown fields need a Clone.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public VerifyUserRequest Clone() {
      return new VerifyUserRequest(this);
    }

    /// <summary>Field number for the "UnsafeUID" field.</summary>
    public const int UnsafeUIDFieldNumber = 7;
    private ulong UnsafeUID_;
    public ulong UnsafeUID {
      get { return UnsafeUID_; }
      set {
        UnsafeUID_ = value;
      }
    }

    /// <summary>Field number for the "UnsafeRoomID" field.</summary>
    public const int UnsafeRoomIDFieldNumber = 8;
    private uint UnsafeRoomID_;
    public uint UnsafeRoomID {
      get { return UnsafeRoomID_; }
      set {
        UnsafeRoomID_ = value;
      }
    }

    /// <summary>Field number for the "Password" field.</summary>
    public const int PasswordFieldNumber = 9;
    private string Password_ = "";
    public string Password {
      get { return Password_; }
      set {
        // Null throws ArgumentNullException, so Password is never null and its Length can be read
        // without a check.
        Password_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Fingerprint" field.</summary>
    public const int FingerprintFieldNumber = 10;
    private ulong Fingerprint_;
    public ulong Fingerprint {
      get { return Fingerprint_; }
      set {
        Fingerprint_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as VerifyUserRequest);
    }

    public bool Equals(VerifyUserRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UnsafeUID != other.UnsafeUID) return false;
      if (UnsafeRoomID != other.UnsafeRoomID) return false;
      if (Password != other.Password) return false;
      if (Fingerprint != other.Fingerprint) return false;
      // Unknown fields count too, so two requests with the same four fields but different
      // unrecognised data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Each default value is skipped, so a request built with new and nothing set hashes to 1.
      if (UnsafeUID != 0UL) hash ^= UnsafeUID.GetHashCode();
      if (UnsafeRoomID != 0) hash ^= UnsafeRoomID.GetHashCode();
      if (Password.Length != 0) hash ^= Password.GetHashCode();
      if (Fingerprint != 0UL) hash ^= Fingerprint.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (UnsafeUID != 0UL) {
        // Tags are (field << 3) | wire type: 56 is field 7 varint, 64 is field 8 varint, 74 is
        // field 9 length-delimited and 80 is field 10 varint.
        output.WriteRawTag(56);
        // UInt64 uses a plain varint, so a value at or above 2^63 takes 10 bytes;
        // ComputeUInt64Size below counts the same.
        output.WriteUInt64(UnsafeUID);
      }
      if (UnsafeRoomID != 0) {
        output.WriteRawTag(64);
        output.WriteUInt32(UnsafeRoomID);
      }
      if (Password.Length != 0) {
        output.WriteRawTag(74);
        output.WriteString(Password);
      }
      if (Fingerprint != 0UL) {
        output.WriteRawTag(80);
        output.WriteUInt64(Fingerprint);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (UnsafeUID != 0UL) {
        // The 1 is the tag byte; for example, a UnsafeUID of 300 adds 1 + 2 = 3, since 300 needs
        // two varint bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(UnsafeUID);
      }
      if (UnsafeRoomID != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UnsafeRoomID);
      }
      if (Password.Length != 0) {
        // ComputeStringSize includes the length prefix, so a 5-byte password adds 1 + 1 + 5 = 7.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Password);
      }
      if (Fingerprint != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Fingerprint);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(VerifyUserRequest other) {
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging cannot clear a field; a request with
      // UnsafeRoomID 0 leaves this request's room id as it was.
      if (other.UnsafeUID != 0UL) {
        UnsafeUID = other.UnsafeUID;
      }
      if (other.UnsafeRoomID != 0) {
        UnsafeRoomID = other.UnsafeRoomID;
      }
      if (other.Password.Length != 0) {
        Password = other.Password;
      }
      if (other.Fingerprint != 0UL) {
        Fingerprint = other.Fingerprint;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag gives 0 at the end of the input, which ends the loop; a field that appears twice
      // keeps its last value.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Tags other than the four below are kept and later written back by WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 56: {
            UnsafeUID = input.ReadUInt64();
            break;
          }
          case 64: {
            UnsafeRoomID = input.ReadUInt32();
            break;
          }
          case 74: {
            Password = input.ReadString();
            break;
          }
          case 80: {
            Fingerprint = input.ReadUInt64();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
