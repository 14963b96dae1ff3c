/*
 * Generated reflection holder for one proto file. On the first use of Descriptor, its static
 * constructor decodes embedded descriptor bytes with no dependency files and binds them to the
 * CarType enum in exotic.farout1, registering no message types.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace exotic.farout1 {
  
  /// <summary>Holder for reflection information generated from exotic/farout1/farout1.proto</summary>
  public static class farout1Reflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static farout1Reflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChxleG90aWMvZmFyb3V0MS9mYXJvdXQxLnByb3RvEg5leG90aWMuZmFyb3V0",
            "MSoyNqzKZFKMzSXbJeiVA0nlgqIkiQQUAGkFSOL4L4mDHBJOSyOBDN7WJsUM",
            "cHJvdG8z"));
      // FromGeneratedCode matches the listed CLR types by position to the enums and messages
      // declared in the descriptor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::exotic.farout1.CarType), }, new pbr::GeneratedClrTypeInfo[] { }));
    }
    #endregion
  }
}
#endregion Designer generated code
