// Stand-in for MiniJSON and MiniJSON2: JSON text to and from plain collections, handed on to
// System.Text.Json. Numbers come back as long or double; text that is not JSON gives null.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}

		public static object Deserialize(string json)
		{
			return Decode(json, false);
		}

		internal static object Decode(string json, bool hashtables)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return FromElement(doc.RootElement, hashtables);
				}
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		private static object FromElement(JsonElement e, bool hashtables)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				IDictionary map = hashtables ? new Hashtable() : new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					map[p.Name] = FromElement(p.Value, hashtables);
				}
				return map;
			case JsonValueKind.Array:
				IList list = hashtables ? new ArrayList() : new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(FromElement(item, hashtables));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}

public static class MiniJSON2
{
	public static object jsonDecode(string json)
	{
		return MiniJSON.Json.Decode(json, true);
	}
}
