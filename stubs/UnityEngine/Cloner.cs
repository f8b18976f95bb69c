// Stand-in for Unity's Instantiate copy: clones a GameObject hierarchy field by field, pointing references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).gameObject;
            if (source == null)
                return original.CloneShallow();

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> components = new List<KeyValuePair<Component, Component>>();
            GameObject root = CreateStructure(source, null, map, components);
            foreach (KeyValuePair<Component, Component> pair in components)
                CopyFields(pair.Key, pair.Value, map);

            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            rt.localPosition = place ? position : source.transform.position;
            rt.localRotation = place ? rotation : source.transform.rotation;

            foreach (Transform t in rt.Subtree())
            {
                EngineLoop.Register(t.gameObject);
                foreach (Component c in t.gameObject.m_Components)
                    if (c is MonoBehaviour)
                        EngineLoop.Register((MonoBehaviour)c);
            }
            root.RefreshHierarchy();
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CreateStructure(GameObject source, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> components)
        {
            Transform st = source.transform;
            Transform t = new Transform();
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            GameObject go = new GameObject(source.name, source.activeSelf, t);
            go.layer = source.layer;
            go.tag = source.tag;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            map[st] = t;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Create(c.GetType());
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                components.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_Children)
                CreateStructure(child.gameObject, t, map, components);
            return go;
        }

        // A fresh instance: the constructor runs (field initializers) where there is a parameterless one.
        internal static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            copy.hideFlags = source.hideFlags;
            Behaviour b = source as Behaviour;
            if (b != null)
                ((Behaviour)copy).SetEnabledSilently(b.enabled);
            // Every field the script's own classes declare is copied, private unsaved ones
            // included, while Unity's Instantiate copies only saved fields and leaves the rest as
            // the constructor made them.
            for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                CopyDeclaredFields(t, source, copy, map);
        }

        // The engine's own bookkeeping (object, component, lifecycle) is set up fresh, not copied.
        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(Object) || t == typeof(object);
        }

        // A [Serializable] class keeps only the fields Unity saves (public or [SerializeField], not
        // [NonSerialized]); its other fields stay as its constructor made them.
        static void CopyDeclaredFields(Type t, object source, object copy, Dictionary<object, object> map, bool savedOnly = false)
        {
            foreach (FieldInfo f in DeclaredFields(t))
            {
                // Unity never saves delegates: the clone keeps what its constructor gave it.
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    continue;
                if (savedOnly && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                    continue;
                f.SetValue(copy, CloneValue(f.GetValue(source), map));
            }
        }

        static FieldInfo[] DeclaredFields(Type t)
        {
            lock (s_Fields)
            {
                FieldInfo[] fields;
                if (!s_Fields.TryGetValue(t, out fields))
                {
                    fields = t.GetFields(Fields);
                    s_Fields[t] = fields;
                }
                return fields;
            }
        }

        // Engine objects of the cloned hierarchy map to their clones; arrays, List<T>, [Serializable] classes
        // and structs holding references are copied with their contents; anything else is shared.
        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object done;
            if (value is Object)
                return map.TryGetValue(value, out done) ? done : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
                return value;
            if (map.TryGetValue(value, out done))
                return done;

            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                    return array.Clone();
                Array a = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = a;
                for (int i = 0; i < array.Length; i++)
                    a.SetValue(CloneValue(array.GetValue(i), map), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                    list.Add(CloneValue(item, map));
                return list;
            }
            if (type.IsValueType || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly))
            {
                if (type.IsValueType && !HoldsReferences(type))
                    return value;
                object copy = type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : Create(type);
                // A [Serializable] object reached twice is copied once and stays shared in the
                // clone, while Unity's serializer stores such classes inline, so its clone gets
                // two separate copies.
                if (!type.IsValueType)
                    map[value] = copy;
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    CopyDeclaredFields(t, value, copy, map, !type.IsValueType);
                return copy;
            }
            // Values Unity does not save, such as a Dictionary, are shared with the original here,
            // whereas a Unity clone gets whatever its field initializer makes.
            return value;
        }

        static readonly Dictionary<Type, bool> s_HoldsReferences = new Dictionary<Type, bool>();

        static bool HoldsReferences(Type type)
        {
            lock (s_HoldsReferences)
            {
                bool holds;
                if (s_HoldsReferences.TryGetValue(type, out holds))
                    return holds;
                holds = false;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != type && !HoldsReferences(ft))))
                        holds = true;
                }
                s_HoldsReferences[type] = holds;
                return holds;
            }
        }
    }
}
