// Stand-in for the Unity project's copy of JWT (JWT.JsonWebToken): decodes a token with the JWT
// package (HMAC SHA-256) into a Hashtable of its claims; with verify, a bad signature throws.
using System.Collections;
using JWT.Algorithms;
using JWT.Serializers;
using Newtonsoft.Json.Linq;

namespace JWT
{
	public static class JsonWebToken
	{
		public static object DecodeToObject (string token, string key, bool verify)
		{
			IJsonSerializer serializer = new JsonNetSerializer();
			IJwtValidator validator = new JwtValidator(serializer, new UtcDateTimeProvider());
			IJwtDecoder decoder = new JwtDecoder(serializer, validator, new JwtBase64UrlEncoder(), new HMACSHA256Algorithm());
			string json = decoder.Decode(token, key, verify);
			return ToPlain(JToken.Parse(json));
		}

		static object ToPlain (JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Hashtable table = new Hashtable();
					foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = ToPlain(p.Value);
					return table;
				case JTokenType.Array:
					ArrayList list = new ArrayList();
					foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
					return list;
				case JTokenType.Null:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
