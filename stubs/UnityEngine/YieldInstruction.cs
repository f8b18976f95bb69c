// Stand-in for Unity's YieldInstruction family: what a coroutine may yield (WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, WaitForSecondsRealtime).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Waits while keepWaiting is true; like Unity's it is an IEnumerator.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // Waits the given seconds of real time, whatever the time scale.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_End;

        public WaitForSecondsRealtime(float time)
        {
            m_End = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_End; }
        }
    }
}
