// Stand-in for Unity's GameObject: a named node holding a Transform and components, with activity, tags and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        // A prefab asset's object (built by PrefabLoader): never live, whatever its activeSelf.
        internal bool m_IsAsset;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        // Used by Instantiate: builds the object and its Transform without registering or activating it.
        internal GameObject(string name, bool activeSelf, Transform transform)
        {
            this.name = name;
            m_ActiveSelf = activeSelf;
            m_Transform = transform;
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_IsAsset)
                    return false;
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            RefreshHierarchy();
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_Transform.Subtree())
                t.gameObject.m_ActiveSelf = state;
            RefreshHierarchy();
        }

        // Sends Awake/OnEnable/OnDisable to the scripts of this object and its children after an activity change.
        internal void RefreshHierarchy()
        {
            foreach (Transform t in m_Transform.Subtree())
            {
                GameObject go = t.gameObject;
                if (go.m_Destroyed)
                    continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        mb.RefreshLifecycle();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, true);
        }

        // live false: the component is only attached (PrefabLoader registers and activates later, if ever).
        internal Component AddComponent(Type componentType, bool live)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component type");
                return null;
            }
            if (componentType == typeof(Transform))
                return null;
            // [RequireComponent(typeof(X))] adds X first, as Unity does.
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type required = f.FieldType == typeof(Type) ? (Type)f.GetValue(a) : null;
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required, live);
                }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && live)
            {
                EngineLoop.Register(mb);
                mb.RefreshLifecycle();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed)
                    return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.m_Destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Transform t in m_Transform.Subtree())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Transform t in m_Transform.Subtree())
                if (includeInactive || t.gameObject.activeInHierarchy)
                    list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in m_Transform.Subtree())
                received |= t.gameObject.Deliver(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // Calls methodName (0 or 1 parameter, any access level) on every script of this object if it is active.
        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                    continue;
                MethodInfo m = MessageCache.FindForValue(mb.GetType(), methodName, value);
                if (m == null)
                    continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                mb.InvokeMessage(m, args);
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            int first = rooted ? 1 : 0;
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (go.name != parts[first] || !go.activeInHierarchy)
                    continue;
                if (rooted && go.m_Transform.parent != null)
                    continue;
                Transform t = go.m_Transform;
                for (int i = first + 1; i < parts.Length && t != null; i++)
                    t = t.FindChild(parts[i]);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.AllGameObjects())
                if (go.m_Tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }
    }
}
