// Stand-in for XLua's LuaEnv: a Lua environment whose work is handed on to the MoonSharp interpreter.
// `require` finds modules through the loaders added with AddLoader.
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Loaders;
using MoonSharp.Interpreter.Platforms;

namespace XLua
{
	public class LuaEnv : System.IDisposable
	{
		public delegate byte[] CustomLoader (ref string filepath);

		readonly List<CustomLoader> mLoaders = new List<CustomLoader>();
		Script mScript;

		static LuaEnv ()
		{
			// MoonSharp takes the engine stand-in's UnityEngine types for Unity (whose platform prints nothing and whose loader
			// reads Unity's Resources): it runs on plain .NET, with that platform and loader, once it knows before its first Script
			typeof(PlatformAutoDetector).GetMethod("AutoDetectPlatformFlags", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			typeof(PlatformAutoDetector).GetProperty("IsRunningOnUnity").SetValue(null, false);
		}

		public LuaEnv ()
		{
			mScript = new Script(CoreModules.Preset_Complete);
			mScript.Options.ScriptLoader = new Loader(this);
		}

		public void AddLoader (CustomLoader loader) { mLoaders.Add(loader); }

		/// <summary>
		/// Runs a chunk of Lua; returns what it returns.
		/// </summary>
		public object[] DoString (string chunk, string chunkName = "chunk")
		{
			if (mScript == null) throw new System.InvalidOperationException("LuaEnv has been disposed");
			DynValue result = mScript.DoString(chunk, null, chunkName);
			if (result.Type == DataType.Tuple)
			{
				object[] values = new object[result.Tuple.Length];
				for (int i = 0; i < values.Length; ++i) values[i] = result.Tuple[i].ToObject();
				return values;
			}
			if (result.IsNil()) return null;
			return new object[] { result.ToObject() };
		}

		/// <summary>
		/// Per-frame upkeep: MoonSharp's objects are freed by the .NET collector, so there is nothing left to release.
		/// </summary>
		public void Tick () { }

		public void Dispose () { mScript = null; mLoaders.Clear(); }

		byte[] Load (ref string name)
		{
			foreach (CustomLoader loader in mLoaders)
			{
				string path = name;
				byte[] bytes = loader(ref path);
				if (bytes != null) { name = path; return bytes; }
			}
			return null;
		}

		class Loader : ScriptLoaderBase
		{
			readonly LuaEnv mEnv;

			public Loader (LuaEnv env) { mEnv = env; }

			public override string ResolveModuleName (string modname, Table globalContext) { return modname; }

			public override bool ScriptFileExists (string name) { string n = name; return mEnv.Load(ref n) != null; }

			public override object LoadFile (string file, Table globalContext)
			{
				string n = file;
				byte[] bytes = mEnv.Load(ref n);
				if (bytes == null) throw new ScriptRuntimeException("module '" + file + "' not found");
				return Encoding.UTF8.GetString(bytes);
			}
		}
	}
}
