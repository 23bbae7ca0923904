// Stand-in for the asset-store JSONObject: parses and builds JSON for real, handing the text on
// to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public string str;
	public float n;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	public JSONObject(Type t)
	{
		type = t;
	}

	public JSONObject(string json)
		: this(JsonDocument.Parse(json).RootElement)
	{
	}

	JSONObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = e.GetSingle();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				// True and false both become BOOL here, but the value itself is not kept, unlike
				// the asset-store class, which holds it in its b field.
				type = Type.BOOL;
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	public int Count { get { return list.Count; } }

	public JSONObject this[int index] { get { return list[index]; } }

	/// <summary>Null when the object has no such field.</summary>
	public JSONObject this[string key]
	{
		get
		{
			int i = keys.IndexOf(key);
			return i < 0 ? null : list[i];
		}
	}

	public void AddField(string name, string value)
	{
		keys.Add(name);
		list.Add(new JSONObject(Type.STRING) { str = value });
	}

	public void AddField(string name, int value)
	{
		keys.Add(name);
		list.Add(new JSONObject(Type.NUMBER) { n = value });
	}

	public override string ToString()
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			Write(writer);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	void Write(Utf8JsonWriter w)
	{
		// Only objects, strings and numbers are written here, while arrays, booleans and nulls
		// write nothing, unlike the asset-store class, which prints them all.
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(keys[i]);
					list[i].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.STRING: w.WriteStringValue(str); break;
			case Type.NUMBER: w.WriteNumberValue(n); break;
		}
	}
}
