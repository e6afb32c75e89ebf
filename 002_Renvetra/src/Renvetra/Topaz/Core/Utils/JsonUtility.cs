/*
 * Thin static wrappers over Json.NET's JsonConvert, which serialize objects to JSON and
 * deserialize JSON by a runtime Type or a generic argument.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Renvetra.Topaz.Core.Utils {
	public static class JsonUtility {

		public static string Encode(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
		
		public static object Decode(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type);
		}

		public static T Decode<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
