// Stand-in for UnityEngine.AsyncOperation and ResourceRequest (Unity engine, not rebuilt): the work is done at once,
// so the operation is already complete; yielding on it waits one frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }
}
