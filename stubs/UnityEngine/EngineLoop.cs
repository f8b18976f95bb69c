// Stand-in for Unity's player loop (no public Unity API): runs frames, holds the world, does the end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class PendingInvoke
        {
            public readonly MonoBehaviour owner;
            public readonly MethodInfo method;
            public double time;
            public readonly float repeatRate;

            public PendingInvoke(MonoBehaviour owner, MethodInfo method, double time, float repeatRate)
            {
                this.owner = owner;
                this.method = method;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }

        sealed class PendingDestroy
        {
            public Object target;
            public double time;
        }

        sealed class PendingLoad
        {
            public string levelName;
            public bool additive;
            public AsyncOperation operation;
        }

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        static readonly List<PendingLoad> s_Loads = new List<PendingLoad>();
        internal static readonly List<WWW> s_Requests = new List<WWW>();
        internal static readonly HashSet<GameObject> s_DontDestroy = new HashSet<GameObject>();
        internal static bool s_InStep;
        internal static bool s_InEndOfFrame;
        static string s_ResourcesFolder;
        static string s_ScenesFolder;

        // True while a WWW request is still on its way (the start program waits for none to be pending).
        public static bool HasPendingRequests
        {
            get { return s_Requests.Exists(w => !w.isDone); }
        }

        // Set by Application.Quit; RunFor and RunUntil stop when it is set.
        public static bool quitRequested { get; internal set; }

        // The folder Resources.Load reads: by default the first Lanlara/Resources found above the
        // current directory or the program's directory.
        public static string ResourcesFolder
        {
            get
            {
                if (s_ResourcesFolder == null)
                    s_ResourcesFolder = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory);
                return s_ResourcesFolder;
            }
            set { s_ResourcesFolder = value; }
        }

        // The folder Application.LoadLevel reads <name>.json from: by default the Scenes folder beside ResourcesFolder.
        public static string ScenesFolder
        {
            get
            {
                if (s_ScenesFolder == null && ResourcesFolder != null)
                    return Path.GetFullPath(Path.Combine(ResourcesFolder, "..", "Scenes"));
                return s_ScenesFolder;
            }
            set { s_ScenesFolder = value; }
        }

        // The world's root objects that are not destroyed (active or not), in creation order.
        public static IEnumerable<GameObject> RootObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                    yield return go;
        }

        // The device key goes down for the next frame run by Step (Input.GetKeyDown is true during it), then up.
        public static void PressKey(KeyCode key)
        {
            Input.s_Pressed.Add(key);
        }

        static string FindUp(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Lanlara", "Resources");
                if (Directory.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        // One frame: Time, pending level loads, Start, FixedUpdate, the 2D physics step, Update, coroutines, Invokes, LateUpdate,
        // WaitForEndOfFrame coroutines, then the destroys of the frame.
        public static void Step(float deltaTime = 1f / 30f)
        {
            // Each unfinished WWW request is waited on here, up to 30 seconds each, so the frame
            // does not begin until the requests are done; in Unity a request goes on in the
            // background while frames keep running.
            WaitForRequests();
            Time.Advance(deltaTime);
            Input.BeginFrame();
            s_InStep = true;
            try
            {
                RunLoads();
                RunStarts();
                // This message runs exactly once per Step, whatever deltaTime is, whereas Unity
                // runs FixedUpdate zero or more times per frame to keep to its fixed timestep.
                RunFrameMessage(0);
                Physics2D.Simulate();
                RunFrameMessage(1);
                ResumeCoroutines(false);
                RunInvokes();
                RunFrameMessage(2);
                s_InEndOfFrame = true;
                ResumeCoroutines(true);
                s_InEndOfFrame = false;
                RunDestroys();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally
            {
                s_InStep = false;
                s_InEndOfFrame = false;
                Input.s_Down.Clear();
            }
        }

        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
                Step(deltaTime);
        }

        public static void RunFor(float seconds, float deltaTime = 1f / 30f)
        {
            RunUntil(() => false, seconds, deltaTime);
        }

        // Runs frames until the condition holds (true) or maxSeconds of frame time went by (false).
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float deltaTime = 1f / 30f)
        {
            if (condition())
                return true;
            double elapsed = 0;
            while (elapsed + 1e-6 < maxSeconds && !quitRequested)
            {
                Step(deltaTime);
                elapsed += deltaTime;
                if (condition())
                    return true;
            }
            return false;
        }

        // An empty world: every object destroyed (OnDisable and OnDestroy sent), Time, Random and the quit flag reset.
        public static void Reset()
        {
            // Coroutines end without resuming whoever waits on them.
            foreach (Coroutine c in s_Coroutines)
                c.m_Done = true;
            foreach (GameObject go in s_GameObjects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        SendDisable(mb);
                    if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
                        mb.CallMessage("OnDestroy");
                }
            foreach (GameObject go in s_GameObjects.ToArray())
                MarkDestroyed(go);
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Loads.Clear();
            s_Requests.Clear();
            s_DontDestroy.Clear();
            s_InStep = false;
            s_InEndOfFrame = false;
            quitRequested = false;
            Input.s_Pressed.Clear();
            Input.s_Down.Clear();
            PrefabLoader.Clear();
            Physics2D.Reset();
            Time.Reset();
            Random.Reset();
            Application.Reset();
            PlayerPrefs.Forget();
        }

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void Register(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        internal static List<GameObject> AllGameObjects()
        {
            return s_GameObjects;
        }

        // Live objects of a type (GameObjects or components) on active GameObjects, in creation order.
        internal static IEnumerable<Object> FindLive(Type type)
        {
            bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    continue;
                if (wantsGameObject)
                    yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        yield return c;
            }
        }

        static void WaitForRequests()
        {
            foreach (WWW w in s_Requests.ToArray())
                w.WaitUntilDone(TimeSpan.FromSeconds(30));
            s_Requests.RemoveAll(w => w.isDone);
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_Live)
                        continue;
                    mb.m_Started = true;
                    mb.CallMessage("Start");
                }
            }
        }

        static void RunFrameMessage(int which)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                    mb.RunFrameMessage(which);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.IsReady(endOfFrame))
                    c.Resume();
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in s_Invokes.ToArray())
            {
                if (i.owner.m_Destroyed)
                {
                    s_Invokes.Remove(i);
                    continue;
                }
                if (i.time > Time.s_Time + 1e-5 || !s_Invokes.Contains(i))
                    continue;
                if (i.repeatRate > 0f)
                    i.time += i.repeatRate;
                else
                    s_Invokes.Remove(i);
                i.owner.InvokeMessage(i.method, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new PendingDestroy { target = obj, time = Time.s_Time + t });
        }

        static void RunDestroys()
        {
            foreach (PendingDestroy d in s_Destroys.ToArray())
            {
                if (d.time > Time.s_Time + 1e-5)
                    continue;
                s_Destroys.Remove(d);
                if (!d.target.m_Destroyed)
                    DestroyNow(d.target);
            }
        }

        // Destroys now: OnDisable then OnDestroy to the scripts concerned, then the object compares == null.
        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<Transform> nodes = go.transform.Subtree();
                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                foreach (Transform t in nodes)
                    foreach (Component c in t.gameObject.m_Components)
                        if (c is MonoBehaviour)
                            scripts.Add((MonoBehaviour)c);
                foreach (MonoBehaviour mb in scripts)
                    SendDisable(mb);
                foreach (MonoBehaviour mb in scripts)
                    if (mb.m_Awoken && !mb.m_Destroyed)
                        mb.CallMessage("OnDestroy");
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                    parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (Transform t in nodes)
                    MarkDestroyed(t.gameObject);
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (component != null)
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null)
                {
                    SendDisable(mb);
                    if (mb.m_Awoken && !mb.m_Destroyed)
                        mb.CallMessage("OnDestroy");
                    Forget(mb);
                }
                if (component.m_GameObject != null)
                    component.m_GameObject.m_Components.Remove(component);
                component.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void SendDisable(MonoBehaviour mb)
        {
            if (!mb.m_Live || mb.m_Destroyed)
                return;
            mb.m_Live = false;
            mb.CallMessage("OnDisable");
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    Forget(mb);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_GameObjects.Remove(go);
            s_DontDestroy.Remove(go);
        }

        static void Forget(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }

        // Application.LoadLevel*: done at the start of the next frame; the scene is built from its file (PrefabLoader).
        internal static AsyncOperation QueueLoad(string levelName, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            s_Loads.Add(new PendingLoad { levelName = levelName, additive = additive, operation = op });
            return op;
        }

        static void RunLoads()
        {
            while (s_Loads.Count > 0)
            {
                PendingLoad load = s_Loads[0];
                s_Loads.RemoveAt(0);
                if (!load.additive)
                {
                    foreach (GameObject go in s_GameObjects.ToArray())
                        if (!go.m_Destroyed && go.transform.m_Parent == null && !s_DontDestroy.Contains(go))
                            DestroyNow(go);
                    Application.s_LoadedLevelName = load.levelName;
                }
                PrefabLoader.LoadScene(load.levelName);
                load.operation.m_IsDone = true;
            }
        }

        // Application.Quit: OnApplicationQuit to every live script, then the loop stops.
        internal static void Quit()
        {
            if (quitRequested)
                return;
            quitRequested = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy)
                    mb.CallMessage("OnApplicationQuit");
            PlayerPrefs.SaveIfLoaded();
        }
    }
}
