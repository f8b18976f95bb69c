// Stand-in for Unity's AsyncOperation: a background job (level load, unload) a coroutine can wait on.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_IsDone ? 1f : 0f; }
        }
    }
}
