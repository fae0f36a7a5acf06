// Stand-in for the prefab data of a Unity 4 project (the engine and its scenes are not available
// here): a placeholder prefab stands for content nobody wrote. On it and on whatever is copied or
// made from it, GetComponent<T>() adds a missing T, Find/FindChild make a missing child, and a
// script's public or [SerializeField] object fields left null get new children named after them
// (or, for a game script the scene itself holds, that scene object).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // One length for every filled array or list, above the highest index the code uses.
        internal const int ArrayLength = 16;
        // Filled children may carry scripts with fields of their own: stop that many levels down.
        const int MaxDepth = 3;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        // A prefab asset named after the last part of the path, carrying the script of that name.
        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (s_Prefabs.TryGetValue(path, out prefab) && prefab) return prefab;
            prefab = new GameObject(Resources.LastPart(path));
            prefab.m_IsAsset = true;
            prefab.m_Placeholder = true;
            string componentName = Resources.PrefabComponent(path);
            Type type = Engine.FindType(componentName ?? prefab.name);
            if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract)
                Engine.AddComponent(prefab, type);
            s_Prefabs[path] = prefab;
            return prefab;
        }

        internal static GameObject MakeChild(GameObject parent, string name)
        {
            return MakeChild(parent, name, parent.m_PlaceholderDepth);
        }

        static GameObject MakeChild(GameObject parent, string name, int depth)
        {
            GameObject child = new GameObject(name);
            child.m_Placeholder = true;
            child.m_PlaceholderDepth = depth;
            child.layer = parent.layer;
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        internal static Component AddMissing(GameObject go, Type type)
        {
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
            return Engine.AddComponent(go, type);
        }

        // Fills the null object fields of a script just added to a placeholder object. A list or
        // array counts as unset when it is null or empty (a prefab's serialized content would have
        // replaced the initializer's); null elements of a sized array are filled too.
        internal static void Fill(Component c)
        {
            GameObject go = c.gameObject;
            if (go.m_PlaceholderDepth >= MaxDepth) return;
            // A page's prefab holds only its script: the page builds its panels at run time, so
            // its object fields stay null; its asset fields (clips) are filled.
            bool page = IsPageScript(c.GetType());
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                string assembly = t.Assembly.GetName().Name;
                if (assembly == "UnityEngine" || assembly == "NGUI") continue;
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    if (field.IsInitOnly || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!field.IsPublic && field.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    if (page && IsSceneObjectField(field.FieldType)) continue;
                    object current = field.GetValue(c);
                    Array array = current as Array;
                    if (array != null && array.Length > 0 && array.Rank == 1)
                    {
                        FillElements(go, c.GetType(), array, field.Name);
                        continue;
                    }
                    IList list = current as IList;
                    if (current != null && (list == null || list.Count > 0)) continue;
                    object value = Make(go, c.GetType(), field.FieldType, field.Name);
                    if (value != null) field.SetValue(c, value);
                }
            }
        }

        static bool IsPageScript(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Name == "UIPage" && t.DeclaringType != null && t.DeclaringType.Name == "UIPageManager") return true;
            }
            return false;
        }

        static bool IsSceneObjectField(Type type)
        {
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
            return element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element);
        }

        static void FillElements(GameObject go, Type owner, Array array, string name)
        {
            Type element = array.GetType().GetElementType();
            if (!Fillable(owner, element)) return;
            for (int i = 0; i < array.Length; i++)
            {
                if (array.GetValue(i) == null) array.SetValue(MakeOne(go, element, name + i), i);
            }
        }

        static object Make(GameObject go, Type owner, Type type, string name)
        {
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type element = type.GetElementType();
                if (!Fillable(owner, element)) return null;
                Array array = Array.CreateInstance(element, ArrayLength);
                for (int i = 0; i < ArrayLength; i++)
                    array.SetValue(MakeOne(go, element, name + i), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                if (!Fillable(owner, element)) return null;
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < ArrayLength; i++)
                    list.Add(MakeOne(go, element, name + i));
                return list;
            }
            if (!Fillable(owner, type)) return null;
            return MakeOne(go, type, name);
        }

        // Objects, concrete components (not of the owner's own kind) and assets.
        static bool Fillable(Type owner, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type) || type == typeof(Object)) return false;
            if (type == typeof(GameObject) || type == typeof(Transform)) return true;
            if (type.IsAbstract) return false;
            if (typeof(Component).IsAssignableFrom(type)) return !type.IsAssignableFrom(owner);
            return true;
        }

        // A game script that the scene itself holds (on an object built by code, such as the page
        // manager or the download agent) is not made again: the field points at the scene's one.
        static Object MakeOne(GameObject go, Type type, string name)
        {
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return Assets.Blank(type, name);
            string assembly = type.Assembly.GetName().Name;
            if (assembly != "UnityEngine" && assembly != "NGUI")
            {
                Component held = Engine.FindStrictInstance(type);
                if (!ReferenceEquals(held, null)) return held;
            }
            Transform existing = null;
            foreach (Transform child in go.transform.m_Children)
            {
                if (child.name == name)
                {
                    existing = child;
                    break;
                }
            }
            GameObject target = ReferenceEquals(existing, null) ? MakeChild(go, name, go.m_PlaceholderDepth + 1) : existing.gameObject;
            if (type == typeof(GameObject)) return target;
            if (type == typeof(Transform)) return target.transform;
            Component found = target.FindComponent(type);
            return ReferenceEquals(found, null) ? Engine.AddComponent(target, type) : found;
        }

        internal static void Reset()
        {
            s_Prefabs.Clear();
        }
    }
}
