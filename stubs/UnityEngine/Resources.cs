// Stand-in for Unity's Resources: loads <EngineLoop.ResourcesFolder>/<path>.<extension> as a TextAsset.
using System;
using System.IO;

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
            if (file == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return null;
            return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        // Nothing is cached here, so there is nothing to unload.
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
