// Stand-in for JsonFx (Pathfinding.Serialization.JsonFx): objects to JSON text and back, by their
// public fields and properties, handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReader
	{
		public static T Deserialize<T> (string value) { return JsonConvert.DeserializeObject<T>(value); }
	}

	public class JsonWriter
	{
		public static string Serialize (object value) { return JsonConvert.SerializeObject(value); }
	}
}
