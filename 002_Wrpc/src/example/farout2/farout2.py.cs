/*
 * Generated protobuf code for one proto3 file. A reflection holder decodes embedded descriptor
 * bytes once and binds them to the CarType enum and the Book message, whose single string field is
 * Name, number 1. Book writes Name only when it is non-empty and sizes itself the same way. It
 * keeps any unrecognized fields it reads, so they are written back unchanged.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
namespace example.farout2 {
  
  /// <summary>Holder for reflection information generated from exotic/farout2/farout2.proto</summary>
  public static class farout2Reflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first use of Descriptor; the CLR types passed here are matched by
    /// position to the enum and message declared in the descriptor.
    /// </summary>
    static farout2Reflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChxleG90aWMvZmFyb3V0Mi9mYXJvdXQyLnByb3RvEg9leGFtcGxlLmZhcm91",
            "dDIiGgoEQm9vaxISCgROYW1lGAEgASgJUgROYW1lKigKB0NhclR5cGUSCQoH",
            "SW52YWxpZBIJCgVUcnVjaxABEgcKA1ZhbhACYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::example.farout2.CarType), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::example.farout2.Book), global::example.farout2.Book.Parser, new[]{ "Name" }, null, null, null)
          }));
    }
    #endregion
  }
  #region Messages
  public class Book : pb::IMessage<Book>
  {
    private pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Book> _parser = new pb::MessageParser<Book>(() => new Book());
    public static pb::MessageParser<Book> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 0 relies on Book being the first message type registered in the static constructor.
      get { return global::example.farout2.farout2Reflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public Book() {
    }

    /// <summary>
    /// Sharing the Name string is enough because strings are immutable; the unknown fields are
    /// cloned rather than shared.
    /// </summary>
    public Book(Book other) : this() {
      Name_ = other.Name_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public Book Clone() {
      return new Book(this);
    }

    /// <summary>Field number for the "Name" field.</summary>
    public const int NameFieldNumber = 1;
    private string Name_ = "";
    public string Name {
      get { return Name_; }
      set {
        // CheckNotNull throws ArgumentNullException, so Name cannot be set to null and otherwise
        // starts as the empty string.
        Name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as Book);
    }

    public bool Equals(Book other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Name != other.Name) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // An empty Name adds nothing to the hash, in line with Equals, where two empty names compare
      // equal.
      if (Name.Length != 0) hash ^= Name.GetHashCode();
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
        // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2.
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Name.Length != 0) {
        // The size is one byte for tag 10 plus the varint length and the UTF-8 bytes, so Name "Go"
        // gives 1 + 1 + 2 = 4.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(Book other) {
      if (other == null) {
        return;
      }
      // An empty Name in other counts as unset and does not overwrite this one.
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current limit, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are kept so that WriteTo can emit them again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            Name = input.ReadString();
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
