using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

/// <summary>
/// A JSON object read through MiniJSON: arrays come back as List&lt;object&gt;, objects as
/// Dictionary&lt;string, object&gt;, integers boxed as long and other numbers as double.
/// </summary>
public class CJsonValue
{
    private Dictionary<string, object> m_Object;

    /// <summary>
    /// A text that is not a JSON object reads as an object without fields.
    /// </summary>
    public CJsonValue(string json)
    {
        m_Object = Json.Deserialize(json) as Dictionary<string, object>;
    }

    public T Get<T>(string key)
    {
        return Get<T>(key, default(T));
    }

    /// <summary>
    /// The field converted to T, e.g. a long 3 read as int gives 3 and as bool gives true; a
    /// missing or null field gives defaultValue.
    /// </summary>
    public T Get<T>(string key, T defaultValue)
    {
        object value;
        if (m_Object == null || !m_Object.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }

        if (value is T)
        {
            return (T)value;
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
