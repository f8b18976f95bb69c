// Stand-in for Unity's MonoBehaviour: script lifecycle messages (found by reflection), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Live;
        internal bool m_Started;
        internal bool m_StartQueued;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        Action m_FixedUpdate, m_Update, m_LateUpdate;
        bool m_FrameMessagesBound;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void OnEnabledChanged()
        {
            RefreshLifecycle();
        }

        // Brings the script to the state its GameObject's activity and its enabled flag call for:
        // Awake once when first active, OnEnable/OnDisable on changes, Start queued for the next frame.
        internal void RefreshLifecycle()
        {
            if (m_Destroyed || m_GameObject == null)
                return;
            bool active = m_GameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                CallMessage("Awake");
                if (m_Destroyed)
                    return;
                active = m_GameObject.activeInHierarchy;
            }
            bool live = active && enabled;
            if (live && !m_Live)
            {
                m_Live = true;
                if (!m_Started && !m_StartQueued)
                {
                    m_StartQueued = true;
                    EngineLoop.s_StartQueue.Add(this);
                }
                CallMessage("OnEnable");
            }
            else if (!live && m_Live)
            {
                m_Live = false;
                CallMessage("OnDisable");
            }
            if (!m_Destroyed && !m_GameObject.activeInHierarchy)
                StopAllCoroutines();
        }

        internal void CallMessage(string methodName)
        {
            MethodInfo m = MessageCache.Find(GetType(), methodName);
            if (m != null)
                InvokeMessage(m, null);
        }

        // Calls a message method; exceptions are logged, an IEnumerator result is run as a coroutine.
        internal void InvokeMessage(MethodInfo m, object[] args)
        {
            try
            {
                IEnumerator routine = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
                if (routine != null)
                    StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void RunFrameMessage(int which)
        {
            if (!m_FrameMessagesBound)
            {
                m_FrameMessagesBound = true;
                m_FixedUpdate = Bind("FixedUpdate");
                m_Update = Bind("Update");
                m_LateUpdate = Bind("LateUpdate");
            }
            Action a = which == 0 ? m_FixedUpdate : which == 1 ? m_Update : m_LateUpdate;
            if (a == null)
                return;
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        Action Bind(string methodName)
        {
            MethodInfo m = MessageCache.Find(GetType(), methodName);
            if (m == null)
                return null;
            if (m.ReturnType == typeof(void))
                return (Action)m.CreateDelegate(typeof(Action), this);
            return () => InvokeMessage(m, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineNamed(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = MessageCache.FindForValue(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return StartCoroutineNamed(routine, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            c.Begin();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_Routine == routine)
                    c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
                routine.Stop();
        }

        // Stops only the coroutines started with StartCoroutine(methodName), as in Unity.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName)
                    c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        /// <summary>
        /// No check is made on repeatRate here, while Unity's InvokeRepeating rejects a repeat rate
        /// that is zero or nearly zero.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo m = MessageCache.Find(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            EngineLoop.s_Invokes.Add(new EngineLoop.PendingInvoke(this, m, Time.s_Time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            EngineLoop.s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method.Name == methodName);
        }
    }
}
