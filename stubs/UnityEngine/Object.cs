// Stand-in for Unity's UnityEngine.Object: base of every engine object; a destroyed one compares == null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        int m_InstanceID = --s_NextInstanceID;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        // Instantiate of an object that is neither a GameObject nor a component: a field-by-field copy.
        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = --s_NextInstanceID;
            copy.m_Destroyed = false;
            copy.name = name + "(Clone)";
            return copy;
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNullOrDestroyed(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNullOrDestroyed(x);
            bool yNull = IsNullOrDestroyed(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNullOrDestroyed(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        // Destroy: done at the end of the current frame, or after t seconds of game time.
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNullOrDestroyed(obj))
                return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNullOrDestroyed(obj))
                return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNullOrDestroyed(target))
                return;
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
                go = c.gameObject;
            // Registers the root of the target's hierarchy, so a child object or one of its
            // components keeps the whole tree across scene loads; Unity applies DontDestroyOnLoad
            // only to root objects and components on them, and warns for others.
            if (go != null)
                EngineLoop.s_DontDestroy.Add(go.transform.root.gameObject);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, true, position, rotation);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindLive(type))
                return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(EngineLoop.FindLive(type)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineLoop.FindLive(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }
    }
}
