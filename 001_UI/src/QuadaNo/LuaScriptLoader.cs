/*
 * xLua loader that turns a require name into an asset path, for example game.main into
 * TextAsset/LuaScript/game/main, and returns the text as bytes.
 */
namespace QuadaNo
{
    using System.Text;
    using System.IO;
    using XLua;

    public class LuaScriptLoader
    {
        public static byte[] LoadFromAssetManager(ref string filePath)
        {
            string path = filePath.Replace('.', '/');
            path = Path.Combine("TextAsset/LuaScript/", path);

            var data = AssetManager.Instance.Load(path) as UnityEngine.TextAsset;
            byte[] finalData = Encoding.Default.GetBytes(data.text);
            return finalData;
        }
            
    }
}
