/*
 * Settings for LuaManager.Initialize; LuaEntranceScript names the module Startup requires, and
 * empty skips startup.
 */
namespace QuadaNo
{
    public class LuaManagerConfig 
    {
        public string LuaEntranceScript;
    }
}
