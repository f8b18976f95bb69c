// Stand-in for Unity's prefab and scene deserialization: builds object trees from the JSON .prefab and scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // Object node: {"name", "active", "tag", "layer", "position": [x,y,z], "rotation": [x,y,z] (Euler angles), "components": [{"type", "enabled",
    // "fields": {...}}], "children": [...]}. A prefab file is one node; a scene file is {"objects": [node, ...]}.
    internal sealed class PrefabLoader
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        readonly bool m_Scene;
        readonly List<GameObject> m_Roots = new List<GameObject>();
        readonly List<KeyValuePair<Component, JsonElement>> m_Pending = new List<KeyValuePair<Component, JsonElement>>();

        PrefabLoader(bool scene)
        {
            m_Scene = scene;
        }

        internal static void Clear()
        {
            s_Prefabs.Clear();
        }

        // The asset root of a .prefab file: built once per file, never registered nor live.
        internal static GameObject LoadPrefab(string file)
        {
            GameObject root;
            if (s_Prefabs.TryGetValue(file, out root))
                return root;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                PrefabLoader loader = new PrefabLoader(false);
                root = loader.Build(doc.RootElement, null, Path.GetFileNameWithoutExtension(file));
                s_Prefabs[file] = root; // before the fields, so a prefab may refer to itself
                loader.SetPendingFields();
            }
            return root;
        }

        // Builds <ScenesFolder>/<name>.json (exact name first, then any case), then registers its objects and
        // activates its roots in file order (Awake and OnEnable now, Start next frame).
        internal static void LoadScene(string name)
        {
            string folder = EngineLoop.ScenesFolder;
            string file = folder == null ? null : Path.Combine(folder, name + ".json");
            if (file != null && !File.Exists(file))
            {
                file = null;
                if (Directory.Exists(folder))
                    foreach (string f in Directory.GetFiles(folder, "*.json"))
                        if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                            file = f;
            }
            if (file == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            PrefabLoader loader = new PrefabLoader(true);
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonElement node in doc.RootElement.GetProperty("objects").EnumerateArray())
                    loader.Build(node, null, "GameObject");
                loader.SetPendingFields();
            }
            foreach (GameObject root in loader.m_Roots)
                foreach (Transform t in root.transform.Subtree())
                {
                    t.gameObject.m_IsAsset = false;
                    EngineLoop.Register(t.gameObject);
                    foreach (Component c in t.gameObject.m_Components)
                        if (c is MonoBehaviour)
                            EngineLoop.Register((MonoBehaviour)c);
                }
            foreach (GameObject root in loader.m_Roots)
                if (!root.m_Destroyed)
                    root.RefreshHierarchy();
        }

        static GameObject NewObject(string name, bool active, Transform parent)
        {
            GameObject go = new GameObject(name, active, new Transform());
            go.m_IsAsset = true;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            return go;
        }

        GameObject Build(JsonElement node, Transform parent, string defaultName)
        {
            JsonElement v;
            bool active = !node.TryGetProperty("active", out v) || v.GetBoolean();
            GameObject go = NewObject(node.TryGetProperty("name", out v) ? v.GetString() : defaultName, active, parent);
            if (parent == null)
                m_Roots.Add(go);
            if (node.TryGetProperty("tag", out v))
                go.tag = v.GetString();
            if (node.TryGetProperty("layer", out v))
                go.layer = v.GetInt32();
            if (node.TryGetProperty("position", out v))
                go.transform.localPosition = new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            if (node.TryGetProperty("rotation", out v))
                go.transform.localRotation = Quaternion.Euler(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            if (node.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    // Transform entries are skipped because every object already has one. A node's
                    // position and rotation are read above but its scale never is, so scale keeps
                    // whatever the new Transform starts with; a Unity prefab stores scale too.
                    if (type == typeof(Transform))
                        continue;
                    Component comp = type == null || !typeof(Component).IsAssignableFrom(type) ? null : go.AddComponent(type, false);
                    if (comp == null)
                    {
                        Debug.LogError("Unknown component type '" + typeName + "' on " + go.name);
                        continue;
                    }
                    JsonElement e;
                    if (c.TryGetProperty("enabled", out e) && !e.GetBoolean())
                    {
                        if (comp is Behaviour)
                            ((Behaviour)comp).SetEnabledSilently(false);
                        else
                            comp.GetType().GetProperty("enabled")?.SetValue(comp, false);
                    }
                    m_Pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            if (node.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray())
                    Build(child, go.transform, "GameObject");
            return go;
        }

        // Once every object of the file exists, so that references resolve.
        void SetPendingFields()
        {
            foreach (KeyValuePair<Component, JsonElement> p in m_Pending)
            {
                HashSet<string> set = new HashSet<string>();
                JsonElement fields;
                if (p.Value.TryGetProperty("fields", out fields))
                    foreach (JsonProperty f in fields.EnumerateObject())
                    {
                        SetMember(p.Key, f.Name, f.Value);
                        set.Add(f.Name);
                    }
                FillUnset(p.Key, set);
            }
        }

        void SetMember(object target, string name, JsonElement value)
        {
            try
            {
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, Declared);
                    if (f != null)
                    {
                        f.SetValue(target, Convert(value, f.FieldType));
                        return;
                    }
                }
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    PropertyInfo p = t.GetProperty(name, Declared);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(target, Convert(value, p.PropertyType));
                        return;
                    }
                }
                Debug.LogError(target.GetType().FullName + " has no field '" + name + "'");
            }
            catch (Exception e)
            {
                Debug.LogError("Field '" + name + "' of " + target.GetType().FullName + ": " + e.Message);
            }
        }

        object Convert(JsonElement v, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.Array:
                    Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    IList list = t.IsArray ? Array.CreateInstance(element, v.GetArrayLength()) : (IList)Activator.CreateInstance(t);
                    int i = 0;
                    foreach (JsonElement item in v.EnumerateArray())
                    {
                        if (t.IsArray)
                            list[i++] = Convert(item, element);
                        else
                            list.Add(Convert(item, element));
                    }
                    return list;
                case JsonValueKind.Object:
                    JsonElement path;
                    // A reference is an object of the one string "ref" or "prefab" (a class may have a field of that name).
                    if (v.TryGetProperty("ref", out path) && path.ValueKind == JsonValueKind.String)
                        return Resolve(FindRef(path.GetString()), t, path.GetString());
                    if (v.TryGetProperty("prefab", out path) && path.ValueKind == JsonValueKind.String)
                        return Resolve(LoadPrefabPath(path.GetString()), t, path.GetString());
                    object o = t.IsValueType ? Activator.CreateInstance(t) : Cloner.Create(t);
                    foreach (JsonProperty f in v.EnumerateObject())
                        SetMember(o, f.Name, f.Value);
                    return o;
                case JsonValueKind.String:
                    string s = v.GetString();
                    // A string given for a texture, sound or other asset type yields a blank
                    // placeholder named by that string and loads no asset data, whereas Unity's
                    // deserializer links the real asset.
                    if (IsArt(t))
                        return Placeholder(t, s);
                    return t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    return t.IsEnum ? Enum.ToObject(t, v.GetInt64()) : System.Convert.ChangeType(v.GetDecimal(), t, CultureInfo.InvariantCulture);
                default:
                    return System.Convert.ChangeType(v.GetBoolean(), t, CultureInfo.InvariantCulture);
            }
        }

        // Prefab: "" is the root, "a/b" a path below it. Scene: "Root/a/b", starting with a root object's name.
        GameObject FindRef(string path)
        {
            if (!m_Scene)
                return path == "" ? m_Roots[0] : m_Roots[0].transform.Find(path)?.gameObject;
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in m_Roots)
                if (root.name == rootName)
                {
                    Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (t != null)
                        return t.gameObject;
                }
            return null;
        }

        // The Resources path of a prefab; a leading "Resources/" is allowed.
        static GameObject LoadPrefabPath(string path)
        {
            if (path.StartsWith("Resources/"))
                path = path.Substring("Resources/".Length);
            return Resources.Load(path, typeof(GameObject)) as GameObject;
        }

        static object Resolve(GameObject go, Type t, string path)
        {
            object found = go == null ? null : t.IsAssignableFrom(typeof(GameObject)) ? go
                : typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
            if (found == null)
                Debug.LogError("Reference '" + path + "' has no " + t.Name);
            return found;
        }

        // A non-component engine object (texture, sound, material...): a blank placeholder of that type.
        static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)
                && t != typeof(Object) && t != typeof(ScriptableObject) && !t.IsAbstract;
        }

        // Built with its smallest constructor, given zeros, nulls and empty arrays.
        static Object Placeholder(Type t, string name)
        {
            ConstructorInfo best = null;
            foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (best == null || c.GetParameters().Length < best.GetParameters().Length)
                    best = c;
            if (best == null)
                return null;
            ParameterInfo[] ps = best.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                args[i] = pt.IsArray ? Array.CreateInstance(pt.GetElementType(), 0) : pt.IsValueType ? Activator.CreateInstance(pt) : null;
            }
            Object o = (Object)best.Invoke(args);
            o.name = name;
            return o;
        }

        static bool IsEngine(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return a == "UnityEngine" || a == "Plugins";
        }

        // Serializable fields declared in the game's own classes that the file left unset, as a wired prefab
        // would have them: engine and plugin components on blank children, art as placeholders, empty lists.
        static void FillUnset(Component c, HashSet<string> set)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                if (t.Assembly.GetName().Name != "Game")
                    continue;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (set.Contains(f.Name) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    Type ft = f.FieldType;
                    object value = null;
                    // Unity leaves an unassigned object reference null. Here the field gets a new
                    // child object named after the field, placed under the component's object, so
                    // in a scene it is registered and activated along with the file's own objects.
                    if (ft == typeof(GameObject))
                        value = NewObject(f.Name, true, c.transform);
                    else if (typeof(Component).IsAssignableFrom(ft) && IsEngine(ft) && !ft.IsAbstract
                        && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))
                    {
                        GameObject child = NewObject(f.Name, true, c.transform);
                        value = ft == typeof(Transform) ? child.transform : child.AddComponent(ft, false);
                    }
                    else if (IsArt(ft) && IsEngine(ft))
                        value = Placeholder(ft, f.Name);
                    else if (ft.IsSZArray)
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        value = Activator.CreateInstance(ft);
                    if (value != null)
                        f.SetValue(c, value);
                }
            }
        }

        // By full name in the loaded assemblies and those they reference; a bare name also as UnityEngine.<name>.
        static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found))
                return found;
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (found == null && queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                if (!seen.Add(a.FullName))
                    continue;
                found = a.GetType(name) ?? (a.GetName().Name == "UnityEngine" ? a.GetType("UnityEngine." + name) : null);
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                    if (!seen.Contains(r.FullName))
                    {
                        try { queue.Enqueue(Assembly.Load(r)); } catch (IOException) { }
                    }
            }
            s_Types[name] = found;
            return found;
        }
    }
}
