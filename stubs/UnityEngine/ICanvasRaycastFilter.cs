// Stand-in for UnityEngine.ICanvasRaycastFilter (Unity UI raycast filter interface): a component answers whether a screen point may hit it.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
