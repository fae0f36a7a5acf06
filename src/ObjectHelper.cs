/*
 * Copies each readable public instance property of an object into a new dictionary, keyed by
 * property name, reading the values by reflection. Fields and static properties are not included.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;



public static class ObjectHelper
{


    /// <summary>
    /// Passing null data throws at data.GetType().
    /// </summary>
    public static IDictionary<string, object> ObjectToDictionary(object data)
    {

        BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
        var dictionary = new Dictionary<string, object>();
        foreach (PropertyInfo p in data.GetType().GetProperties(flags))
        {
            if (p.CanRead)
            {
                dictionary.Add(p.Name, p.GetValue(data, null));
            }
        }
        return dictionary;
    }

}
