// Stand-in for the Unity engine (UnityEngine.Resources): assets loaded by path. The game ships no
// prefabs here: a prefab path gives a placeholder (see AssetPlaceholder); a text asset reads the file
// of that name from the data folder; textures, audio, shaders and the like are blank objects.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_DataFolder;

        /// <summary>Folder that text assets are read from (stand-in only). Default: GAME_DATA_DIR, else the
        /// first folder named "data" walking up from the current directory, then from the program's folder.</summary>
        public static string DataFolder
        {
            get
            {
                if (s_DataFolder == null) s_DataFolder = FindDataFolder();
                return s_DataFolder;
            }
            set { s_DataFolder = value; }
        }

        static string FindDataFolder()
        {
            string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "data");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        public static Object Load(string path) { return AssetPlaceholder.Load(path, null); }
        public static Object Load(string path, Type systemTypeInstance) { return AssetPlaceholder.Load(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return AssetPlaceholder.Load(path, typeof(T)) as T; }

        /// <summary>
        /// Loads at once, so the request is already done; Unity loads the asset in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(AssetPlaceholder.Load(path, null)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(AssetPlaceholder.Load(path, type)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(AssetPlaceholder.Load(path, typeof(T))); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            // Gives at most one object here; Unity's LoadAll returns every asset in the folder or
            // file at the path.
            return one == null ? new T[0] : new[] { one };
        }

        /// <summary>
        /// Empty here; Unity frees the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Unloads nothing, unlike Unity, which frees assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (value != null) value(this); }
            // Removal is ignored here, whereas Unity unsubscribes the handler.
            remove { }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal ResourceRequest(Object asset) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal AssetBundleRequest(Object asset) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
        public Object[] allAssets { get { return m_Asset == null ? new Object[0] : new[] { m_Asset }; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle b) { assetBundle = b; }
        public AssetBundle assetBundle { get; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            var b = new AssetBundle();
            b.name = Path.GetFileName(path);
            return b;
        }
        /// <summary>
        /// The crc is ignored here; Unity fails the load when the bundle's CRC does not match.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }
        /// <summary>
        /// The bytes are ignored here; Unity builds the bundle from them.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }

        public bool isStreamedSceneAssetBundle { get { return false; } }
        /// <summary>
        /// Always true here; Unity reports whether the bundle holds that asset.
        /// </summary>
        public bool Contains(string name) { return true; }
        public string[] GetAllAssetNames() { return new string[0]; }

        public Object LoadAsset(string name) { return AssetPlaceholder.Load(name, null); }
        public Object LoadAsset(string name, Type type) { return AssetPlaceholder.Load(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return AssetPlaceholder.Load(name, typeof(T)) as T; }
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(AssetPlaceholder.Load(name, null)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(AssetPlaceholder.Load(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(AssetPlaceholder.Load(name, typeof(T))); }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
