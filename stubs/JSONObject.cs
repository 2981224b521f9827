// Stand-in for the JSON class of outside code (JSONObject): a small JSON tree, read and written with System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    enum Kind { Null, Object, Array, String, Number, Bool }

    Kind kind;
    bool whole;
    readonly List<string> keys = new List<string>();
    readonly List<JSONObject> values = new List<JSONObject>();

    /// <summary>
    /// Only an array's items are kept in this list, and an object's values are kept apart from it;
    /// in JSONObject, list also holds an object's values, in the order of its keys.
    /// </summary>
    public List<JSONObject> list = new List<JSONObject>();
    public long i;
    public float f;
    public bool b;
    public string str;

    // An empty object; it becomes an array on its first Add.
    public JSONObject()
    {
        // An untouched instance is an object here and writes {}, while JSONObject's parameterless
        // constructor gives a null value, which AddField or Add then turns into an object or an
        // array.
        kind = Kind.Object;
    }

    public JSONObject(string json)
    {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            Read(document.RootElement);
        }
    }

    JSONObject(JsonElement element)
    {
        Read(element);
    }

    void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                kind = Kind.Object;
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    values.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                kind = Kind.Array;
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                kind = Kind.String;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                kind = Kind.Number;
                whole = element.TryGetInt64(out i);
                f = (float)element.GetDouble();
                if (!whole)
                {
                    i = (long)f;
                }
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                kind = Kind.Bool;
                b = element.GetBoolean();
                break;
            default:
                kind = Kind.Null;
                break;
        }
    }

    public int Count
    {
        get { return kind == Kind.Object ? keys.Count : list.Count; }
    }

    public void AddField(string name, JSONObject value)
    {
        keys.Add(name);
        values.Add(value);
    }

    public void AddField(string name, int value)
    {
        AddField(name, new JSONObject { kind = Kind.Number, whole = true, i = value, f = value });
    }

    public void AddField(string name, float value)
    {
        AddField(name, new JSONObject { kind = Kind.Number, i = (long)value, f = value });
    }

    public void AddField(string name, bool value)
    {
        AddField(name, new JSONObject { kind = Kind.Bool, b = value });
    }

    public void AddField(string name, string value)
    {
        AddField(name, value == null ? new JSONObject { kind = Kind.Null } : new JSONObject { kind = Kind.String, str = value });
    }

    public void Add(JSONObject item)
    {
        if (kind == Kind.Object && keys.Count == 0)
        {
            kind = Kind.Array;
        }
        list.Add(item);
    }

    // The value under name, or null when there is none.
    public JSONObject GetField(string name)
    {
        int index = keys.IndexOf(name);
        return index < 0 ? null : values[index];
    }

    public override string ToString()
    {
        var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            Write(writer);
        }
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    void Write(Utf8JsonWriter writer)
    {
        switch (kind)
        {
            case Kind.Object:
                writer.WriteStartObject();
                for (int n = 0; n < keys.Count; n++)
                {
                    writer.WritePropertyName(keys[n]);
                    values[n].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Kind.Array:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                {
                    item.Write(writer);
                }
                writer.WriteEndArray();
                break;
            case Kind.String:
                writer.WriteStringValue(str);
                break;
            case Kind.Number:
                if (whole)
                {
                    writer.WriteNumberValue(i);
                }
                else
                {
                    writer.WriteNumberValue(f);
                }
                break;
            case Kind.Bool:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
