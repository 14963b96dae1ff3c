/*
 * Builds the protobuf file descriptor for the Wrpc messages and the ChatType enum once per
 * process, and exposes it through the static Descriptor property. The static constructor decodes
 * an embedded base64 payload into descriptor bytes. It then passes those bytes to
 * FromGeneratedCode with a table that binds each described message to its CLR type, parser and
 * property names. No other descriptor files are supplied as dependencies.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Wrpc {
  /// <summary>Holder for reflection information generated from Predefined.proto</summary>
  public static class PredefinedReflection {

    #region Descriptor
    /// <summary>File descriptor for Predefined.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The CLR runs the static constructor before this getter's first use, so callers see the
      // built descriptor. If construction threw, every access raises TypeInitializationException
      // instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor; nothing else in this class assigns it.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs a type initializer at most once and blocks other threads until it finishes,
    /// so the descriptor is built a single time without explicit locking. Decoding must come before
    /// building, because FromGeneratedCode needs the raw bytes.
    /// </summary>
    static PredefinedReflection() {
      // The concatenated pieces form one base64 text and are split only to keep lines short.
      // Malformed input would make FromBase64String throw FormatException, which surfaces to
      // callers as a TypeInitializationException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBQcmVkZWZpbmVkLnByb3RvEgRXcnBjIjIKClBsYXllckRhdGESEgoETmFt",
            "ZRgBIAEoCVIETmFtZRIQCgNBZ2UYAiABKAVSA0FnZSK1AgoLTW9uc3Rlcklu",
            "Zm8SHgoKaW50ZXJuYWxJZBgBIAEoBVIKaW50ZXJuYWxJZBISCgR0eXBlGAIg",
            "ASgFUgR0eXBlEiwKEW1vbnN0ZXJJbnN0YW5jZUlkGAMgASgEUhFtb25zdGVy",
            "SW5zdGFuY2VJZBISCgRtYXBYGAQgASgFUgRtYXBYEhIKBG1hcFkYBSABKAVS",
            "BG1hcFkSDgoCaHAYBiABKANSAmhwEkoKDWRhbWFnZVJlY29yZHMYByADKAsy",
            "JC5XcnBjLk1vbnN0ZXJJbmZvLkRhbWFnZVJlY29yZHNFbnRyeVINZGFtYWdl",
            "UmVjb3JkcxpAChJEYW1hZ2VSZWNvcmRzRW50cnkSEAoDa2V5GAEgASgEUgNr",
            "ZXkSFAoFdmFsdWUYAiABKANSBXZhbHVlOgI4ASJBCg1CdWlsZGluZ1N0YXRz",
            "EhoKCGR1cmF0aW9uGAEgASgNUghkdXJhdGlvbhIUCgVzY29yZRgCIAEoDVIF",
            "c2NvcmUiUAoMTW9uc3RlclN0YXRzEhYKBmRhbWFnZRgBIAEoDVIGZGFtYWdl",
            "EhIKBGtpbGwYAiABKA1SBGtpbGwSFAoFc2NvcmUYAyABKA1SBXNjb3JlIjIK",
            "CFBWUFN0YXRzEhAKA251bRgBIAEoDVIDbnVtEhQKBXNjb3JlGAIgASgNUgVz",
            "Y29yZSK5BAoNQWxsaWFuY2VTdGF0cxJMCg1idWlsZGluZ1N0YXRzGAEgAygL",
            "MiYuV3JwYy5BbGxpYW5jZVN0YXRzLkJ1aWxkaW5nU3RhdHNFbnRyeVINYnVp",
            "bGRpbmdTdGF0cxJJCgxtb25zdGVyU3RhdHMYAiADKAsyJS5XcnBjLkFsbGlh",
            "bmNlU3RhdHMuTW9uc3RlclN0YXRzRW50cnlSDG1vbnN0ZXJTdGF0cxIUCgVz",
            "Y29yZRgDIAEoDVIFc2NvcmUSHAoJcGxheWVyTnVtGAQgASgNUglwbGF5ZXJO",
            "dW0SVQoQY3VycmVudEJ1aWxkaW5ncxgFIAMoCzIpLldycGMuQWxsaWFuY2VT",
            "dGF0cy5DdXJyZW50QnVpbGRpbmdzRW50cnlSEGN1cnJlbnRCdWlsZGluZ3Ma",
            "VQoSQnVpbGRpbmdTdGF0c0VudHJ5EhAKA2tleRgBIAEoBVIDa2V5EikKBXZh",
            "bHVlGAIgASgLMhMuV3JwYy5CdWlsZGluZ1N0YXRzUgV2YWx1ZToCOAEaUwoR",
            "TW9uc3RlclN0YXRzRW50cnkSEAoDa2V5GAEgASgFUgNrZXkSKAoFdmFsdWUY",
            "AiABKAsyEi5XcnBjLk1vbnN0ZXJTdGF0c1IFdmFsdWU6AjgBGlgKFUN1cnJl",
            "bnRCdWlsZGluZ3NFbnRyeRIQCgNrZXkYASABKAVSA2tleRIpCgV2YWx1ZRgC",
            "IAEoCzITLldycGMuQnVpbGRpbmdTdGF0c1IFdmFsdWU6AjgBIoQCCgtNYXRj",
            "aFJlc3VsdBJKCg1hbGxpYW5jZVN0YXRzGAEgAygLMiQuV3JwYy5NYXRjaFJl",
            "c3VsdC5BbGxpYW5jZVN0YXRzRW50cnlSDWFsbGlhbmNlU3RhdHMSGgoId2lu",
            "bmVySWQYAiABKARSCHdpbm5lcklkEhgKB2VuZFRpbWUYAyABKANSB2VuZFRp",
            "bWUSHAoJY2xvc2VUaW1lGAQgASgDUgljbG9zZVRpbWUaVQoSQWxsaWFuY2VT",
            "dGF0c0VudHJ5EhAKA2tleRgBIAEoBFIDa2V5EikKBXZhbHVlGAIgASgLMhMu",
            "V3JwYy5BbGxpYW5jZVN0YXRzUgV2YWx1ZToCOAEqSwoIQ2hhdFR5cGUSDgoM",
            "Q2hhdFR5cGVOb25lEhcKE0NoYXRUeXBlQVZBQWxsaWFuY2UQARIWChJDaGF0",
            "VHlwZUFWQUFsbFJvb20QAmIGcHJvdG8z"));
      // The empty array declares no imported descriptor files. The first argument lists the
      // generated enum types, and the nested table must follow the message order inside the
      // descriptor. Each property-name array must follow its message's field order. A trailing
      // array holds one slot per nested type; a null slot means no CLR class is bound at that
      // position. For example, AllianceStats has three such slots, all null.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Wrpc.ChatType), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.PlayerData), global::Wrpc.PlayerData.Parser, new[]{ "Name", "Age" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.MonsterInfo), global::Wrpc.MonsterInfo.Parser, new[]{ "internalId", "type", "monsterInstanceId", "mapX", "mapY", "hp", "damageRecords" }, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.BuildingStats), global::Wrpc.BuildingStats.Parser, new[]{ "duration", "score" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.MonsterStats), global::Wrpc.MonsterStats.Parser, new[]{ "damage", "kill", "score" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.PVPStats), global::Wrpc.PVPStats.Parser, new[]{ "num", "score" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.AllianceStats), global::Wrpc.AllianceStats.Parser, new[]{ "buildingStats", "monsterStats", "score", "playerNum", "currentBuildings" }, null, null, new pbr::GeneratedClrTypeInfo[] { null, null, null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.MatchResult), global::Wrpc.MatchResult.Parser, new[]{ "allianceStats", "winnerId", "endTime", "closeTime" }, null, null, new pbr::GeneratedClrTypeInfo[] { null, })
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
