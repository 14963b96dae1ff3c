/*
 * Hosts one xLua environment on a GameObject that Instance creates on first access and marks with
 * DontDestroy. Initialize must receive a LuaManagerConfig before Startup, which builds the
 * environment once, installs the asset loader and requires the entrance script. Reset and
 * GameRestart call global Lua functions, Update ticks the environment each frame, and Dispose
 * frees it so a later Startup can build a new one.
 */
namespace QuadaNo
{
    using UnityEngine;

    using XLua;

    /// <summary>
    /// LuaScript manager.
    /// </summary>
    public class LuaManager : MonoBehaviour
    {
        /// <summary>
        /// The instance.
        /// </summary>
        private static LuaManager _instance;

        private LuaManagerConfig _config;

        private LuaEnv _luaEnv;

        /// <summary>
        /// The instance.
        /// </summary>
        public static LuaManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var _go = new GameObject();
                    _instance = _go.AddComponent<LuaManager>();
                    _go.AddComponent<DontDestroy>();
                    _go.name = "LuaManager";
                    if (null == _instance) 
                    {
                        throw new System.ArgumentException("AssetManager hasn't been created yet.");
                    }
                }

                return _instance;
            }
        }


		/// <summary>
		/// Gets the LuaEnv.
		/// </summary>
		/// <value>The lua env.</value>
		public LuaEnv LuaEnv
		{
			get
			{
				return _luaEnv;
			}
		}
        public void Initialize(object configParam)
        {
            // Any other argument type leaves the config null, and Startup then throws on its first
            // line.
            _config = configParam as LuaManagerConfig;
        }

        public void Startup()
        {
            // An empty entrance script leaves no environment, so the other calls become no-ops.
            if (string.IsNullOrEmpty(_config.LuaEntranceScript))
            {
                D.Log("no entrance script");
                return;
            }

            // Repeated calls while the environment exists neither rebuild it nor rerun the
            // entrance script.
            if (null == _luaEnv)
            {
                _luaEnv = new LuaEnv();
                _luaEnv.AddLoader(LuaScriptLoader.LoadFromAssetManager);
                D.Log("execute entrance script: {0}", _config.LuaEntranceScript);

                _luaEnv.DoString(string.Format("require '{0}'", _config.LuaEntranceScript));
            }
        }

        public void Reset()
        {
            if (null != _luaEnv)
            {
                // Expects the loaded scripts to define a global Reset function; GameRestart
                // likewise expects a global GameRestart.
                _luaEnv.DoString("Reset()");
            }
        }

        public void GameRestart()
        {
            if (null != _luaEnv)
            {
                _luaEnv.DoString("GameRestart()");
            }
        }

        public void Dispose()
        {
            if (null != _luaEnv)
            {
                _luaEnv.Dispose();
                _luaEnv = null;
            }
        }

        private void Update()
		{
			if (null != _luaEnv) 
			{
				_luaEnv.Tick ();
			}
        }
    }
}
