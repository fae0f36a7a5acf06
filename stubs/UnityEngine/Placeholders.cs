// Stand-in for the prefab data of a Unity 4 project (the engine and its scenes are not available
// here): a placeholder prefab stands for content nobody wrote. On it and on whatever is copied or
// made from it, GetComponent<T>() adds a missing T, Find/FindChild make a missing child, and a
// script's public or [SerializeField] object fields left null get new children named after them
// (or, for a game script the scene itself holds, that scene object). The few values the game reads
// from its prefabs are given in src/Resources/PrefabData.txt (see Resources.PrefabData).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // One length for every filled array or list, above the highest index the code uses, unless
        // the prefab data gives its size.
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
            // A page's prefab holds only its script and its assets: the page builds its panels at
            // run time, so the object fields its own code sets stay null.
            bool page = IsPageScript(c.GetType());
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                string assembly = t.Assembly.GetName().Name;
                if (assembly == "UnityEngine" || assembly == "NGUI") continue;
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    if (field.IsInitOnly || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!field.IsPublic && field.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    if (page && IsSceneObjectField(field.FieldType) && SetByOwnCode(t, field))
                    {
                        // Unity never leaves a serialized list or array null.
                        if (field.GetValue(c) == null && (field.FieldType.IsArray || typeof(IList).IsAssignableFrom(field.FieldType)))
                            field.SetValue(c, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
                        continue;
                    }
                    string key = t.Name + "." + field.Name;
                    string values = Data(key, "values");
                    if (values != null)
                    {
                        IList given = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (string v in values.Split(','))
                            given.Add(Convert.ChangeType(v, field.FieldType.GetGenericArguments()[0], CultureInfo.InvariantCulture));
                        field.SetValue(c, given);
                        continue;
                    }
                    object current = field.GetValue(c);
                    Array array = current as Array;
                    if (array != null && array.Length > 0 && array.Rank == 1)
                    {
                        FillElements(go, c.GetType(), array, field.Name);
                        continue;
                    }
                    IList list = current as IList;
                    if (current != null && (list == null || list.Count > 0)) continue;
                    // Unity never leaves a serialized list of plain values null (values of a
                    // type it serializes: primitives, strings, enums, [Serializable] classes).
                    if (current == null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)
                        && !typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0])
                        && (field.FieldType.GetGenericArguments()[0].IsSerializable || field.FieldType.GetGenericArguments()[0].IsEnum))
                    {
                        field.SetValue(c, Activator.CreateInstance(field.FieldType));
                        continue;
                    }
                    string size = Data(key, "size");
                    object value = Make(go, c.GetType(), field.FieldType, Data(key, "name") ?? field.Name, size == null ? ArrayLength : int.Parse(size));
                    if (value == null) continue;
                    field.SetValue(c, value);
                    if (value is Object) SetState(go, key, (Object)value);
                }
            }
        }

        // The prefab data's value of that kind for a script's field ("Script.field"), or null.
        static string Data(string key, string what)
        {
            foreach (string[] line in Resources.PrefabData())
            {
                if (line[0] == key && line[1] == what) return line[2];
            }
            return null;
        }

        // Applies the prefab data on the object just made for a script's field, or on a child of
        // it: its rows (children), whether it starts active, a checkbox's start state (checked)
        // and the function it sends to the script's object when it changes (receiver).
        static void SetState(GameObject go, string key, Object made)
        {
            foreach (string[] line in Resources.PrefabData())
            {
                if (line[0] != key && !line[0].StartsWith(key + "/")) continue;
                GameObject target = made is Component ? ((Component)made).gameObject : (GameObject)made;
                if (line[0] != key) target = target.transform.Find(line[0].Substring(key.Length + 1)).gameObject;
                if (line[1] == "children")
                {
                    foreach (string child in line[2].Split(','))
                        target.transform.Find(child);
                }
                else if (line[1] == "active") target.SetActive(bool.Parse(line[2]));
                else if (line[1] == "checked") made.GetType().GetField("startsChecked").SetValue(made, bool.Parse(line[2]));
                else if (line[1] == "receiver")
                {
                    made.GetType().GetField("eventReceiver").SetValue(made, go);
                    made.GetType().GetField("functionName").SetValue(made, line[2]);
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

        // The IL of each method the type declares (constructors aside).
        static IEnumerable<byte[]> MethodBodies(Type type)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                MethodBody body = m.GetMethodBody();
                if (body != null) yield return body.GetILAsByteArray();
            }
        }

        static readonly Dictionary<Type, HashSet<FieldInfo>> s_SetByOwnCode = new Dictionary<Type, HashSet<FieldInfo>>();

        // Whether a method of the class (not its constructor: that is the field's initializer)
        // stores into the field: an stfld or stsfld whose token is that field.
        static bool SetByOwnCode(Type owner, FieldInfo field)
        {
            HashSet<FieldInfo> set;
            if (!s_SetByOwnCode.TryGetValue(owner, out set))
            {
                set = new HashSet<FieldInfo>();
                foreach (byte[] il in MethodBodies(owner))
                {
                    for (int i = 0; i + 4 < il.Length; i++)
                    {
                        if (il[i] != 0x7D && il[i] != 0x80) continue;
                        int token = BitConverter.ToInt32(il, i + 1);
                        if ((token >> 24) != 0x04) continue;
                        try
                        {
                            FieldInfo stored = owner.Module.ResolveField(token);
                            if (stored != null) set.Add(stored);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
                s_SetByOwnCode[owner] = set;
            }
            return set.Contains(field);
        }

        static readonly Dictionary<Assembly, HashSet<string>> s_Grouped = new Dictionary<Assembly, HashSet<string>>();

        // Whether the game's code shows or hides the parent of a field of that name
        // ("x.Heart.transform.parent"): in its prefab that object sits in a group of its own, so
        // the placeholder gives it one too.
        static bool HasOwnGroup(Assembly assembly, string name)
        {
            HashSet<string> names;
            if (!s_Grouped.TryGetValue(assembly, out names))
            {
                names = new HashSet<string>();
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null) continue;
                    foreach (byte[] il in MethodBodies(t))
                    {
                        // ldfld F (or a local loaded from F); callvirt get_transform; callvirt get_parent
                        Dictionary<int, FieldInfo> locals = new Dictionary<int, FieldInfo>();
                        for (int i = 0; i + 5 <= il.Length; i++)
                        {
                            FieldInfo field = null;
                            int next = -1;
                            try
                            {
                                if (il[i] == 0x7B)
                                {
                                    field = t.Module.ResolveField(BitConverter.ToInt32(il, i + 1));
                                    next = i + 5;
                                    int local = next < il.Length && il[next] >= 0x0A && il[next] <= 0x0D ? il[next] - 0x0A
                                        : next + 1 < il.Length && il[next] == 0x13 ? il[next + 1] : -1;
                                    if (local >= 0) locals[local] = field;
                                }
                                else if ((il[i] >= 0x06 && il[i] <= 0x09) || il[i] == 0x11)
                                {
                                    int local = il[i] == 0x11 ? il[i + 1] : il[i] - 0x06;
                                    if (!locals.TryGetValue(local, out field)) continue;
                                    next = il[i] == 0x11 ? i + 2 : i + 1;
                                }
                                if (field == null || next + 10 > il.Length || il[next] != 0x6F || il[next + 5] != 0x6F) continue;
                                MethodBase first = t.Module.ResolveMethod(BitConverter.ToInt32(il, next + 1));
                                MethodBase second = t.Module.ResolveMethod(BitConverter.ToInt32(il, next + 6));
                                if (first.Name == "get_transform" && second.Name == "get_parent") names.Add(field.Name);
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                    }
                }
                s_Grouped[assembly] = names;
            }
            return names.Contains(name);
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
                if (array.GetValue(i) == null) array.SetValue(MakeOne(go, owner, element, name + i), i);
            }
        }

        static object Make(GameObject go, Type owner, Type type, string name, int length)
        {
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type element = type.GetElementType();
                if (!Fillable(owner, element)) return null;
                Array array = Array.CreateInstance(element, length);
                for (int i = 0; i < length; i++)
                    array.SetValue(MakeOne(go, owner, element, name + i), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                if (!Fillable(owner, element)) return null;
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < length; i++)
                    list.Add(MakeOne(go, owner, element, name + i));
                return list;
            }
            if (!Fillable(owner, type)) return null;
            return MakeOne(go, owner, type, name);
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
        static Object MakeOne(GameObject go, Type owner, Type type, string name)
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
            GameObject target = !ReferenceEquals(existing, null) ? existing.gameObject
                : HasOwnGroup(owner.Assembly, name) ? MakeChild(MakeChild(go, name + "Group", go.m_PlaceholderDepth + 1), name, go.m_PlaceholderDepth + 1)
                : MakeChild(go, name, go.m_PlaceholderDepth + 1);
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
