#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace Wrpc {

  #region Enums
  /// <summary>
  /// Chat channel of a chat message
  /// </summary>
  public enum ChatType {
    /// <summary>
    /// None is the zero value, so a field holding it is left off the wire.
    /// </summary>
    [pbr::OriginalName("ChatTypeNone")] None = 0,
    [pbr::OriginalName("ChatTypeAVAAlliance")] Avaalliance = 1,
    [pbr::OriginalName("ChatTypeAVAAllRoom")] AvaallRoom = 2,
  }

  #endregion

}

#endregion Designer generated code
