// Stand-in for UnityEngine.Assertions (Unity engine, not rebuilt): a failed assertion logs an error, or throws AssertionException when raiseExceptions is set.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message, string userMessage)
            : base(string.IsNullOrEmpty(userMessage) ? message : message + "\n" + userMessage)
        {
        }
    }

    /// <summary>
    /// These methods run in every build; Unity's carry a Conditional attribute and compile only
    /// where UNITY_ASSERTIONS is defined.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = false;

        public static void IsNotNull<T>(T value) where T : class
        {
            IsNotNull(value, null);
        }

        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (value == null || (value is Object unityObject && unityObject == null))
            {
                Fail("Assertion failure. Value was Null", message);
            }
        }

        private static void Fail(string text, string userMessage)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(text, userMessage);
            }
            Debug.LogError(string.IsNullOrEmpty(userMessage) ? text : text + "\n" + userMessage);
        }
    }
}
