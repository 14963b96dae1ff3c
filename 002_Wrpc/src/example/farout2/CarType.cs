/*
 * Car kinds as a protobuf enum; Invalid, value 0, is the proto3 default, so an unset car type
 * field reads as Invalid.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace example.farout2 {

  #region Enums
  /// <summary>
  /// Kind of car
  /// </summary>
  public enum CarType {
    [pbr::OriginalName("Invalid")] Invalid = 0,
    [pbr::OriginalName("Truck")] Truck = 1,
    [pbr::OriginalName("Van")] Van = 2,
  }

  #endregion

}

#endregion Designer generated code
