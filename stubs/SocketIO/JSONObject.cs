// Stand-in for JSONObject, the JSON type the socket code and the game's web code use (global namespace):
// a tree of JSON values built with AddField/SetField and arrays, read with GetField/HasField/list and the
// value members; text is parsed and printed as standard JSON through System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	// Values of an array, or of an object (with their names in keys at the same index).
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public double n;
	public long i;
	// Whether the number is whole (read from i) rather than fractional (read from n).
	public bool useInt;
	public bool b;

	public JSONObject() { }

	public JSONObject(bool value)
	{
		type = Type.BOOL;
		b = value;
	}

	public JSONObject(int value)
	{
		type = Type.NUMBER;
		useInt = true;
		i = value;
		n = value;
	}

	public JSONObject(JSONObject[] objs)
	{
		type = Type.ARRAY;
		list = new List<JSONObject>(objs);
	}

	// Text that isn't JSON gives a NULL object.
	public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		if (string.IsNullOrEmpty(json)) return;
		try
		{
			using JsonDocument doc = JsonDocument.Parse(json);
			Read(doc.RootElement);
		}
		catch (JsonException) { }
	}

	static JSONObject StringObject(string value)
	{
		return new JSONObject { type = Type.STRING, str = value };
	}

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.True: type = Type.BOOL; b = true; break;
			case JsonValueKind.False: type = Type.BOOL; b = false; break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				useInt = e.TryGetInt64(out i);
				n = useInt ? i : e.GetDouble();
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (JsonElement x in e.EnumerateArray())
				{
					var o = new JSONObject();
					o.Read(x);
					list.Add(o);
				}
				break;
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					var o = new JSONObject();
					o.Read(p.Value);
					keys.Add(p.Name);
					list.Add(o);
				}
				break;
			default: type = Type.NULL; break;
		}
	}

	public void AddField(string name, string value) { AddField(name, StringObject(value)); }
	public void AddField(string name, int value) { AddField(name, new JSONObject(value)); }

	// A NULL object becomes an empty object when a field is added to it.
	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
		}
		list.Add(obj ?? new JSONObject());
		keys.Add(name);
	}

	public void SetField(string name, string value) { SetField(name, StringObject(value)); }
	public void SetField(string name, int value) { SetField(name, new JSONObject(value)); }

	public void SetField(string name, JSONObject obj)
	{
		int at = keys == null ? -1 : keys.IndexOf(name);
		if (at < 0) AddField(name, obj);
		else list[at] = obj ?? new JSONObject();
	}

	// The first field of that name, or null.
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT) return null;
		int at = keys.IndexOf(name);
		return at < 0 ? null : list[at];
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	public override string ToString()
	{
		var stream = new MemoryStream();
		using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			Write(w);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.STRING: w.WriteStringValue(str ?? ""); break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			case Type.NUMBER:
				if (useInt) w.WriteNumberValue(i);
				else w.WriteRawValue(n.ToString("R", CultureInfo.InvariantCulture));
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject o in list) o.Write(w);
				w.WriteEndArray();
				break;
			case Type.OBJECT:
				w.WriteStartObject();
				for (int k = 0; k < list.Count; k++)
				{
					w.WritePropertyName(keys[k]);
					list[k].Write(w);
				}
				w.WriteEndObject();
				break;
			default: w.WriteNullValue(); break;
		}
	}
}
