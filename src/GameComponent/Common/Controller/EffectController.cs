/*
 * Spawns a prefab loaded from local resources at a given world position under a parent, and can
 * destroy it once a named animation finishes. Initialize must supply the ResourceManager before
 * PlayAnimation is called.
 */
using Mana.Library.Animation;
using Mana.Framework.GameComponent;
using Mana.Resource;
using static Mana.Model.Config;
using UnityEngine;
using Mana.GameComponent.Common.UI;


namespace Mana.GameComponent.Common.Controller
{
    /// <summary>
    /// エフェクト?֘A?̃R?[?h??p?????
    /// </summary>
    public class EffectController : GameBehaviour
    {
        private ResourceManager _resourceManager;

        public void Initialize(ResourceManager resourceManager)
        {
            // The manager is stored without a null check, so PlayAnimation fails if Initialize was
            // skipped.
            _resourceManager = resourceManager;
        }

        /// <summary>
        /// プレハブ?̃p?X?ƃA?j???[?V?????̖??O??指定?B指定?̕??W?Ƀ????B?A?j???[?V???????I?????ۂɍ?????
        /// </summary>
        /// <param name="prefabPath">プレハブ?̃p?X</param>
        /// <param name="animationName">アニメーションの名前</param>
        /// <param name="spawnParent">アニメーションの親</param>
        /// <param name="targetPosition">ターゲットのポジション</param>
        /// <param name="autoDestroy">自動削除フラグ</param>
        public void PlayAnimation(string prefabPath, string animationName, Transform spawnParent, Vector3 targetPosition, bool autoDestroy = true)
        {
            // The prefab is loaded again by path on every call; this class keeps no cache.
            GameObject prefab = _resourceManager.LoadFromLocal<GameObject>(prefabPath);

            Transform spawnedObjectTransform = CommonUITools.SpawnPrefab<Transform>(prefab, spawnParent);
            // Transform.position is world space, so targetPosition is not relative to spawnParent.
            spawnedObjectTransform.position = targetPosition;

            // With autoDestroy false the spawned object remains after the animation, and the
            // caller must remove it.
            if (autoDestroy)
            {
                // The AnimatorHandler may sit on any child; the assert makes a prefab without one
                // fail here rather than at Play.
                AnimatorHandler animationHandler = spawnedObjectTransform.GetComponentInChildren<AnimatorHandler>();
                MANA_ASSERT.IsNotNull(animationHandler, ErrorCode.IS_NOT_NULL);
                animationHandler.Play(animationName, () =>   // Animator ?C?x?[?g?A?j???[?V???????I?????Ă??????
                {
                    // The whole spawned object is destroyed, not only the child that holds the
                    // animator.
                    Destroy(spawnedObjectTransform.gameObject);
                });
            }
        }
    }

}
