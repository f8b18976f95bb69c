// Stand-in for Unity's Resources: loads <EngineLoop.ResourcesFolder>/<path>.<extension>: a .asset file (JSON: type and fields) as
// that ScriptableObject, a .prefab file (JSON, see PrefabLoader) as its cached asset root GameObject, any other file as a TextAsset.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file == null)
                return null;
            string extension = Path.GetExtension(file);
            Object asset = extension == ".asset" ? LoadAsset(file) : extension == ".prefab" ? PrefabLoader.LoadPrefab(file)
                : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return ((GameObject)asset).GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        // {"type": "<ScriptableObject class>", "fields": {"<field>": <value>, ...}}
        static Object LoadAsset(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                string typeName = doc.RootElement.GetProperty("type").GetString();
                Type type = null;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    type = type ?? a.GetType(typeName);
                ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type);
                asset.name = Path.GetFileNameWithoutExtension(file);
                if (doc.RootElement.TryGetProperty("fields", out JsonElement fields))
                {
                    foreach (JsonProperty f in fields.EnumerateObject())
                    {
                        FieldInfo field = type.GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        field.SetValue(asset, JsonSerializer.Deserialize(f.Value.GetRawText(), field.FieldType));
                    }
                }
                return asset;
            }
        }

        // Prefabs stay cached (they may be in use), so there is nothing to unload.
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_IsDone = true;
            return op;
        }

        // The file named like the last part of path, any extension; exact case first, then any case.
        static string FindFile(string path)
        {
            string root = EngineLoop.ResourcesFolder;
            if (root == null || string.IsNullOrEmpty(path))
                return null;
            string relative = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(root, Path.GetDirectoryName(relative) ?? "");
            string fileName = Path.GetFileName(relative);
            if (!Directory.Exists(dir))
                return null;
            string anyCase = null;
            foreach (string f in Directory.GetFiles(dir))
            {
                string n = Path.GetFileNameWithoutExtension(f);
                if (Path.GetExtension(f) == ".meta")
                    continue;
                if (n == fileName)
                    return f;
                if (anyCase == null && string.Equals(n, fileName, StringComparison.OrdinalIgnoreCase))
                    anyCase = f;
            }
            return anyCase;
        }
    }
}
