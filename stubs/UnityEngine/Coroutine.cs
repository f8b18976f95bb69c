// Stand-in for Unity's Coroutine: runs an IEnumerator over frames, honouring what each yield returns.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { None, Frame, Seconds, EndOfFrame, Condition, Routine }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal bool m_Done;

        Wait m_Wait;
        int m_ResumeFrame;
        double m_ResumeTime;
        Func<bool> m_Ready;
        Coroutine m_WaitingOn;
        Coroutine m_NestedChild;
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
        }

        // Registers the coroutine and runs its first part right away.
        internal void Begin()
        {
            m_Owner.m_Coroutines.Add(this);
            EngineLoop.s_Coroutines.Add(this);
            Resume();
        }

        internal void Resume()
        {
            if (m_Done)
                return;
            m_Wait = Wait.None;
            m_Ready = null;
            m_WaitingOn = null;
            m_NestedChild = null;
            object current;
            try
            {
                if (!m_Routine.MoveNext())
                {
                    Finish();
                    return;
                }
                current = m_Routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish();
                return;
            }
            WaitFor(current);
        }

        void WaitFor(object current)
        {
            int nextFrame = Time.frameCount + 1;
            m_ResumeFrame = nextFrame;
            WaitForSeconds seconds = current as WaitForSeconds;
            Coroutine other = current as Coroutine;
            CustomYieldInstruction custom = current as CustomYieldInstruction;
            AsyncOperation operation = current as AsyncOperation;
            IEnumerator nested = current as IEnumerator;
            if (seconds != null)
            {
                m_Wait = Wait.Seconds;
                m_ResumeTime = Time.s_Time + seconds.m_Seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                m_Wait = Wait.EndOfFrame;
                m_ResumeFrame = EngineLoop.s_InStep && !EngineLoop.s_InEndOfFrame ? Time.frameCount : nextFrame;
            }
            else if (other != null && !other.m_Done)
            {
                WaitOn(other);
            }
            else if (custom != null)
            {
                m_Wait = Wait.Condition;
                m_Ready = () => !custom.keepWaiting;
            }
            else if (operation != null)
            {
                m_Wait = Wait.Condition;
                m_Ready = () => operation.isDone;
            }
            else if (nested != null)
            {
                Coroutine child = new Coroutine(m_Owner, nested, null);
                m_NestedChild = child;
                WaitOn(child);
                child.Begin();
            }
            else
            {
                m_Wait = Wait.Frame;
            }
        }

        void WaitOn(Coroutine other)
        {
            m_Wait = Wait.Routine;
            m_WaitingOn = other;
            other.m_Waiters.Add(this);
        }

        // Called by the frame loop: whether this coroutine's wait is over (endOfFrame: the WaitForEndOfFrame pass).
        internal bool IsReady(bool endOfFrame)
        {
            if (m_Done || Time.frameCount < m_ResumeFrame)
                return false;
            switch (m_Wait)
            {
                case Wait.Frame:
                    return !endOfFrame;
                case Wait.Seconds:
                    return !endOfFrame && Time.s_Time + 1e-5 >= m_ResumeTime;
                case Wait.EndOfFrame:
                    return endOfFrame;
                case Wait.Condition:
                    if (endOfFrame)
                        return false;
                    try
                    {
                        return m_Ready();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish();
                        return false;
                    }
                default:
                    return false;
            }
        }

        void Finish()
        {
            if (m_Done)
                return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            EngineLoop.s_Coroutines.Remove(this);
            if (m_WaitingOn != null)
                m_WaitingOn.m_Waiters.Remove(this);
            Coroutine child = m_NestedChild;
            m_NestedChild = null;
            if (child != null && !child.m_Done)
                child.Stop();
            // Whoever waits on this coroutine goes on at once, as in Unity.
            foreach (Coroutine waiter in m_Waiters.ToArray())
                if (waiter.m_WaitingOn == this)
                    waiter.Resume();
            m_Waiters.Clear();
        }

        internal void Stop()
        {
            Finish();
        }
    }
}
