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

    /// <summary>
    /// A copy of the prefab under the parent (see CommonUITools.SpawnPrefab).
    /// </summary>
    public static GameObject SpawnPrefab(this GameObject prefab, Transform spawnParent)
    {
        return Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab(prefab, spawnParent);
    }

    /// <summary>
    /// A copy of the prefab under the parent, as its component T (see CommonUITools.SpawnPrefab).
    /// </summary>
    public static T SpawnPrefab<T>(this GameObject prefab, Transform spawnParent, bool worldPositionStays = true) where T : Component
    {
        return Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab<T>(prefab, spawnParent, worldPositionStays);
    }
}
