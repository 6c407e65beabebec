using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// JSON text to plain objects: an object becomes Dictionary&lt;string, object&gt;, an array
/// List&lt;object&gt;, a string string, a whole number long, another number double, true/false bool,
/// null null. The parsing is System.Text.Json's.
/// </summary>
public static class MagmaJson
{
	/// <summary>
	/// Returns null for null or malformed text.
	/// </summary>
	public static object Deserialize(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return toObject(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object toObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> dic = new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject())
				dic[p.Name] = toObject(p.Value);
			return dic;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(toObject(item));
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			long l;
			if (e.TryGetInt64(out l))
				return l;
			return e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
