// Stand-in for Defective Studios' JSONObject (the package is not available here): a JSON tree
// (null, string, number, object, array, bool) read from text through System.Text.Json's
// JsonDocument and written back as compact JSON with invariant numbers. Objects keep their keys
// in order in `keys`, with the values at the same index in `list`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public bool useInt;
    public long i;
    public bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY)
        {
            list = new List<JSONObject>();
        }
        else if (t == Type.OBJECT)
        {
            list = new List<JSONObject>();
            keys = new List<string>();
        }
    }

    // Parses JSON text; empty or malformed text gives a NULL object (malformed text is logged).
    public JSONObject(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        try
        {
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument document = JsonDocument.Parse(str, options))
            {
                Read(document.RootElement);
            }
        }
        catch (JsonException e)
        {
            Debug.LogWarning("JSONObject: improper JSON formatting: " + e.Message);
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    public float f
    {
        get { return n; }
    }

    public int Count
    {
        get { return list == null ? -1 : list.Count; }
    }

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }

    public JSONObject this[string index]
    {
        get { return GetField(index); }
    }

    public JSONObject GetField(string name)
    {
        if (type == Type.OBJECT && keys != null)
        {
            int index = keys.IndexOf(name);
            if (index >= 0 && index < list.Count)
            {
                return list[index];
            }
        }
        return null;
    }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null)
            {
                list = new List<JSONObject>();
            }
        }
        // A null argument is stored here as a NULL item, while the package's Add tests the
        // argument with its bool operator and adds nothing for null.
        list.Add(obj ?? new JSONObject());
    }

    public void AddField(string name, string val)
    {
        AddField(name, new JSONObject(Type.STRING) { str = val });
    }

    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject(Type.NUMBER) { n = val, i = val, useInt = true });
    }

    public void AddField(string name, float val)
    {
        AddField(name, new JSONObject(Type.NUMBER) { n = val, i = (long)val });
    }

    // A NULL object becomes an object; an array becomes an object keyed by the item indexes.
    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            if (keys == null)
            {
                keys = new List<string>();
            }
            if (list == null)
            {
                list = new List<JSONObject>();
            }
            if (type == Type.ARRAY)
            {
                for (int index = keys.Count; index < list.Count; index++)
                {
                    keys.Add(index.ToString(CultureInfo.InvariantCulture));
                }
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        // A null argument is stored here as a NULL value under the name, while the package's
        // AddField adds nothing for a null object.
        list.Add(obj ?? new JSONObject());
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        Write(builder);
        return builder.ToString();
    }

    private void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    child.Read(property.Value);
                    keys.Add(property.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Read(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                long whole;
                if (element.TryGetInt64(out whole))
                {
                    useInt = true;
                    i = whole;
                    n = whole;
                }
                else
                {
                    n = (float)element.GetDouble();
                    i = (long)n;
                }
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.ValueKind == JsonValueKind.True;
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    private void Write(StringBuilder builder)
    {
        switch (type)
        {
            case Type.STRING:
                WriteString(builder, str);
                break;
            case Type.NUMBER:
                if (useInt)
                {
                    builder.Append(i.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.Append(n.ToString("R", CultureInfo.InvariantCulture));
                }
                break;
            case Type.BOOL:
                builder.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
                builder.Append('{');
                int count = list == null || keys == null ? 0 : Math.Min(list.Count, keys.Count);
                for (int index = 0; index < count; index++)
                {
                    if (index > 0)
                    {
                        builder.Append(',');
                    }
                    WriteString(builder, keys[index]);
                    builder.Append(':');
                    list[index].Write(builder);
                }
                builder.Append('}');
                break;
            case Type.ARRAY:
                builder.Append('[');
                for (int index = 0; list != null && index < list.Count; index++)
                {
                    if (index > 0)
                    {
                        builder.Append(',');
                    }
                    list[index].Write(builder);
                }
                builder.Append(']');
                break;
            default:
                builder.Append("null");
                break;
        }
    }

    private static void WriteString(StringBuilder builder, string value)
    {
        builder.Append('"');
        foreach (char c in value ?? "")
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }
}
