// Stand-in for Unity 4's UnityEngine.GameObject (the engine is not available here): components,
// active state with its life-cycle calls, messages, and GameObject.Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        Transform m_Transform;
        bool m_ActiveSelf = true;
        int m_Layer;
        string m_Tag = "Untagged";
        string m_Name;

        // A prefab asset (from Resources or a bundle): not in the scene, no life cycle.
        internal bool m_IsAsset;
        // Content nobody wrote (a placeholder prefab and whatever is copied or made from it).
        internal bool m_Placeholder;
        internal int m_PlaceholderDepth;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        internal override string NameOf() { return m_Name; }
        internal override void SetNameOf(string value) { m_Name = value; }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }

        public int layer
        {
            get { return m_Layer; }
            // Any value is kept in this stub, where Unity logs an error for a layer outside 0 to
            // 31.
            set { m_Layer = value; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted in this stub, where Unity throws for a tag that is not
            // defined in the tag manager.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform parent = m_Transform.parent;
                if (ReferenceEquals(parent, null)) return !m_IsAsset;
                return parent.gameObject.activeInHierarchy;
            }
        }

        // Active by its own flag and its parents', whether or not it is in the scene.
        internal bool activeChain
        {
            get
            {
                if (!m_ActiveSelf) return false;
                Transform parent = m_Transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeChain;
            }
        }

        internal bool isAsset
        {
            get
            {
                Transform parent = m_Transform.parent;
                return ReferenceEquals(parent, null) ? m_IsAsset : parent.gameObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        // Sets the flag alone, for copies being built.
        internal void SetActiveRaw(bool value)
        {
            m_ActiveSelf = value;
        }

        [Obsolete("Use activeSelf, activeInHierarchy and SetActive")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        // Unity 4 shortcut properties.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.AddComponent(this, typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public Component AddComponent(string className)
        {
            Type type = Engine.FindType(className);
            if (type == null)
            {
                Debug.LogError("AddComponent: no script named '" + className + "'");
                return null;
            }
            return Engine.AddComponent(this, type);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // On a placeholder object a missing component is created and returned in this stub,
            // where Unity returns null.
            if (ReferenceEquals(c, null) && m_Placeholder) return Placeholders.AddMissing(this, type);
            return c;
        }

        // The strict lookup, without the placeholder rule.
        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            }
            // On a placeholder object a missing component whose type is found by name is created
            // in this stub, where Unity returns null.
            if (m_Placeholder)
            {
                Type t = Engine.FindType(type);
                if (t != null) return Placeholders.AddMissing(this, t);
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                T t = c as T;
                if (!ReferenceEquals(t, null)) list.Add(t);
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        // Depth first, this object first, active objects only (Unity 4).
        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, false, true, found);
            if (found.Count > 0) return found[0];
            // A placeholder object gets the missing component created here, where Unity returns
            // null when nothing in the hierarchy matches.
            if (m_Placeholder) return Placeholders.AddMissing(this, type);
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, false, found);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)found[i];
            return result;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, false, found);
            return found.ToArray();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.parent)
            {
                if (!t.gameObject.activeChain) continue;
                foreach (Component c in t.gameObject.m_Components)
                {
                    T found = c as T;
                    if (!ReferenceEquals(found, null)) return found;
                }
            }
            return null;
        }

        void CollectInChildren(Type type, bool includeInactive, bool firstOnly, List<Component> found)
        {
            if (!includeInactive && !activeChain) return;
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, firstOnly, found);
                if (firstOnly && found.Count > 0) return;
            }
        }

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, true, options);
        }

        public void BroadcastMessage(string methodName)
        {
            Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            Messages.Broadcast(this, methodName, null, false, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Messages.Broadcast(this, methodName, parameter, true, options);
        }

        public void SendMessageUpwards(string methodName)
        {
            Messages.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            Messages.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            Messages.Upwards(this, methodName, null, false, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            Messages.Upwards(this, methodName, value, true, options);
        }

        // By name, or by path "a/b/c" (a leading '/' means from a root); active objects only.
        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined yields an empty array in this stub, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            }
            return list.ToArray();
        }
    }
}
