// Stand-in for the Boomlagoon JSON plug-in (JSONObject, JSONArray, JSONValue; not on this machine); parsing is handed to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null,
	}

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }

		internal static JSONValue From(JsonElement e)
		{
			JSONValue v = new JSONValue();
			switch (e.ValueKind)
			{
				case JsonValueKind.String: v.Type = JSONValueType.String; v.Str = e.GetString(); break;
				case JsonValueKind.Number: v.Type = JSONValueType.Number; v.Number = e.GetDouble(); break;
				// True and false both become Boolean here with no value kept, while Boomlagoon's
				// JSONValue holds that value in its Boolean property.
				case JsonValueKind.True:
				case JsonValueKind.False: v.Type = JSONValueType.Boolean; break;
				case JsonValueKind.Object:
					v.Type = JSONValueType.Object;
					v.Obj = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject()) v.Obj.mValues[p.Name] = From(p.Value);
					break;
				case JsonValueKind.Array:
					v.Type = JSONValueType.Array;
					v.Array = new JSONArray();
					foreach (JsonElement i in e.EnumerateArray()) v.Array.mValues.Add(From(i));
					break;
				default: v.Type = JSONValueType.Null; break;
			}
			return v;
		}
	}

	public class JSONObject
	{
		internal readonly Dictionary<string, JSONValue> mValues = new Dictionary<string, JSONValue>();

		// Null when the text is not a JSON object.
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return doc.RootElement.ValueKind == JsonValueKind.Object ? JSONValue.From(doc.RootElement).Obj : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public JSONValue this[string key]
		{
			get
			{
				JSONValue v;
				return mValues.TryGetValue(key, out v) ? v : null;
			}
		}

		public bool ContainsKey(string key) { return mValues.ContainsKey(key); }
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		internal readonly List<JSONValue> mValues = new List<JSONValue>();

		public int Length { get { return mValues.Count; } }

		public IEnumerator<JSONValue> GetEnumerator() { return mValues.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return mValues.GetEnumerator(); }
	}
}
