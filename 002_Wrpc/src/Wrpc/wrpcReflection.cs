#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Wrpc {

  /// <summary>Holder for reflection information generated from wrpc.proto</summary>
  public static class wrpcReflection {

    #region Descriptor
    /// <summary>File descriptor for wrpc.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this runs the static constructor beforehand, so the descriptor has been built by
      // the time it is returned.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first access to any static member of the class, so
    /// the descriptor is built a single time.
    /// </summary>
    static wrpcReflection() {
      // The pieces are joined into one Base64 string and decoded to the serialized descriptor
      // bytes; the text must stay exactly as generated, because any change alters the bytes
      // FromGeneratedCode parses.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cgp3cnBjLnByb3RvEgRXcnBjGhBQcmVkZWZpbmVkLnByb3RvIioKDEZ1bmMy",
            "UmVxdWVzdBIMCgFBGAcgASgFUgFBEgwKAUIYCCABKAJSAUIiJAoKRnVuYzJS",
            "ZXBseRIWCgZSZXN1bHQYByABKAVSBlJlc3VsdCIkCgxUZXN0MlJlcXVlc3QS",
            "FAoFQXJyYXkYByADKAVSBUFycmF5IiQKClRlc3QyUmVwbHkSFgoGUmVzdWx0",
            "GAcgAygCUgZSZXN1bHQiJAoMVGVzdDNSZXF1ZXN0EhQKBUFycmF5GAcgAygF",
            "UgVBcnJheSIkCgpUZXN0M1JlcGx5EhYKBlJlc3VsdBgHIAEoAlIGUmVzdWx0",
            "IiQKDFRlc3Q0UmVxdWVzdBIUCgVBcnJheRgHIAMoBVIFQXJyYXkiKAoKVGVz",
            "dDRSZXBseRIMCgFBGAcgASgFUgFBEgwKAUIYCCADKAlSAUIiJAoMVGVzdDVS",
            "ZXF1ZXN0EhQKBUFycmF5GAcgAygFUgVBcnJheSIaCgpUZXN0NVJlcGx5EgwK",
            "AUEYByABKAVSAUEiJAoMVGVzdDZSZXF1ZXN0EhQKBUFycmF5GAcgAygFUgVB",
            "cnJheSIoCgpUZXN0NlJlcGx5EgwKAUEYByABKAVSAUESDAoBQhgIIAEoCVIB",
            "QiKTAQoRVmVyaWZ5VXNlclJlcXVlc3QSHAoJVW5zYWZlVUlEGAcgASgEUglV",
            "bnNhZmVVSUQSIgoMVW5zYWZlUm9vbUlEGAggASgNUgxVbnNhZmVSb29tSUQS",
            "GgoIUGFzc3dvcmQYCSABKAlSCFBhc3N3b3JkEiAKC0ZpbmdlcnByaW50GAog",
            "ASgEUgtGaW5nZXJwcmludCIpCg9WZXJpZnlVc2VyUmVwbHkSFgoGUmVzdWx0",
            "GAcgASgIUgZSZXN1bHQiNwoNTm90aWNlUmVxdWVzdBIQCgNLZXkYByABKAlS",
            "A0tleRIUCgVQYXJhbRgIIAMoCVIFUGFyYW0iTwoWTW9uc3RlckFwcGVhcmVk",
            "UmVxdWVzdBI1CgxNb25zdGVySW5mb3MYByADKAsyES5XcnBjLk1vbnN0ZXJJ",
            "bmZvUgxNb25zdGVySW5mb3MiUgoSU2VuZENoYXRNc2dSZXF1ZXN0EioKCENo",
            "YXRUeXBlGAcgASgOMg4uV3JwYy5DaGF0VHlwZVIIQ2hhdFR5cGUSEAoDTXNn",
            "GAggASgJUgNNc2ciUgoSUHVzaENoYXRNc2dSZXF1ZXN0EioKCENoYXRUeXBl",
            "GAcgASgOMg4uV3JwYy5DaGF0VHlwZVIIQ2hhdFR5cGUSEAoDTXNnGAggASgJ",
            "UgNNc2ciRgoYR2V0SGlzdG9yeUNoYXRNc2dSZXF1ZXN0EioKCENoYXRUeXBl",
            "GAcgASgOMg4uV3JwYy5DaGF0VHlwZVIIQ2hhdFR5cGUiMAoWR2V0SGlzdG9y",
            "eUNoYXRNc2dSZXBseRIWCgZSZXN1bHQYByADKAlSBlJlc3VsdCIlCg9QdXNo",
            "RGF0YVJlcXVlc3QSEgoERGF0YRgHIAEoCVIERGF0YSJlChZTZW5kTWF0Y2hS",
            "ZXN1bHRSZXF1ZXN0EikKBlJlc3VsdBgHIAEoCzIRLldycGMuTWF0Y2hSZXN1",
            "bHRSBlJlc3VsdBIgCgtQbGF5ZXJTY29yZRgIIAEoDVILUGxheWVyU2NvcmVi",
            "BnByb3RvMw=="));
      // The dependency array holds PredefinedReflection.Descriptor, so that descriptor is built
      // first and its types can be referenced. The null first argument declares no enums of this
      // file's own. Each entry binds a message type to its Parser and property names, and entries
      // must follow the order in which messages appear in the descriptor; the trailing nulls mean
      // no oneofs, nested enums or nested types. For example, VerifyUserRequest lists four
      // properties, matching the four fields VerifyUser fills in ClientStub.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData, new pbr::FileDescriptor[] { global::Wrpc.PredefinedReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Func2Request), global::Wrpc.Func2Request.Parser, new[]{ "A", "B" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Func2Reply), global::Wrpc.Func2Reply.Parser, new[]{ "Result" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test2Request), global::Wrpc.Test2Request.Parser, new[]{ "Array" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test2Reply), global::Wrpc.Test2Reply.Parser, new[]{ "Result" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test3Request), global::Wrpc.Test3Request.Parser, new[]{ "Array" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test3Reply), global::Wrpc.Test3Reply.Parser, new[]{ "Result" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test4Request), global::Wrpc.Test4Request.Parser, new[]{ "Array" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test4Reply), global::Wrpc.Test4Reply.Parser, new[]{ "A", "B" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test5Request), global::Wrpc.Test5Request.Parser, new[]{ "Array" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test5Reply), global::Wrpc.Test5Reply.Parser, new[]{ "A" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test6Request), global::Wrpc.Test6Request.Parser, new[]{ "Array" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.Test6Reply), global::Wrpc.Test6Reply.Parser, new[]{ "A", "B" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.VerifyUserRequest), global::Wrpc.VerifyUserRequest.Parser, new[]{ "UnsafeUID", "UnsafeRoomID", "Password", "Fingerprint" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.VerifyUserReply), global::Wrpc.VerifyUserReply.Parser, new[]{ "Result" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.NoticeRequest), global::Wrpc.NoticeRequest.Parser, new[]{ "Key", "Param" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.MonsterAppearedRequest), global::Wrpc.MonsterAppearedRequest.Parser, new[]{ "MonsterInfos" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.SendChatMsgRequest), global::Wrpc.SendChatMsgRequest.Parser, new[]{ "ChatType", "Msg" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.PushChatMsgRequest), global::Wrpc.PushChatMsgRequest.Parser, new[]{ "ChatType", "Msg" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.GetHistoryChatMsgRequest), global::Wrpc.GetHistoryChatMsgRequest.Parser, new[]{ "ChatType" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.GetHistoryChatMsgReply), global::Wrpc.GetHistoryChatMsgReply.Parser, new[]{ "Result" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.PushDataRequest), global::Wrpc.PushDataRequest.Parser, new[]{ "Data" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Wrpc.SendMatchResultRequest), global::Wrpc.SendMatchResultRequest.Parser, new[]{ "Result", "PlayerScore" }, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
