// Stands in for UnityEngine.TouchScreenKeyboardType (the on-screen keyboard an input field asks for).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default
    }
}
