// Stand-in for UnityEngine.UnityException (Unity engine): the exception the engine API throws.
namespace UnityEngine
{
    public class UnityException : System.Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
