/*
 * Holds a match result message and an unsigned player score, and converts them to and from the
 * protobuf wire format. Result travels under tag 58 (field 7, length-delimited) and PlayerScore
 * under tag 64 (field 8, varint), and MergeFrom(CodedInputStream) reads those same two tags back.
 * Default values (a null Result or a zero score) are not written, add nothing to CalculateSize and
 * are ignored by the message-to-message merge, so a score of 0 looks the same as no score. Tags
 * the reader does not recognise are kept in _unknownFields and written back after the known
 * fields.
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
  /// Server push: the match result and the player's score
  /// </summary>
  public class SendMatchResultRequest : pb::IMessage<SendMatchResultRequest>
      , global::System.IEquatable<SendMatchResultRequest>
      , pb::IDeepCloneable<SendMatchResultRequest>
  {
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged, so every method tests it for null
    /// before use.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Parser shared by all callers; its factory creates an empty message for each parse, and
    /// MergeFrom(CodedInputStream) then fills it.
    /// </summary>
    private static readonly pb::MessageParser<SendMatchResultRequest> _parser = new pb::MessageParser<SendMatchResultRequest>(() => new SendMatchResultRequest());

    public static pb::MessageParser<SendMatchResultRequest> Parser {
      get { return _parser; }
    }

    public static pbr::MessageDescriptor Descriptor {
      // Index 21 selects this message's descriptor from the message list in wrpcReflection, so the
      // index has to stay in step with that list.
      get { return global::Wrpc.wrpcReflection.Descriptor.MessageTypes[21]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SendMatchResultRequest() {
    }

    public SendMatchResultRequest(SendMatchResultRequest other) : this() {
      // Result is copied through its own Clone, so changes to the copy's nested result do not
      // reach the source; a null Result stays null.
      Result_ = other.Result_ != null ? other.Result_.Clone() : null;
      PlayerScore_ = other.PlayerScore_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public SendMatchResultRequest Clone() {
      return new SendMatchResultRequest(this);
    }

    /// <summary>Field number for the "Result" field.</summary>
    public const int ResultFieldNumber = 7;
    private global::Wrpc.MatchResult Result_;
    public global::Wrpc.MatchResult Result {
      get { return Result_; }
      set {
        Result_ = value;
      }
    }

    /// <summary>Field number for the "PlayerScore" field.</summary>
    public const int PlayerScoreFieldNumber = 8;
    private uint PlayerScore_;
    public uint PlayerScore {
      get { return PlayerScore_; }
      set {
        PlayerScore_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SendMatchResultRequest);
    }

    public bool Equals(SendMatchResultRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Result, other.Result)) return false;
      if (PlayerScore != other.PlayerScore) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      if (Result_ != null) hash ^= Result.GetHashCode();
      if (PlayerScore != 0) hash ^= PlayerScore.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (Result_ != null) {
        // 58 is (7 << 3) | 2, which is field 7 with the length-delimited wire type that nested
        // messages use.
        output.WriteRawTag(58);
        output.WriteMessage(Result);
      }
      if (PlayerScore != 0) {
        // 64 is (8 << 3) | 0, which is field 8 as a varint.
        output.WriteRawTag(64);
        output.WriteUInt32(PlayerScore);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Result_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Result);
      }
      if (PlayerScore != 0) {
        // A score of 300 needs two varint bytes, so it adds 1 + 2 = 3 bytes; 0 never reaches here.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(PlayerScore);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(SendMatchResultRequest other) {
      if (other == null) {
        return;
      }
      if (other.Result_ != null) {
        // An existing Result is merged into field by field instead of being replaced, so fields
        // set only on this side survive.
        if (Result_ == null) {
          Result = new global::Wrpc.MatchResult();
        }
        Result.MergeFrom(other.Result);
      }
      // A zero score in other counts as unset and leaves the current score as it is.
      if (other.PlayerScore != 0) {
        PlayerScore = other.PlayerScore;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, and that ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 58: {
            // If field 7 occurs more than once, each later occurrence is merged into the Result
            // already read, which is protobuf's rule for embedded messages.
            if (Result_ == null) {
              Result = new global::Wrpc.MatchResult();
            }
            input.ReadMessage(Result);
            break;
          }
          case 64: {
            // If field 8 occurs more than once, the last value wins.
            PlayerScore = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
