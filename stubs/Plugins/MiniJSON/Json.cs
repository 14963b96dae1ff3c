// Stand-ins for MiniJSON: Metis.Unibiller.MiniJSON (named by the game, nothing called) and
// HSMiniJSON.Json.Serialize (dictionaries, lists, strings and numbers to JSON text, via Newtonsoft.Json).
namespace Metis.Unibiller.MiniJSON
{
	public static class Json { }
}

namespace HSMiniJSON
{
	public static class Json
	{
		public static string Serialize (object obj) { return Newtonsoft.Json.JsonConvert.SerializeObject(obj); }
	}
}
