// Stand-in for the Unity "JSONObject" plug-in (the JSON class of the Unity wiki, in its form with
// ArrayList lists): it parses JSON text into a tree of JSONObjects and prints the tree back as JSON.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// One JSON value. An OBJECT keeps its field names in keys and their values in list, in the same
/// order; an ARRAY keeps its items in list. A number keeps its integer value exactly when it was
/// written as an integer, so long ids and time stamps read through i print back as they came.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public ArrayList list = new ArrayList();
    public ArrayList keys = new ArrayList();
    public string str;
    public bool b;

    private double m_Number;
    private long m_Integer;
    private bool m_IsInteger;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(bool b)
    {
        type = Type.BOOL;
        this.b = b;
    }

    public JSONObject(int i)
    {
        type = Type.NUMBER;
        this.i = i;
    }

    public JSONObject(long i)
    {
        type = Type.NUMBER;
        this.i = i;
    }

    public JSONObject(float f)
    {
        type = Type.NUMBER;
        // Through the float's shortest text, so 0.1f prints as 0.1 and not as its double value.
        n = double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
    }

    public JSONObject(double d)
    {
        type = Type.NUMBER;
        n = d;
    }

    /// <summary>
    /// Parses JSON text. Empty text, "null" or text that is not JSON give a NULL object (the last
    /// with a warning).
    /// </summary>
    public JSONObject(string json)
    {
        object value = MiniJSON.Json.Deserialize(json);
        if (value == null && json != null && json.Trim().Length > 0 && json.Trim() != "null")
        {
            Debug.LogWarning("improper JSON formatting:" + json);
        }
        _Set(value);
    }

    /// <summary>
    /// The value of a NUMBER.
    /// </summary>
    public double n
    {
        get { return m_Number; }
        set
        {
            m_Number = value;
            m_IsInteger = false;
        }
    }

    /// <summary>
    /// The value of a NUMBER as a long, exact for numbers written as integers.
    /// </summary>
    public long i
    {
        get { return m_IsInteger ? m_Integer : (long)m_Number; }
        set
        {
            m_Integer = value;
            m_Number = value;
            m_IsInteger = true;
        }
    }

    public int Count
    {
        get { return list.Count; }
    }

    public JSONObject this[int index]
    {
        get { return (JSONObject)list[index]; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    public bool IsArray()
    {
        return type == Type.ARRAY;
    }

    /// <summary>
    /// Adding to anything but an ARRAY makes it one.
    /// </summary>
    public void Add(JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            keys.Clear();
        }
        list.Add(obj);
    }

    /// <summary>
    /// Adds a string item to an array.
    /// </summary>
    public void AddField(string val)
    {
        Add(_CreateString(val));
    }

    public void AddField(string name, string val)
    {
        AddField(name, _CreateString(val));
    }

    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, long val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, float val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, double val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject(val));
    }

    /// <summary>
    /// Adding a field to anything but an OBJECT makes it one: an ARRAY keeps its items under the
    /// names "0", "1", …, anything else starts empty. A field of the same name is not replaced; a
    /// second one is added, and GetField finds the first.
    /// </summary>
    public void AddField(string name, JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.OBJECT)
        {
            keys.Clear();
            if (type == Type.ARRAY)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    keys.Add(index.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                list.Clear();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    /// <summary>
    /// The value of the field, or null when this is not an OBJECT or has no such field.
    /// </summary>
    public JSONObject GetField(string name)
    {
        if (type == Type.OBJECT)
        {
            int index = keys.IndexOf(name);
            if (index >= 0)
            {
                return (JSONObject)list[index];
            }
        }
        return null;
    }

    public bool HasField(string name)
    {
        return GetField(name) != null;
    }

    /// <summary>
    /// The string, number and bool fields of an OBJECT as text; other fields are left out.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        if (type == Type.OBJECT)
        {
            for (int index = 0; index < list.Count; index++)
            {
                JSONObject val = (JSONObject)list[index];
                switch (val.type)
                {
                    case Type.STRING:
                        result[(string)keys[index]] = val.str;
                        break;
                    case Type.NUMBER:
                        result[(string)keys[index]] = val._NumberText();
                        break;
                    case Type.BOOL:
                        result[(string)keys[index]] = val.b.ToString();
                        break;
                    default:
                        Debug.LogWarning("Omitting object: " + keys[index] + " in dictionary conversion");
                        break;
                }
            }
        }
        return result;
    }

    public string print()
    {
        StringBuilder builder = new StringBuilder();
        _Print(builder);
        return builder.ToString();
    }

    public override string ToString()
    {
        return print();
    }

    private void _Print(StringBuilder builder)
    {
        switch (type)
        {
            case Type.STRING:
                builder.Append(MiniJSON.Json.Serialize(str));
                break;
            case Type.NUMBER:
                builder.Append(_NumberText());
                break;
            case Type.BOOL:
                builder.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
                builder.Append('{');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0)
                    {
                        builder.Append(',');
                    }
                    builder.Append(MiniJSON.Json.Serialize((string)keys[index]));
                    builder.Append(':');
                    ((JSONObject)list[index])._Print(builder);
                }
                builder.Append('}');
                break;
            case Type.ARRAY:
                builder.Append('[');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0)
                    {
                        builder.Append(',');
                    }
                    ((JSONObject)list[index])._Print(builder);
                }
                builder.Append(']');
                break;
            default:
                builder.Append("null");
                break;
        }
    }

    private string _NumberText()
    {
        if (m_IsInteger)
        {
            return m_Integer.ToString(CultureInfo.InvariantCulture);
        }
        return m_Number.ToString("R", CultureInfo.InvariantCulture);
    }

    private void _Set(object value)
    {
        if (value is string)
        {
            type = Type.STRING;
            str = (string)value;
        }
        else if (value is bool)
        {
            type = Type.BOOL;
            b = (bool)value;
        }
        else if (value is long)
        {
            type = Type.NUMBER;
            i = (long)value;
        }
        else if (value is double)
        {
            type = Type.NUMBER;
            n = (double)value;
        }
        else if (value is Dictionary<string, object>)
        {
            type = Type.OBJECT;
            foreach (KeyValuePair<string, object> field in (Dictionary<string, object>)value)
            {
                JSONObject child = new JSONObject();
                child._Set(field.Value);
                keys.Add(field.Key);
                list.Add(child);
            }
        }
        else if (value is List<object>)
        {
            type = Type.ARRAY;
            foreach (object item in (List<object>)value)
            {
                JSONObject child = new JSONObject();
                child._Set(item);
                list.Add(child);
            }
        }
    }

    private static JSONObject _CreateString(string val)
    {
        JSONObject obj = new JSONObject(Type.STRING);
        obj.str = val;
        return obj;
    }
}
