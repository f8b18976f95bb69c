// Stand-in for Unity's script message lookup: finds a script's Awake/Update/... or SendMessage target by name, private ones too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class MessageCache
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo[]> s_ByName = new Dictionary<(Type, string), MethodInfo[]>();

        // All instance methods with that name on the script class and its bases up to MonoBehaviour, most derived first.
        static MethodInfo[] All(Type type, string name)
        {
            lock (s_ByName)
            {
                MethodInfo[] found;
                if (s_ByName.TryGetValue((type, name), out found))
                    return found;
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                            list.Add(m);
                found = list.ToArray();
                s_ByName[(type, name)] = found;
                return found;
            }
        }

        // A method taking no parameter (Unity's messages, Invoke).
        public static MethodInfo Find(Type type, string name)
        {
            foreach (MethodInfo m in All(type, name))
                if (m.GetParameters().Length == 0)
                    return m;
            return null;
        }

        // SendMessage/StartCoroutine(name, value): a one-parameter method accepting the value, else a no-parameter one.
        public static MethodInfo FindForValue(Type type, string name, object value)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in All(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (none == null)
                        none = m;
                    continue;
                }
                Type p = ps[0].ParameterType;
                if (value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value))
                    return m;
            }
            return none;
        }
    }
}
