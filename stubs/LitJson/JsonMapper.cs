// Stand-in for the LitJson library (JsonMapper, JsonData; the served LitJson 0.19.0 lacks the JsonData.GetString that the game calls); reading and writing are handed to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
	// An object's members are its dictionary entries; a string, number or boolean is its value.
	public class JsonData : Dictionary<string, JsonData>
	{
		object mValue;

		public string GetString()
		{
			string s = mValue as string;
			if (s == null) throw new InvalidOperationException("JsonData instance doesn't hold a string");
			return s;
		}

		internal static JsonData From(JsonElement e)
		{
			JsonData d = new JsonData();
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = From(p.Value);
					break;
				case JsonValueKind.String: d.mValue = e.GetString(); break;
				case JsonValueKind.Number: d.mValue = e.GetDouble(); break;
				case JsonValueKind.True:
				case JsonValueKind.False: d.mValue = e.GetBoolean(); break;
				case JsonValueKind.Array:
					List<JsonData> items = new List<JsonData>();
					foreach (JsonElement i in e.EnumerateArray()) items.Add(From(i));
					d.mValue = items;
					break;
			}
			return d;
		}
	}

	public static class JsonMapper
	{
		static readonly JsonSerializerOptions sWrite = new JsonSerializerOptions { IncludeFields = true };

		// Empty input gives an empty JsonData, as LitJson's reader does.
		public static JsonData ToObject(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) return new JsonData();
			using (JsonDocument doc = JsonDocument.Parse(json)) return JsonData.From(doc.RootElement);
		}

		// Public fields and properties of the object, as LitJson writes them.
		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), sWrite);
		}
	}
}
