// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton<T>: a MonoBehaviour singleton whose Instance creates its object on first use.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_Instance;
        static bool s_Destroyed;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                    if (s_Instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        s_Instance = go.AddComponent<T>();
                    }
                    s_Destroyed = false;
                }
                return s_Instance;
            }
        }

        // True once the singleton's object has been destroyed.
        public static bool IsDestroyed
        {
            get { return s_Destroyed; }
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
                s_Destroyed = true;
            }
        }
    }
}
