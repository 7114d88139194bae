// Stand-in for UnityEngine.Scripting.PreserveAttribute (Unity engine): a marker that keeps code from being stripped.
namespace UnityEngine.Scripting
{
    [System.AttributeUsage(System.AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : System.Attribute { }
}
