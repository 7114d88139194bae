using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// True only if the object and all of its parents are active.
    /// </summary>
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
