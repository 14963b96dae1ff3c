/*
 * Mob kinds as a protobuf enum; Invalid, value 0, is the proto3 default, which an unset mob type
 * field reads as.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace exotic {

  #region Enums
  /// <summary>
  /// Kind of mob
  /// </summary>
  public enum MobType {
    [pbr::OriginalName("Invalid")] Invalid = 0,
    [pbr::OriginalName("Barbarian")] Barbarian = 1,
    [pbr::OriginalName("Rogue")] Rogue = 2,
  }

  #endregion

}

#endregion Designer generated code
