// Stand-in for the Unity 4 player loop (the engine is not available here): Engine runs frames
// on demand (Start, Update, invokes, coroutines, LateUpdate, end-of-frame destroys) and keeps
// the scene's objects; Time follows the frames it runs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 0.05f;

        sealed class PendingDestroy
        {
            internal Object m_Object;
            internal float m_Time;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();

        static Engine()
        {
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            lock (s_TypesByName) s_TypesByName.Clear();
        }

        // Runs one frame of the given length.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (Runs(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    LifeCycle.Call(mb, LifeCycle.Start);
                }
            }
            Coroutines.Run(Phase.Fixed);
            // FixedUpdate runs exactly once per Step here, whatever Time.fixedDeltaTime holds,
            // where Unity runs it zero or more times per frame to keep pace with its fixed time
            // step.
            CallAll(LifeCycle.FixedUpdate);
            CallAll(LifeCycle.Update);
            Invokes.Run();
            Coroutines.Run(Phase.Normal);
            CallAll(LifeCycle.LateUpdate);
            Coroutines.Run(Phase.EndOfFrame);
            ProcessDestroys();

            Input.EndFrame();
            s_Behaviours.RemoveAll(IsDestroyed);
        }

        // Runs frames of FrameTime until that much time has passed.
        public static void Run(float seconds)
        {
            double elapsed = 0.0;
            while (elapsed + 0.0001 < seconds)
            {
                Step(FrameTime);
                elapsed += FrameTime;
            }
        }

        // Sends OnApplicationPause to every running behaviour, as the phone does when the game goes
        // to the background (true) and when it comes back (false).
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!Runs(mb)) continue;
                MethodInfo method = Messages.FindMethod(mb.GetType(), "OnApplicationPause", paused, true);
                if (method != null) Messages.Call(mb, method, paused, true);
            }
        }

        // Ends the game as Unity does: OnApplicationQuit to every running behaviour, then every
        // object is destroyed (OnDisable, OnDestroy) and PlayerPrefs are written.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (Runs(mb)) LifeCycle.Call(mb, "OnApplicationQuit");
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && ReferenceEquals(go.transform.parent, null)) DestroyNow(go);
            }
            PlayerPrefs.Save();
        }

        // Destroys every object and clears the engine's state, for tests.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && ReferenceEquals(go.transform.parent, null)) DestroyNow(go);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroys.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Resources.Reset();
            Application.Reset();
            Screen.Reset();
            AndroidJavaObject.Reset();
            PlayerPrefs.Reload();
        }

        static bool IsDestroyed(MonoBehaviour mb)
        {
            return mb.m_Destroyed;
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_OnEnableCalled;
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (Runs(mb) && mb.m_Started) LifeCycle.Call(mb, method);
            }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static List<GameObject> AllGameObjects()
        {
            return s_Objects;
        }

        // Awake once, then OnEnable if enabled; only on an object active in the scene.
        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                LifeCycle.Call(mb, LifeCycle.Awake);
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                LifeCycle.Call(mb, LifeCycle.OnEnable);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            LifeCycle.Call(mb, LifeCycle.OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (ReferenceEquals(mb.m_GameObject, null) || mb.m_Destroyed) return;
            if (mb.enabled) Awaken(mb);
            else Disable(mb);
        }

        // Called after a change of activeSelf or of parent.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go);
            else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) Awaken(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Disable(mb);
                Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add '" + type.Name + "' to " + go.name);
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && ReferenceEquals(go.FindComponent(needed), null)) AddComponent(go, needed);
                }
            }
            Component c = CreateComponent(go, type);
            if (ReferenceEquals(c, null)) return null;
            if (go.m_Placeholder) Placeholders.Fill(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Awaken(mb);
            return c;
        }

        // Attaches a new component with no life-cycle call.
        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            return c;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            PendingDestroy p = new PendingDestroy();
            p.m_Object = obj;
            p.m_Time = Time.time + t;
            s_PendingDestroys.Add(p);
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroys.Count == 0) return;
            foreach (PendingDestroy p in s_PendingDestroys.ToArray())
            {
                if (Time.time + 0.0001f < p.m_Time) continue;
                s_PendingDestroys.Remove(p);
                DestroyNow(p.m_Object);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c == null)
            {
                obj.m_Destroyed = true;
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the game object instead.");
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                if (mb.m_Awoken) LifeCycle.Call(mb, LifeCycle.OnDestroy);
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c.m_Destroyed = true;
            if (!ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go);
            CallOnDestroy(go);
            MarkDestroyed(go);
            Transform parent = go.transform.m_Parent;
            if (!ReferenceEquals(parent, null)) parent.m_Children.Remove(go.transform);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (mb.m_Awoken) LifeCycle.Call(mb, LifeCycle.OnDestroy);
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
                MarkDestroyed(child.gameObject);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                }
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in s_Objects)
                {
                    if (go.name == name && go.activeInHierarchy) return go;
                }
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in s_Objects)
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = !ReferenceEquals(t, null) && t.name == parts[i];
                }
                if (match && fromRoot) match = ReferenceEquals(t.parent, null);
                if (match) return go;
            }
            return null;
        }

        // Objects of that type on active objects in the scene.
        internal static List<Object> FindSceneObjects(Type type, bool all)
        {
            List<Object> found = new List<Object>();
            bool wantsObjects = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in s_Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (wantsObjects)
                {
                    found.Add(go);
                    if (!all) return found;
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    found.Add(c);
                    if (!all) return found;
                }
            }
            return found;
        }

        // A component of that type on a live scene object built by code (not from a placeholder).
        internal static Component FindStrictInstance(Type type)
        {
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Placeholder || go.isAsset || go.m_Destroyed) continue;
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        // A type by name (or full name) in any loaded assembly; components first.
        internal static Type FindType(string name)
        {
            lock (s_TypesByName)
            {
                Type cached;
                if (s_TypesByName.TryGetValue(name, out cached)) return cached;
            }
            Type found = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || (t.Name != name && t.FullName != name)) continue;
                    if (found == null || (!typeof(Component).IsAssignableFrom(found) && typeof(Component).IsAssignableFrom(t)))
                        found = t;
                }
            }
            lock (s_TypesByName) s_TypesByName[name] = found;
            return found;
        }
    }

    // The life-cycle messages, looked up once per type (they are usually private).
    internal static class LifeCycle
    {
        internal const string Awake = "Awake";
        internal const string OnEnable = "OnEnable";
        internal const string Start = "Start";
        internal const string FixedUpdate = "FixedUpdate";
        internal const string Update = "Update";
        internal const string LateUpdate = "LateUpdate";
        internal const string OnDisable = "OnDisable";
        internal const string OnDestroy = "OnDestroy";

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo method = Find(mb.GetType(), name);
            if (method != null) Messages.Call(mb, method, null, false);
        }

        static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Cache[type] = methods;
            }
            MethodInfo method;
            if (!methods.TryGetValue(name, out method))
            {
                method = Messages.FindMethod(type, name, null, false);
                if (method != null && method.GetParameters().Length != 0) method = null;
                methods[name] = method;
            }
            return method;
        }
    }

    public static class Time
    {
        // Kept in double so that many short frames add up without drift.
        static double s_Time;
        static double s_RealtimeSinceStartup;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        /// <summary>
        /// During FixedUpdate this still gives the frame's scaled length in this stub, where Unity
        /// returns fixedDeltaTime when read from inside FixedUpdate.
        /// </summary>
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Grows only by the frame lengths handed to Step in this stub, so it stands still between
        /// frames, where Unity reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_RealtimeSinceStartup; } }
        /// <summary>
        /// Always equal to time in this stub, where Unity counts from the latest level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return (float)s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * timeScale;
            s_Time += (double)dt * timeScale;
            s_RealtimeSinceStartup += dt;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = 0.0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_RealtimeSinceStartup = 0.0;
            s_FrameCount = 0;
            timeScale = 1f;
        }
    }
}
