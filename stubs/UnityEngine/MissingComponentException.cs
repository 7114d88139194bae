// Stand-in for UnityEngine.MissingComponentException (Unity engine, not rebuilt): thrown when a needed component is not on the GameObject.
namespace UnityEngine
{
    public class MissingComponentException : System.Exception
    {
        public MissingComponentException(string message) : base(message)
        {
        }
    }
}
