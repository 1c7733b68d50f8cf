// Stand-in for the JSONObject library: a parsed JSON tree; the parsing is done by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public string str;
	public float n;
	public bool b;
	// Values of an ARRAY, or of an OBJECT in the order of keys.
	public List<JSONObject> list;
	public List<string> keys;

	// Text that is not valid JSON gives a NULL object.
	public JSONObject(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				Fill(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			type = Type.NULL;
		}
	}

	private JSONObject(JsonElement element)
	{
		Fill(element);
	}

	private void Fill(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = (float)element.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = element.GetBoolean();
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(new JSONObject(item));
				break;
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	public JSONObject GetField(string name)
	{
		if (keys == null)
			return null;
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}
}
