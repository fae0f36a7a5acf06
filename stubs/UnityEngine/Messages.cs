// Stand-in for Unity 4's message calls (SendMessage, BroadcastMessage, SendMessageUpwards and the
// by-name calls of Invoke and StartCoroutine): the engine is not available here, so methods are
// found by reflection, private ones included, and an exception a script throws is logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Resolves a message name by reflection over the behaviour's classes up to MonoBehaviour and
    /// caches the candidates per type and name. With a value it takes the first one-parameter
    /// method that accepts the value, else a parameterless one; without a value it falls back to
    /// any candidate. Send, Broadcast and Upwards deliver to the object, to its whole subtree, or
    /// to it and each ancestor. Deliver skips a destroyed or inactive object and walks copied
    /// component and child lists, so receivers may change them meanwhile.
    /// </summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // The methods of that name with no or one parameter, the most derived class first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                s_Cache[type] = byName;
            }
            MethodInfo[] methods;
            if (name == null) return new MethodInfo[0];
            if (byName.TryGetValue(name, out methods)) return methods;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                }
            }
            methods = list.ToArray();
            byName[name] = methods;
            return methods;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
        {
            MethodInfo[] methods = Candidates(type, name);
            if (hasValue)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && Accepts(ps[0].ParameterType, value)) return m;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0) return m;
            }
            if (!hasValue)
            {
                foreach (MethodInfo m in methods)
                    return m;
            }
            return null;
        }

        static bool Accepts(Type parameter, object value)
        {
            if (value == null) return !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null;
            return parameter.IsInstanceOfType(value);
        }

        // Calls the method; an enumerator it returns runs as a coroutine of that behaviour.
        internal static void Call(MonoBehaviour target, MethodInfo method, object value, bool hasValue)
        {
            object[] args = null;
            ParameterInfo[] ps = method.GetParameters();
            if (ps.Length == 1)
            {
                object arg = value;
                if (!hasValue && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
                args = new object[] { arg };
            }
            object result;
            try
            {
                result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null) Coroutines.Start(target, routine, method.Name);
        }

        // Calls every behaviour of the object that has the method; true if one had it.
        static bool Deliver(GameObject go, string name, object value, bool hasValue)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo method = FindMethod(mb.GetType(), name, value, hasValue);
                if (method == null) continue;
                received = true;
                Call(mb, method, value, hasValue);
            }
            return received;
        }

        static void NoReceiver(GameObject go, string name, SendMessageOptions options)
        {
            if (options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Deliver(go, name, value, hasValue)) NoReceiver(go, name, options);
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!BroadcastTree(go, name, value, hasValue)) NoReceiver(go, name, options);
        }

        static bool BroadcastTree(GameObject go, string name, object value, bool hasValue)
        {
            bool received = Deliver(go, name, value, hasValue);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (BroadcastTree(child.gameObject, name, value, hasValue)) received = true;
            }
            return received;
        }

        internal static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent)
            {
                if (Deliver(t.gameObject, name, value, hasValue)) received = true;
            }
            if (!received) NoReceiver(go, name, options);
        }
    }
}
