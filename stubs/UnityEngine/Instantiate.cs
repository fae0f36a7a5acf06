// Stand-in for Unity 4's Object.Instantiate (the engine is not available here): copies the
// hierarchy and every component's fields, pointing references inside the original hierarchy at
// their copies; Awake and OnEnable then run on the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Instantiator
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Marks a value that is not copied: the copy keeps what its constructor gave it.
        static readonly object Keep = new object();

        internal static Object Copy(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = go != null ? go : component.gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject root = CopyObject(source, null, map, sources);
            root.name = source.name + "(Clone)";
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            else
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            foreach (Component from in sources)
                CopyFields(from, (Component)map[from], map);

            Engine.ActiveChanged(root, false);
            return go != null ? (Object)root : map[component];
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject dst = new GameObject(src.name);
            dst.SetActiveRaw(src.activeSelf);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.m_Placeholder = src.m_Placeholder;
            dst.m_PlaceholderDepth = src.m_PlaceholderDepth;
            dst.transform.CopyPlacement(src.transform);
            if (!ReferenceEquals(parent, null))
            {
                dst.transform.m_Parent = parent;
                parent.m_Children.Add(dst.transform);
            }
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component copy = Engine.CreateComponent(dst, c.GetType());
                if (ReferenceEquals(copy, null)) continue;
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in src.transform.m_Children)
                CopyObject(child.gameObject, dst.transform, map, sources);
            return dst;
        }

        // Every instance field of the class chain, the engine's bookkeeping aside.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    // Private fields without SerializeField are copied here too; only fields
                    // marked NonSerialized are skipped. Unity's Instantiate copies only public or
                    // SerializeField fields, so its clone leaves other private fields at what the
                    // clone's initializers gave.
                    if ((field.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    object value = CopyValue(field.GetValue(from), map, 0);
                    if (!ReferenceEquals(value, Keep)) field.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Delegate || depth > 8) return Keep;
            Array array = value as Array;
            if (array != null)
            {
                // Multi-dimensional arrays get a shallow clone in this stub. Unity does not
                // serialize them, so its copy keeps the array the field initializer made.
                if (array.Rank != 1) return array.Clone();
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), map, depth + 1);
                    result.SetValue(ReferenceEquals(element, Keep) ? array.GetValue(i) : element, i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element = CopyValue(item, map, depth + 1);
                    list.Add(ReferenceEquals(element, Keep) ? item : element);
                }
                return list;
            }
            if (value is IEnumerable) return Keep;
            if ((type.Attributes & TypeAttributes.Serializable) != 0)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Flags))
                    {
                        object v = CopyValue(field.GetValue(value), map, depth + 1);
                        field.SetValue(copy, ReferenceEquals(v, Keep) ? field.GetValue(value) : v);
                    }
                }
                return copy;
            }
            // A reference to a class without the Serializable attribute is shared between the
            // original and the copy in this stub. Unity does not serialize such fields, so its
            // copy keeps what the field initializer gave.
            return value;
        }
    }
}
