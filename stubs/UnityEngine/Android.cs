// Stand-in for Unity 4's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable):
// there is no Java device here. Every call is recorded in AndroidJavaObject.Calls as
// "class.method(args)" and answers an empty value, or another stand-in object whose own calls are
// recorded under "class.method()". A runnable handed to runOnUiThread runs at once.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        // Every call made on the device stand-in, oldest first.
        public static readonly List<string> Calls = new List<string>();

        readonly string m_ClassName;
        readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Record("new " + className, args);
        }

        internal AndroidJavaObject(string className, bool record)
        {
            m_ClassName = className;
        }

        public string ClassName { get { return m_ClassName; } }

        static void Record(string call, object[] args)
        {
            StringBuilder sb = new StringBuilder(call).Append('(');
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (i > 0) sb.Append(", ");
                    object a = args[i];
                    AndroidJavaObject o = a as AndroidJavaObject;
                    if (a == null) sb.Append("null");
                    else if (a is string) sb.Append('"').Append(a).Append('"');
                    else if (o != null) sb.Append(o.m_ClassName);
                    else if (a is AndroidJavaRunnable) sb.Append("runnable");
                    else sb.Append(Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            sb.Append(')');
            lock (Calls) Calls.Add(sb.ToString());
        }

        T Answer<T>(string methodName)
        {
            Type type = typeof(T);
            if (type == typeof(string)) return (T)(object)string.Empty;
            if (typeof(AndroidJavaObject).IsAssignableFrom(type))
            {
                string name = m_ClassName + "." + methodName + "()";
                object stand = type == typeof(AndroidJavaClass) ? new AndroidJavaClass(name, false) : new AndroidJavaObject(name, false);
                return (T)stand;
            }
            if (type.IsArray) return (T)(object)Array.CreateInstance(type.GetElementType(), 0);
            return default(T);
        }

        static void RunRunnables(string methodName, object[] args)
        {
            if (methodName != "runOnUiThread" || args == null) return;
            foreach (object a in args)
            {
                AndroidJavaRunnable runnable = a as AndroidJavaRunnable;
                if (runnable == null) continue;
                try
                {
                    runnable();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void Call(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName, args);
            RunRunnables(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName, args);
            RunRunnables(methodName, args);
            return Answer<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName, args);
            RunRunnables(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName, args);
            return Answer<T>(methodName);
        }

        public T Get<T>(string fieldName)
        {
            object value;
            // Fields live in a dictionary on this object. Set and SetStatic store a value without
            // recording a call, and Get returns the stored value or else a placeholder, unlike
            // Unity, which reads and writes the Java field itself.
            if (m_Fields.TryGetValue(fieldName, out value)) return (T)value;
            return Answer<T>(fieldName);
        }

        public void Set<T>(string fieldName, T value)
        {
            m_Fields[fieldName] = value;
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(m_ClassName + "." + fieldName, null);
            return Get<T>(fieldName);
        }

        public void SetStatic<T>(string fieldName, T value)
        {
            Set(fieldName, value);
        }

        /// <summary>
        /// Releases nothing, unlike Unity, which frees the Java reference here; calls on the object
        /// keep working after it.
        /// </summary>
        public void Dispose()
        {
        }

        internal static void Reset()
        {
            lock (Calls) Calls.Clear();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// Takes any class name and records nothing, unlike Unity, which looks the Java class up
        /// and throws AndroidJavaException when it is not found.
        /// </summary>
        public AndroidJavaClass(string className) : base(className, false)
        {
        }

        internal AndroidJavaClass(string className, bool record) : base(className, record)
        {
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
